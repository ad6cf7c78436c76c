using UnityEngine;

/// <summary>
/// A bird far in the background (tagged "BackgroundBird"), drawn in one palette colour.
/// </summary>
public class BackgroundBird : MonoBehaviour {

	public void SetColor (Color birdColor) {
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer> ()) {
			sprite.color = birdColor;
		}
	}
}
