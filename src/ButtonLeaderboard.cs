/*
 * Opens the platform leaderboard on click, or starts a sign-in when no user is authenticated.
 * Hover scales the button from 0.6 to 0.67, tints its image and fades in its background.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonLeaderboard : MonoBehaviour,
IPointerEnterHandler,
IPointerExitHandler {

	public GameObject buttonBackground;
	public GameObject buttonImage;

	public void OnClick() {
		// When offline, only a toast is shown and nothing else is attempted.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.", 0, -1);
			return;
		}

		if (Social.localUser.authenticated) {
			Social.ShowLeaderboardUI();
		} else {
			// DataScript is looked up by the DataObject tag on each click; the argument 1 is the
			// same one ButtonEarnCoin passes for its achievements intent.
			GameObject.FindGameObjectWithTag("DataObject").GetComponent<DataScript>().SignIn(1);
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {
		buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = true;
		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonBackground);
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, Vector3.one * 0.67f, 0.15f);
		LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f);
		LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1f, 0.15f);
	}

	public void OnPointerExit(PointerEventData eventData) {
		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonBackground);
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, Vector3.one * 0.6f, 0.2f);
		LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f);
		// The background image is switched off once its fade-out ends and switched on again at the
		// start of OnPointerEnter.
		LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0f, 0.2f).setOnComplete(() => {
			buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = false;
		});
	}
}
