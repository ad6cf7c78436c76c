using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The rank-up toast (tagged "ToastRankUp", shown by its Canvas); it hides itself after a few real
/// seconds.
/// </summary>
public class ToastRankUp : MonoBehaviour {

	public TextMeshProUGUI text;
	public Image background;
	private float hideTime;

	void Update () {
		if (GetComponent<Canvas> ().enabled && Time.realtimeSinceStartup > hideTime)
			ClearToast ();
	}

	public void SetText (string message) {
		text.text = message;
		SetColor (false);
		hideTime = Time.realtimeSinceStartup + 4f;
		GetComponent<Canvas> ().enabled = true;
	}

	public void ClearToast () {
		GetComponent<Canvas> ().enabled = false;
	}

	public void SetColor (bool tween) {
		Toast.Recolor (background, text, tween);
	}
}
