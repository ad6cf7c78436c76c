using UnityEngine;
using TMPro;

/// <summary>
/// The tutorial's instruction line (tagged "TutorialText"). ShowText fades a line in, holds it and
/// fades it out; after the last step (1, when the tutorial ends) the object goes away.
/// </summary>
public class TutorialText : MonoBehaviour {

	public TMP_Text text;
	public float showTime = 4f;
	private float timer = -1f;
	private int step;

	void Update () {
		if (timer < 0)
			return;
		timer += Time.deltaTime;
		text.color = DataScript.SetAlpha (text.color, Mathf.Clamp01 (Mathf.Min (timer, showTime - timer) * 2f));
		if (timer >= showTime) {
			timer = -1f;
			if (step >= 1)
				Destroy (gameObject);
		}
	}

	public void ShowText (string message, int step) {
		this.step = step;
		text.text = message;
		timer = 0f;
	}
}
