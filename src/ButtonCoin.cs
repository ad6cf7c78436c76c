/*
 * Drives a coin counter button. It shows the coin total and resizes its parent to fit the number.
 * When coins are earned it plays a pop, a ray spin, a particle burst and a floating label, and it
 * slides a countdown badge in or out for DataScript.doubleCoinTimer. The coin count and timer are
 * read from static DataScript fields, and nothing here writes them. Hover tweens are tracked by
 * stored tween ids, so a new hover cancels only its own earlier tween. A click hides the current
 * panel and opens the earn-bonus panel one frame later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonCoin : MonoBehaviour,
IPointerEnterHandler,
IPointerExitHandler {

	/// <summary>
	/// When true, OnPointerEnter, OnPointerExit and OnClick return at once, so the button neither
	/// animates on hover nor opens the bonus panel.
	/// </summary>
	public bool earnCoinMenu;
	public GameObject panelEarnBonus;
	public GameObject buttonBackground;
	public GameObject buttonImage;
	public GameObject buttonExtraImage;
	public GameObject buttonExtraImage2;
	public GameObject bubble;

	public GameObject rays;
	/// <summary>
	/// Cached in Start from rays; EarnCoins fades its alpha in and out.
	/// </summary>
	CanvasGroup raysGroup;
	public GameObject coinParticles;
	public GameObject coinText;
	public GameObject coinImage;
	public GameObject coinEarnedText;
	public GameObject doubleCoinTimerText;

	/// <summary>
	/// Resting and hovered scales for the hover handlers only; EarnCoins and ScaleDown use a fixed
	/// 0.65 instead.
	/// </summary>
	public float scaleFrom;
	public float scaleTo;
	public bool tweenScale = true;
	public bool textButton;
	public bool tweenBackgroundColor = true;
	public bool tweenImageColor = true;
	/// <summary>
	/// When true, the hover handlers start new scale and image-color tweens without cancelling the
	/// previous ones, so an animation already running on the button is not stopped.
	/// </summary>
	public bool animatedButton;
	public bool panelInGameCoinButton;

	public bool tweenExtraImageColor;

	/// <summary>
	/// Id of the last tween of each kind, so each handler cancels only its own earlier tween and
	/// not every tween on the object.
	/// </summary>
	int scaleTweenID;
	int imageColorTweenID;
	int backgroundColorTweenID;
	int extraImageColorTweenID;
	int extraImage2ColorTweenID;

	// Use this for initialization
	void Start () {
		// EarnCoins relies on rays having both a CanvasGroup and a Canvas.
		raysGroup = rays.GetComponent<CanvasGroup>();
		coinText.GetComponent<TextMeshProUGUI>().text = DataScript.coins.ToString("N0");
		// The width is fitted at end of frame, after the text has been laid out with the new
		// number.
		StartCoroutine(SetFittedSize(coinText));
	}

	public void SetTimer() {
		if (DataScript.doubleCoinTimer > 0) {
			// Shows the value divided by 60, a colon, and the remainder padded to two digits: 125
			// gives "2:05" and 60 gives "1:00".
			doubleCoinTimerText.GetComponent<TextMeshProUGUI>().text = (DataScript.doubleCoinTimer / 60) + ":" + (DataScript.doubleCoinTimer % 60 < 10 ? "0" + DataScript.doubleCoinTimer % 60 : "" + DataScript.doubleCoinTimer % 60);

			// The badge slides in only when it was hidden, starting at x 100 and easing to -50
			// over half a second; when it is already shown, only the text changes.
			if (!doubleCoinTimerText.transform.parent.gameObject.activeSelf) {
				LeanTween.cancel(doubleCoinTimerText.transform.parent.gameObject);
				doubleCoinTimerText.transform.parent.gameObject.SetActive(true);
				doubleCoinTimerText.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(100f, doubleCoinTimerText.transform.parent.GetComponent<RectTransform>().anchoredPosition.y);
				LeanTween.moveX(doubleCoinTimerText.transform.parent.GetComponent<RectTransform>(), -50f, 0.5f).setEase(LeanTweenType.easeOutCubic);
			}

		} else if (DataScript.doubleCoinTimer <= 0 && doubleCoinTimerText.transform.parent.gameObject.activeSelf) {
			// Once the timer is at zero while the badge is visible, a sound plays and the badge
			// slides to x 70, then is deactivated when the slide completes.
			Sound.instance.PlayLogPop();
			LeanTween.cancel(doubleCoinTimerText.transform.parent.gameObject);
			LeanTween.moveX(doubleCoinTimerText.transform.parent.GetComponent<RectTransform>(), 70f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
				doubleCoinTimerText.transform.parent.gameObject.SetActive(false);
			});
		}
	}

	public void SetCoins(int coinAmount) {
		// Any tween still running on the text or icon is stopped, and their scales are set back to
		// 0.65 and 0.45 before the new amount is shown.
		LeanTween.cancel(coinText);
		LeanTween.cancel(coinImage);
		coinText.transform.localScale = Vector3.one * 0.65f;
		coinImage.transform.localScale = Vector3.one * 0.45f;

		coinText.GetComponent<TextMeshProUGUI>().text = coinAmount.ToString("N0");

		// Every object tagged CoinText gets the same amount, a width refit and a timer refresh;
		// each one's parent must carry a ButtonCoin, because SetTimer is called on it without a
		// check.
		GameObject[] coinTexts = GameObject.FindGameObjectsWithTag("CoinText");
		foreach (GameObject ct in coinTexts) {
			ct.GetComponent<TextMeshProUGUI>().text = coinAmount.ToString("N0");
			StartCoroutine(SetFittedSize(ct));
			ct.transform.parent.GetComponent<ButtonCoin>().SetTimer();
		}
	}

	public void EarnCoins(int earningAmount) {
		// Negative amounts only show the red floating label, with no sound or effects; zero does
		// nothing at all.
		if (earningAmount < 0) {
			ShowCoinChange(earningAmount);
			return;
		} else if (earningAmount == 0 ){
			return;
		}

		Sound.instance.PlaySound(7);

		// Cancelling the rays' tweens lets a new earning restart the spin and fade from the
		// current alpha instead of running alongside the old ones.
		LeanTween.cancel(rays);
		// The button pops to 1.2 times its resting 0.65 scale, which is 0.78, in 0.2 s; ScaleDown
		// then brings it back over 0.4 s.
		LeanTween.cancel(scaleTweenID);
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.65f * 1.2f, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
			ScaleDown();
		}).id;
		rays.GetComponent<Canvas>().enabled = true;
		rays.transform.eulerAngles = Vector3.zero;
		LeanTween.rotateZ(rays, 720f, 5f);
		// Rays fade to alpha 0.5 in half a second, hold for 1.5 s, fade to zero over 1 s and then
		// disable their Canvas, while a 720-degree spin runs for 5 s.
		LeanTween.value(rays, raysGroup.alpha, 0.5f, 0.5f).setOnUpdate((val) => {
			raysGroup.alpha = val;
		}).setOnComplete(() => {
			LeanTween.value(rays, raysGroup.alpha, 0f, 1f).setDelay(1.5f).setOnComplete(() => {
				rays.GetComponent<Canvas>().enabled = false;
			}).setOnUpdate((val) => {
				raysGroup.alpha = val;
			});
		});
		StartCoroutine(PlayCoinParticles());
		ShowCoinChange(earningAmount);
	}

	public void ShowCoinChange(int earningAmount) {
		// Cancelling first restarts the label from y -10 even while the previous label is still
		// rising.
		LeanTween.cancel(coinEarnedText);
		coinEarnedText.GetComponent<TextMeshProUGUI>().enabled = true;
		coinEarnedText.GetComponent<RectTransform>().anchoredPosition = new Vector2(coinEarnedText.GetComponent<RectTransform>().anchoredPosition.x, -10f);
		// Losses show in a light red and gains in ColorScript.yellow; only positive amounts get a
		// "+" sign.
		Color earnedColor = earningAmount < 0 ? new Color(1f, 0.35f, 0.35f, 1f) : ColorScript.yellow;
		string plusSign = earningAmount > 0 ? "+" : "";
		coinEarnedText.GetComponent<TextMeshProUGUI>().color = earnedColor;
		// While the double-coin timer runs, a gain also shows its halved base: 100 becomes "(2 x
		// 50) +100". Integer division means 101 would also show 50.
		if (DataScript.doubleCoinTimer > 0 && earningAmount > 0) {
			coinEarnedText.GetComponent<TextMeshProUGUI>().text = "<size=25><b>(2 x</b> " + earningAmount/2 + ") </size>" + "+" + earningAmount.ToString("N0");
		} else {
			coinEarnedText.GetComponent<TextMeshProUGUI>().text = plusSign + earningAmount.ToString("N0");
		}

		// The label rises to y 30 and fades to transparent over the same 2.5 s, then its text
		// component is disabled.
		LeanTween.moveY(coinEarnedText.GetComponent<RectTransform>(), 30f, 2.5f);
		LeanTween.value(coinEarnedText, coinEarnedText.GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(coinEarnedText.GetComponent<TextMeshProUGUI>().color, 0f), 2.5f).setOnUpdate((Color val) => {
			coinEarnedText.GetComponent<TextMeshProUGUI>().color = val;
		}).setOnComplete(() => {
			coinEarnedText.GetComponent<TextMeshProUGUI>().enabled = false;
		});
	}

	/// <summary>
	/// Waits for end of frame so the text's rect reflects its new content, then sets the parent's
	/// width to (text width × 0.65 + 106) × 2 and keeps its height; a text 100 units wide gives
	/// 342.
	/// </summary>
	IEnumerator SetFittedSize(GameObject cT) {
		yield return new WaitForEndOfFrame();
		RectTransform btRT = cT.transform.parent.gameObject.GetComponent<RectTransform>();
		RectTransform cRT = cT.GetComponent<RectTransform>();
		btRT.sizeDelta = new Vector2((cRT.rect.width * 0.65f + 106f) * 2f, btRT.sizeDelta.y);
	}

	/// <summary>
	/// Keeps the particle object active while the system plays, checking once per second through
	/// CoroutineUtil, then deactivates it.
	/// </summary>
	IEnumerator PlayCoinParticles() {
		var coinsPS = coinParticles.GetComponent<ParticleSystem>();
		coinParticles.SetActive(true);
		coinsPS.Play();
		while (coinsPS.isPlaying) {
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));
		}
		coinParticles.SetActive(false);
		yield break;
	}

	public void ScaleDown() {
		// Returns the button to its 0.65 resting scale; EarnCoins calls this when its pop
		// completes.
		LeanTween.cancel(scaleTweenID);
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.65f, 0.4f).setEase(LeanTweenType.easeInOutCubic).id;
	}

	public void OnPointerEnter(PointerEventData eventData) {
		if (earnCoinMenu) {
			return;
		}
		if (tweenScale) {
			if (!animatedButton) {
				LeanTween.cancel(scaleTweenID);
			}
			scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleTo, 0.15f).id;
		}
		if (tweenImageColor) {
			if (!animatedButton) {
				LeanTween.cancel(imageColorTweenID);
			}
			// Text buttons tween the TextMeshPro color through a value tween; image buttons tint
			// the RectTransform's graphic directly. The target is ColorScript's current color.
			if (textButton) {
				imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setOnUpdate((Color val) => {
					buttonImage.GetComponent<TextMeshProUGUI>().color = val;
				}).id;
			} else
				imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;
		}
		if (tweenBackgroundColor) {
			// The background image is enabled before it fades in, because OnPointerExit disables
			// it once its fade-out finishes.
			buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = true;
			LeanTween.cancel(backgroundColorTweenID);
			backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1f, 0.15f).id;
		}
		// The extra image is optional and skipped when unassigned, but buttonExtraImage2 below is
		// tinted on every enter and exit, so it must be assigned.
		if (tweenExtraImageColor && buttonExtraImage != null) {
			LeanTween.cancel(extraImageColorTweenID);
			extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;
		}

		LeanTween.cancel(extraImage2ColorTweenID);
		extraImage2ColorTweenID = LeanTween.color(buttonExtraImage2.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;
	}

	public void OnPointerExit(PointerEventData eventData) {
		if (earnCoinMenu) {
			return;
		}
		if (tweenScale) {
			if (!animatedButton) {
				LeanTween.cancel(scaleTweenID);
			}
			scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleFrom, 0.2f).id;
		}
		if (tweenImageColor) {
			if (!animatedButton) {
				LeanTween.cancel(imageColorTweenID);
			}
			// On exit, text returns to yellow and images return to vanilla.
			if (textButton) {
				imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.yellow, 0.2f).setOnUpdate((Color val) => {
					buttonImage.GetComponent<TextMeshProUGUI>().color = val;
				}).id;
			} else
				imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f).id;
		}
		if (tweenBackgroundColor) {
			LeanTween.cancel(backgroundColorTweenID);
			backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0f, 0.2f).setOnComplete(() => {
				buttonBackground.GetComponent<UnityEngine.UI.Image>().enabled = false;
			}).id;
		}
		if (tweenExtraImageColor && buttonExtraImage != null) {
			LeanTween.cancel(extraImageColorTweenID);
			extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), ColorScript.yellow, 0.15f).id;
		}

		LeanTween.cancel(extraImage2ColorTweenID);
		extraImage2ColorTweenID = LeanTween.color(buttonExtraImage2.GetComponent<RectTransform>(), ColorScript.yellow, 0.15f).id;
	}

	public void OnClick() {
		if (earnCoinMenu) {
			return;
		}
		// A click does nothing while the earn-bonus panel is already the current panel.
		if (DataScript.panelCurrent != panelEarnBonus) {
			StartCoroutine(OnClickCoroutine());
		}
	}

	IEnumerator OnClickCoroutine() {
		// The in-game panel is hidden through its singleton and recorded as panelLast; any other
		// current panel is hidden by a SetStatus message.
		if (panelInGameCoinButton) {
			PanelInGame.instance.SetStatus(false);
			DataScript.panelLast = PanelInGame.instance.gameObject;
		}
		else {
			DataScript.panelCurrent.SendMessage("SetStatus", false);
		}
		// Waiting one frame makes the hide run before the bonus panel's SetStatus(true).
		yield return 0;
		panelEarnBonus.GetComponent<PanelEarnBonus>().SetStatus(true);
	}

	/// <summary>
	/// Callers must start this as a coroutine. Without a bubble it ends at once. Otherwise it waits
	/// 1 s when PanelInGame.instance.UIStatus is true, or 0.6 s when it is false, pops the bubble
	/// to 0.75 scale, keeps it for 3 s, then shrinks and deactivates it.
	/// </summary>
	public IEnumerator Promote() {
		if (bubble == null) {
			yield break;
		}
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(PanelInGame.instance.UIStatus ? 1f : 0.6f));
		Sound.instance.PlaySound(21);
		LeanTween.cancel(bubble);
		bubble.SetActive(true);
		bubble.transform.localScale = Vector3.zero;
		LeanTween.scale(bubble, new Vector3(0.75f, 0.75f, 0.75f), 0.25f).setEase(LeanTweenType.easeOutElastic);
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3f));
		LeanTween.scale(bubble, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
			bubble.SetActive(false);
		});
	}
}
