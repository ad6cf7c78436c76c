using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The camera object named "ShareCamera" that takes the score picture. Nothing is rendered here:
/// the picture is a plain texture of the background colour, put on the polaroid (tagged
/// "ShareImage"), and the share button then writes and shares it.
/// </summary>
public class ShareCamera : MonoBehaviour {

	public ButtonShare buttonShare;
	public int width = 256, height = 256;

	public void TakePicture () {
		GameObject polaroid = GameObject.FindGameObjectWithTag ("ShareImage");
		if (polaroid == null)
			return;
		Texture2D picture = new Texture2D (width, height);
		Color background = Camera.main.backgroundColor;
		for (int x = 0; x < width; x++)
			for (int y = 0; y < height; y++)
				picture.SetPixel (x, y, background);
		picture.Apply ();
		polaroid.GetComponent<RawImage> ().texture = picture;
		buttonShare.StartCoroutine (buttonShare.Share ());
	}
}
