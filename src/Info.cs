/*
 * Loops a caption forever. Each Animate call flips which string to show and fades the text in over
 * one second; on completion it fades the text out over one second and calls Animate again. With no
 * secondary string, only the primary text is shown.
 */
using UnityEngine;
using TMPro;

public class Info : MonoBehaviour
{
	TextMeshProUGUI myText;
    float alpha;
	bool displayingPrimary;
	public string textPrimary = "<b>Tap</b> to begin...";
    public string textSecondary = string.Empty;
	Color vanilla = ColorScript.vanilla;

	void Start () {
		myText = GetComponent<TextMeshProUGUI>();
		myText.alignment = TextAlignmentOptions.Center;

		// With a high score of 12, the caption alternates between the tap prompt and "Best Score:
		// 12".
		if (DataScript.highScore > 0) textSecondary = "Best Score: " + DataScript.highScore;

		Animate();
	}

	public void Animate() {
		// displayingPrimary starts false, so the first pass shows the primary text.
		displayingPrimary = !displayingPrimary;
		if (displayingPrimary || textSecondary == string.Empty) {
			myText.text = textPrimary;
		} else {
			myText.text = textSecondary;
		}

		LeanTween.value(gameObject, GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(GetComponent<TextMeshProUGUI>().color, 1), 1).setOnUpdate((Color val)=> {
			GetComponent<TextMeshProUGUI>().color = val;
		}).setOnComplete(OnTextRevealed);
	}

	public void OnTextRevealed() {
		LeanTween.value(gameObject, GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(GetComponent<TextMeshProUGUI>().color, 0), 1).setOnUpdate((Color val)=> {
			GetComponent<TextMeshProUGUI>().color = val;
		}).setOnComplete(Animate);
	}

}
