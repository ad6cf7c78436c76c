/*
 * Recolours mountain sprites from the active palette, tinting each by depth. At Christmas it first
 * shows the snowy tops.
 */
using UnityEngine;

public class Mountains : MonoBehaviour {

	public static Mountains instance;
	public GameObject[] mountains;
	public GameObject[] snowyTops;

	void Awake() {
		instance = this;
		if (DataScript.christmas) {
			foreach (GameObject go in snowyTops) {
				go.SetActive(true);
			}
		}
		SetColors();
	}

	public void SetColors() {
		Color mColor = ColorScript.instance.palettes[ColorScript.instance.index].mountains;
		foreach (GameObject mountain in mountains) {
			LeanTween.cancel(mountain);
			// Larger z blends further toward the current colour and shifts the hue down; z 4 lerps
			// 0.4 and shifts by -2/255.
			LeanTween.color(mountain, ShiftHue(Color.Lerp(mColor, ColorScript.instance.GetCurrentColor(), (mountain.transform.position.z - 2f)/5f), Mathf.RoundToInt((mountain.transform.position.z - 2f) * -1)), 0.5f);
		}
	}

	public void SetColorsTest() {
		Color mColor = ColorScript.instance.palettes[ColorScript.instance.index].mountains;
		foreach (GameObject mountain in mountains) {
			mountain.GetComponent<SpriteRenderer>().color = mColor;
		}
	}

	/// <summary>
	/// amount counts 1/255 steps of the hue cycle; the hue wraps into 0..1.
	/// </summary>
	Color ShiftHue(Color source, int amount) {
		HSBColor hsb = HSBColor.FromColor(source);
		hsb.h = ((hsb.h + amount/255f) % 1 + 1) % 1;
		return hsb.ToColor();
	}
}
