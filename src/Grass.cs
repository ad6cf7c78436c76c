/*
 * Tints every child of this object from the current palette, gives Tulip children a flower colour,
 * and sways each child between -25° and 25°.
 */
using UnityEngine;

public class Grass : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		SetColors();
	}

	/// <summary>
	/// Same grass tint as SetColors, without the flower colour or the sway.
	/// </summary>
	public void SetColorsTest()
	{
		Color clr = ColorScript.instance.palettes[ColorScript.instance.index].grass;
		foreach(Transform child in transform)
        {
            child.gameObject.GetComponent<SpriteRenderer>().color = clr + UnityEngine.Random.Range(-0.02f, 0.02f) * Color.white;
		}
	}

	public void SetColors()
	{
		Color clrGrass = ColorScript.instance.palettes[ColorScript.instance.index].grass;
		Color clrFlower = ColorScript.instance.palettes[ColorScript.instance.index].flower;

		foreach(Transform child in transform)
		{
			LeanTween.cancel(child.gameObject);

            // Each blade's colour jitters by up to ±0.02 on all four channels, alpha included.
            child.gameObject.GetComponent<SpriteRenderer>().color = clrGrass + UnityEngine.Random.Range(-0.02f, 0.02f) * Color.white;

			if(child.gameObject.name == "Tulip")
				child.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = clrFlower + UnityEngine.Random.Range(-0.02f, 0.02f) * Color.white;
			
			child.eulerAngles = Vector3.back * 25;
            // The delay grows by 1 s per 5 units of x, so blades farther right start later and the
            // field sways in a wave.
            LeanTween.rotate(child.gameObject, Vector3.forward * 25, 2f).setDelay(2f + child.position.x / 5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
		}
	}
}
