/*
 * Handles a button whose integer type picks what a click opens: one of two external pages, a store
 * search, or a prefilled support email. On hover the button grows from 0.75 to 0.87 scale, fades
 * in its background and tints its image or text with ColorScript's current color; exit reverses
 * this toward vanilla.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonCredits : MonoBehaviour,
IPointerEnterHandler,
IPointerExitHandler {

	/// <summary>
	/// Values 0 to 3 select the click action, and any other value makes a click do nothing. Types 1
	/// and 2 tint buttonImage as a graphic; all others tint it as TextMeshPro text.
	/// </summary>
	public int type;
	public GameObject buttonBackground;
	public GameObject buttonImage;

	IEnumerator OnClickAsync() {
		if (type == 0) {

			Application.OpenURL("https://www.facebook.com/example-studio");

		} else if (type == 1) {

			Application.OpenURL("https://twitter.com/intent/follow?original_referer=https%3A%2F%2Fabout.twitter.com%2Ftr%2Fresources%2Fbuttons&screen_name=ExampleStudio&tw_p=followbutton");

		} else if (type == 2) {

			Application.OpenURL("market://search?q=pub:Example%20Studio");

		} else if (type == 3) {

			// The body gathers the app version from the Analytics-tagged object, a client id
			// stored in PlayerPrefs, and the device model and OS. Subject and body are both
			// escaped before they go into the mailto link.
			string email = "support@studio.example";
			string subject = WWW.EscapeURL("'Soar' Support Request").Replace("+", "%20");
			// Spaces go as %20: mail clients show a form-style '+' as it is.
			string body = WWW.EscapeURL(
				"The information below is anonymous. Please don't delete it." 
				+	"\n\nGame Version: " + GameObject.FindGameObjectWithTag("Analytics").GetComponent<Analytics>().appVersion 
				+	"\nSupport ID: " + PlayerPrefs.GetString("GoogleUniversalAnalytics_clientID") 
				+	"\nDevice Model: " + SystemInfo.deviceModel + "\nDevice OS: " + SystemInfo.operatingSystem
				+	"\n\n").Replace("+", "%20");

			Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);

		}
		yield break;
	}

	public void OnPointerEnter(PointerEventData eventData) {
		buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = true;
		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonBackground);
		// Cancelling every tween on the three objects first lets a quick enter and exit reverse
		// mid-animation without competing tweens.
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, 0.87f * Vector3.one, 0.15f);
		LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1f, 0.15f);
		if (type == 1 || type == 2) {
			LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f);
		} else {
			LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setOnUpdate((Color val) => {
				buttonImage.GetComponent<TextMeshProUGUI>().color = val;
			});
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonBackground);
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, 0.75f * Vector3.one, 0.2f);
		// The background image is disabled only after its fade to zero completes; OnPointerEnter
		// enables it again.
		LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0f, 0.2f).setOnComplete(() => {
			buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = false;
		});
		if (type == 1 || type == 2) {
			LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f);
		} else {
			LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.2f).setOnUpdate((Color val) => {
				buttonImage.GetComponent<TextMeshProUGUI>().color = val;
			});
		}
	}

	public void OnClick() {
		StartCoroutine(OnClickAsync());
	}

}
