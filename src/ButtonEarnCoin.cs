/*
 * Runs one reward button of the panel referenced by panelEarnBonus. A click dispatches on an
 * intent string to open a page, show an offer wall or an ad, or sign in, and Save runs after every
 * dispatch, including unknown intents and the offline case. The like, follow and review intents
 * set a DataScript flag, fire an event and start BeginDying. BeginDying awards coinPrize, slides
 * the button away and has the panel rearrange its buttons. ChangeOrder slides the button
 * horizontally to a new slot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonEarnCoin : MonoBehaviour,
IPointerEnterHandler,
IPointerExitHandler {

	public int order;
	public GameObject panelEarnBonus;
	public int coinPrize;

	public void OnClick(string intent) {

		// When offline, a toast is shown and no intent runs.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.", 0, -1);
		} else if (intent == "download") {

			Application.OpenURL("market://search?q=pub:Example%20Studio");

		} else if (intent == "takeoffer") {

			FyberScript.instance.ShowOfferWall();

		} else if (intent == "watchad") {
			DataScript.instance.ShowAd("Standard");

		} else if (intent == "like") {

			Application.OpenURL("https://www.facebook.com/example-studio"); 
			DataScript.likedOnFacebook = true;
			DataScript.instance.FireEvent("facebookLike", 0);
			StartCoroutine(BeginDying());

		} else if (intent == "follow") {

			Application.OpenURL("https://twitter.com/intent/follow?original_referer=https%3A%2F%2Fabout.twitter.com%2Ftr%2Fresources%2Fbuttons&screen_name=ExampleStudio&tw_p=followbutton");
			DataScript.followedOnTwitter = true;
			DataScript.instance.FireEvent("twitterFollow", 0);
			StartCoroutine(BeginDying());

		} else if (intent == "review") {

			Application.OpenURL("market://details?id=com.examplestudio.soar");
			DataScript.reviewed = true;
			DataScript.instance.FireEvent("review", 0);
			StartCoroutine(BeginDying());

		} else if (intent == "quests") {

			DataScript.instance.SignIn(6);

		} else if (intent == "achievements") {

			DataScript.instance.SignIn(1);

		}

		DataScript.instance.Save();

	}

	public void OnPointerEnter(PointerEventData eventData) {
		LeanTween.cancel(scaleTweenID);
		// Hover grows the button to 0.5. Exit shrinks it to 0.46, then ping-pongs between 0.46 and
		// 0.47 until the next hover cancels the loop through scaleTweenID.
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.5f, 0.15f).setEase(LeanTweenType.easeOutCubic).id;
	}

	public void OnPointerExit(PointerEventData eventData) {
		LeanTween.cancel(scaleTweenID);
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.46f, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
			scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.47f, 1f).setLoopPingPong(-1).setEase(LeanTweenType.easeInOutSine).id;
		}).id;
	}

	IEnumerator BeginDying() {
		// Disabling interaction first keeps a second click from starting another BeginDying during
		// the half-second wait.
		GetComponent<UnityEngine.UI.Button>().interactable = false;
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
		DataScript.instance.EarnCoin(coinPrize, true);
		LeanTween.cancel(yTweenID);
		yTweenID = LeanTween.moveY(GetComponent<RectTransform>(), -500f, 0.5f).setOnComplete(() => {
			Die();
		}).setEase(LeanTweenType.easeOutCubic).id;
	}

	public void Die() {
		gameObject.SetActive(false);
		// The panel's SetButtons runs after this button is deactivated.
		panelEarnBonus.GetComponent<PanelEarnBonus>().SetButtons();
	}

	int xTweenID;
	int yTweenID;

	public int scaleTweenID;

	public void ChangeOrder(int newOrder) {
		// The x slot is 93 + 200 × (newOrder − 1), so order 1 sits at 93 and order 3 at 493.
		// Nothing happens when newOrder equals the current order field.
		if (newOrder != order) {
			LeanTween.cancel(xTweenID);
			xTweenID = LeanTween.moveX(GetComponent<RectTransform>(), 93 + 200 * (newOrder-1), 0.5f).setEase(LeanTweenType.easeOutCubic).id;
		}
	}
}
