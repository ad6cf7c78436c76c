/*
 * Animates a UI button on hover, with flags choosing which of four effects run: scale, main image
 * or text color, background alpha and extra image color. Pointer enter tweens toward scaleTo and
 * the current theme color, pointer exit tweens back to scaleFrom, vanilla and yellow, and Reset
 * snaps every enabled effect to that resting state at once. The id of each tween is stored so a
 * later call can cancel it, and all tweens ignore time scale, so they still play when
 * Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class ButtonAnimate : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public GameObject buttonBackground;
	public GameObject buttonImage;
	public GameObject buttonExtraImage;
	public float scaleFrom;
	public float scaleTo;
	/// <summary>
	/// When true, buttonImage is read as a TextMeshProUGUI and its color is tweened through
	/// LeanTween.value with an update callback; when false it is an Image tweened with
	/// LeanTween.color.
	/// </summary>
	public bool textButton;
	public bool tweenScale=true;
	public bool tweenBackgroundColor=true;
	public bool tweenImageColor=true;
	/// <summary>
	/// When true, enter and exit do not cancel the earlier scale and image-color tweens before
	/// starting new ones; the background and extra-image tweens are cancelled either way.
	/// </summary>
	public bool animatedButton;
	public bool tweenExtraImageColor;

	/// <summary>
	/// Ids returned by LeanTween, kept so Reset and the pointer handlers can cancel the tweens this
	/// component started.
	/// </summary>
	private int scaleTweenID;
	private int imageColorTweenID;
	private int backgroundColorTweenID;
	private int extraImageColorTweenID;

	public void Reset() {
		
		if (tweenScale) {
			LeanTween.cancel (scaleTweenID);
			transform.localScale = Vector3.one*scaleFrom;
		}
		if (tweenImageColor) {
			LeanTween.cancel (imageColorTweenID);
			if (textButton) {
				buttonImage.GetComponent<TextMeshProUGUI> ().color = ColorScript.vanilla;
			} else {
				buttonImage.GetComponent<Image> ().color = ColorScript.vanilla;
			}
		}
		if (tweenBackgroundColor) {
			LeanTween.cancel (backgroundColorTweenID);
			// Alpha is set to zero as well as the image being disabled, so the alpha tween on the
			// next enter starts from fully transparent.
			buttonBackground.GetComponent<Image> ().color = DataScript.SetAlpha(buttonBackground.GetComponent<Image> ().color, 0f);
			buttonBackground.GetComponent<Image> ().enabled=false;
		}
		if (tweenExtraImageColor && buttonExtraImage != null) {
			LeanTween.cancel (extraImageColorTweenID);
			buttonExtraImage.GetComponent<Image> ().color = ColorScript.yellow;
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {

		if (tweenScale) {
			if (!animatedButton) {
				LeanTween.cancel (scaleTweenID);
			}
			// For example, with scaleTo 1.1 the button grows from whatever scale it has now to 1.1
			// over 0.15 s.
			scaleTweenID=LeanTween.scale (this.gameObject, Vector3.one * scaleTo, .15f).setIgnoreTimeScale(true).id;
		}

		if (tweenImageColor) {
			if (!animatedButton) {
				LeanTween.cancel (imageColorTweenID);
			}
			if (textButton) {
				imageColorTweenID=LeanTween.value (buttonImage, buttonImage.GetComponent<TextMeshProUGUI> ().color, ColorScript.instance.GetCurrentColor(), .15f).setIgnoreTimeScale(true).setOnUpdate ((Color val)=>buttonImage.GetComponent<TextMeshProUGUI> ().color = val).id;
			} else {
				imageColorTweenID=LeanTween.color (buttonImage.GetComponent<RectTransform> (), ColorScript.instance.GetCurrentColor(), .15f).setIgnoreTimeScale(true).id;
			}
		}
		if (tweenBackgroundColor) {
			buttonBackground.GetComponent<Image> ().enabled = true;
			LeanTween.cancel (backgroundColorTweenID);
			backgroundColorTweenID=LeanTween.alpha (buttonBackground.GetComponent<RectTransform> (), 1f, .15f).setIgnoreTimeScale(true).id;
		}
		if (tweenExtraImageColor && buttonExtraImage!=null) {
			LeanTween.cancel (extraImageColorTweenID);
			extraImageColorTweenID=LeanTween.color (buttonExtraImage.GetComponent<RectTransform> (), ColorScript.instance.GetCurrentColor(), .15f).setIgnoreTimeScale(true).id;
		}
	}

	public void OnPointerExit(PointerEventData eventData) {

		if (tweenScale) {
			if (!animatedButton) {
				LeanTween.cancel (scaleTweenID);
			}
			scaleTweenID=LeanTween.scale (this.gameObject, Vector3.one * scaleFrom, .2f).setIgnoreTimeScale(true).id;
		}

		if (tweenImageColor) {
			if (!animatedButton) {
				LeanTween.cancel (imageColorTweenID);
			}
			if (textButton) {
				imageColorTweenID=LeanTween.value (buttonImage, buttonImage.GetComponent<TextMeshProUGUI> ().color, ColorScript.vanilla, .2f).setIgnoreTimeScale(true).setOnUpdate ((Color val)=>buttonImage.GetComponent<TextMeshProUGUI> ().color = val).id;
			} else {
				imageColorTweenID=LeanTween.color (buttonImage.GetComponent<RectTransform> (), ColorScript.vanilla, .2f).setIgnoreTimeScale(true).id;
			}
		}
		if (tweenBackgroundColor) {
			LeanTween.cancel (backgroundColorTweenID);
			// The background is disabled only in the completion callback, after alpha reaches 0;
			// if an enter cancels this tween first, the image stays enabled and fades back in.
			backgroundColorTweenID=LeanTween.alpha (buttonBackground.GetComponent<RectTransform> (), 0f, .2f).setOnComplete (() => {
				buttonBackground.GetComponent<Image> ().enabled = false;
			}).setIgnoreTimeScale(true).id;
		}
		if (tweenExtraImageColor && buttonExtraImage!=null) {
			LeanTween.cancel (extraImageColorTweenID);
			// This restores the extra image to yellow over 0.15 s, the enter duration, while the
			// other exit tweens take 0.2 s.
			extraImageColorTweenID=LeanTween.color (buttonExtraImage.GetComponent<RectTransform> (), ColorScript.yellow, .15f).setIgnoreTimeScale(true).id;
		}
	}
}
