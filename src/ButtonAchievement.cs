/*
 * Runs an achievements button: a click first checks that the device can reach a network, then
 * opens the platform achievements screen if the local user is signed in, or asks the DataScript on
 * the "DataObject"-tagged object to start sign-in for achievements. Pointer enter and exit run
 * opposite hover tweens on the button, its icon and its background.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class ButtonAchievement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public GameObject buttonBackground;
	public GameObject buttonImage;

	public void OnClick() {

		// With no connection a toast is shown and the method returns before either the
		// achievements screen or sign-in is tried.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Camera.main.GetComponent<MainCamera> ().ShowToast ("Please check your internet connection.", 0, -1);
			return;
		}
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI ();  
		} else {
			GameObject.FindGameObjectWithTag ("DataObject").GetComponent<DataScript> ().SignIn (SignInReason.ACHIEVEMENTS);
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {

		buttonBackground.GetComponent<Image> ().enabled = true;
		// Tweens on all three objects are cancelled first so a hover-out tween still running
		// cannot fight the new hover-in tweens.
		LeanTween.cancel (buttonImage);
		LeanTween.cancel (buttonBackground);
		LeanTween.cancel (this.gameObject);
		LeanTween.scale (this.gameObject, .67f*Vector3.one, .15f);
		LeanTween.color (buttonImage.GetComponent<RectTransform> (), ColorScript.instance.GetCurrentColor(), .15f);
		LeanTween.alpha (buttonBackground.GetComponent<RectTransform> (), 1f, .15f);
	}

	public void OnPointerExit(PointerEventData eventData) {

		// Exit mirrors enter with the resting scale 0.6, the vanilla icon color and zero
		// background alpha, over 0.2 s instead of 0.15 s.
		buttonBackground.GetComponent<Image> ().enabled = false;
		LeanTween.cancel (buttonImage);
		LeanTween.cancel (buttonBackground);
		LeanTween.cancel (this.gameObject);
		LeanTween.scale (this.gameObject, .6f*Vector3.one, .2f);
		LeanTween.color (buttonImage.GetComponent<RectTransform> (), ColorScript.vanilla, .2f);
		LeanTween.alpha (buttonBackground.GetComponent<RectTransform> (), 0f, .2f);
	}
}
