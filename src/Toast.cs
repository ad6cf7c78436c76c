using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The message toast (tagged "Toast", shown by its Canvas). Intents 3 (rematch) and 4 (incoming
/// invitation) ask a question: the yes and no ButtonToast children answer it and clear the toast.
/// Any other toast hides itself after a few real seconds.
/// </summary>
public class Toast : MonoBehaviour {

	public TextMeshProUGUI text;
	public Image background;
	public GameObject yesButton, noButton;
	public GameObject bird;		// optional BirdTrial that shows an unlocked bird
	private float hideTime;

	void Update () {
		if (GetComponent<Canvas> ().enabled && Time.realtimeSinceStartup > hideTime)
			ClearToast ();
	}

	public void SetText (string message, int intent = 0, sbyte birdIndex = -1) {
		bool question = intent == 3 || intent == 4;
		text.text = message;
		foreach (GameObject button in new GameObject[] { yesButton, noButton }) {
			button.SetActive (question);
			button.GetComponent<ButtonToast> ().intent = intent;
			button.GetComponent<Button> ().interactable = true;
		}
		if (bird) {
			bird.SetActive (birdIndex >= 0);
			if (birdIndex >= 0)
				bird.GetComponent<BirdTrial> ().SetBird (DataScript.instance.birds[birdIndex].id);
		}
		SetColor (false);
		// Questions wait longer for an answer; objectives (10) stay a little longer to be read.
		hideTime = Time.realtimeSinceStartup + (question ? 10f : (intent == 10 ? 5f : 3f));
		GetComponent<Canvas> ().enabled = true;
	}

	public void ClearToast () {
		GetComponent<Canvas> ().enabled = false;
		yesButton.SetActive (false);
		noButton.SetActive (false);
	}

	/// <summary>
	/// Follows the palette: current background colour behind vanilla text.
	/// </summary>
	public void SetColor (bool tween) {
		Recolor (background, text, tween);
	}

	/// <summary>
	/// The same for any toast: its background follows the palette, its text is vanilla.
	/// </summary>
	public static void Recolor (Image background, TMP_Text text, bool tween) {
		Color bgColor = ColorScript.instance.GetCurrentColor ();
		if (tween)
			LeanTween.color (background.GetComponent<RectTransform> (), bgColor, 0.5f);
		else
			background.color = bgColor;
		text.color = ColorScript.vanilla;
	}
}
