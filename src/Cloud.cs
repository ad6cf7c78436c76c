/*
 * Cloud drifts a cloud left until it is 1.5 units past the left screen edge, then jumps 1.5 units
 * past the right edge and repeats. Its speed is 1.75 × its x scale, and its alpha is 0.3 × that
 * scale, so smaller clouds are slower and fainter. At scale 1, 7 units take 4 seconds.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {

	int tweenColorID;
	int tweenPosID;
	Transform myTransform;
	float leftBorder;

	void Awake () {
		myTransform = GetComponent<Transform> ();
		GetComponent<SpriteRenderer> ().color = new Color(1, 1, 1, myTransform.localScale.x * .3f);
		leftBorder = Camera.main.ScreenToWorldPoint (Vector3.zero).x;
		float duration = Mathf.Abs (myTransform.position.x - (leftBorder - 1.5f)) / (myTransform.localScale.x * 1.75f);
		tweenPosID = LeanTween.moveX (gameObject, leftBorder - 1.5f, duration).setOnComplete (ResetCloud).id;
	}

	void ResetCloud () {
		LeanTween.cancel (tweenPosID);
		myTransform.position = new Vector3(Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0, 0)).x + 1.5f, myTransform.position.y, myTransform.position.z);
		float duration = Mathf.Abs (myTransform.position.x - (leftBorder - 1.5f)) / (myTransform.localScale.x * 1.75f);
		tweenPosID = LeanTween.moveX (gameObject, leftBorder - 1.5f, duration).setOnComplete (ResetCloud).id;
	}

	public void SetColor (Color clr) {
		LeanTween.cancel (tweenColorID);
		// The cloud's scale-based alpha is kept, so only the hue changes.
		tweenColorID = LeanTween.color (gameObject, new Color(clr.r, clr.g, clr.b, myTransform.localScale.x * .3f), .25f).id;
	}

	public void SetColorTest (Color clr) {
		GetComponent<SpriteRenderer> ().color = clr;
	}
}
