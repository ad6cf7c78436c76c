using UnityEngine;

/// <summary>
/// The sun (tagged "Sun"), drawn as the moon with palettes that say so.
/// </summary>
public class Sun : MonoBehaviour {

	public Sprite sunSprite, moonSprite;

	public void SetColor (Color sunColor, bool isMoon) {
		SpriteRenderer mySprite = GetComponent<SpriteRenderer> ();
		mySprite.color = sunColor;
		if (sunSprite && moonSprite)
			mySprite.sprite = isMoon ? moonSprite : sunSprite;
	}
}
