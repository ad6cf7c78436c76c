using UnityEngine;

/// <summary>
/// Static water seen on the menu (tagged "WaterStatic"); it is always opaque.
/// </summary>
public class Water : MonoBehaviour {

	public void SetColors (Color waterColor) {
		GetComponent<SpriteRenderer> ().color = DataScript.SetAlpha (waterColor, 1f);
	}
}
