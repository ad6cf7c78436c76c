/*
 * Scrolls a mist layer left to x -17.92 over 3 - y seconds, then snaps it back to local x 0 and
 * loops. SetColor tints both child sprites.
 */
using UnityEngine;

public class Mist : MonoBehaviour {

	public sbyte index;

	void Start () {
		LeanTween.moveX(gameObject, -17.92f, -1f * (transform.position.y - 3f)).setOnComplete(Reset);
	}

	public void Reset() {
		LeanTween.cancel(gameObject);
		transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
		LeanTween.moveX(gameObject, -17.92f, -1f * (transform.position.y - 3f)).setOnComplete(Reset);
	}

	public void SetColor(Color mistColor) {
		// Each index step adds 25/255 alpha; with alpha 1, index 2 gives (114.75 + 50) / 255 ≈
		// 0.65.
		Color layerColor = new Color(mistColor.r, mistColor.g, mistColor.b, (mistColor.a * 0.45f * 255f + index * 25) / 255f);
		transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = layerColor;
		transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().color = layerColor;
	}
}
