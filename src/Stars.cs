using UnityEngine;

/// <summary>
/// The night stars (tagged "Stars"): shown only with palettes whose sun is a moon.
/// </summary>
public class Stars : MonoBehaviour {

	public void SetColors () {
		float alpha = ColorScript.instance.currentPalette ().sunIsMoon ? 1f : 0f;
		foreach (SpriteRenderer star in GetComponentsInChildren<SpriteRenderer> ()) {
			star.color = DataScript.SetAlpha (star.color, alpha);
		}
	}
}
