/*
 * Drives hover feedback for a mode-select button: on pointer enter it tweens scale and colors
 * toward the highlight, and on exit back to resting values. It also pops a description bubble
 * whose text it fills when that tween starts. A non-interactable button is treated as the selected
 * one: it gets only the locked description and skips the exit animation. Reset snaps every part to
 * its resting state without animating, cancelling the tweens tracked by the stored ids.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonMode : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

/// <summary>
/// Picks the resting color of the label and extra image: yellow when true, vanilla otherwise.
/// </summary>
public bool classicModeButton;
public GameObject buttonBackground;
public GameObject buttonImage;
public GameObject buttonExtraImage;
public GameObject description;
public float scaleFrom;
public float scaleTo;
public bool textButton;
/// <summary>
/// When true, new scale and label-color tweens start without cancelling the previous ones, so both
/// run on the same target.
/// </summary>
public bool animatedButton;
public bool tweenExtraImageColor;
public bool tweenScale = true;
public bool tweenBackgroundColor = true;
public bool tweenImageColor = true;
public string myText;
public string myTextLocked;

/// <summary>
/// Ids of the last tween started per channel, kept so a later hover or Reset can cancel exactly
/// that tween.
/// </summary>
private int scaleTweenID;
private int imageColorTweenID;
private int backgroundColorTweenID;
private int extraImageColorTweenID;

public void Reset()
{
	LeanTween.cancel(scaleTweenID);
	LeanTween.cancel(imageColorTweenID);
	LeanTween.cancel(backgroundColorTweenID);
	LeanTween.cancel(extraImageColorTweenID);

	transform.localScale = scaleFrom * Vector3.one;
	buttonImage.GetComponent<TextMeshProUGUI>().color = classicModeButton ? ColorScript.yellow : ColorScript.vanilla;
	// The background starts hidden (alpha 0); the hover enter fades it in.
	buttonBackground.GetComponent<Image>().color = DataScript.SetAlpha(buttonBackground.GetComponent<Image>().color, 0f);
	buttonExtraImage.GetComponent<Image>().color = classicModeButton ? ColorScript.yellow : ColorScript.vanilla;
	GetComponent<Image>().color = DataScript.SetAlpha(GetComponent<Image>().color, 1f);
	// Dimming comes after the resting colors are set, so it sets alpha to 0.5 on top of them; the
	// background ends at 0.5 rather than 0.
	if(!GetComponent<Button>().interactable)
	{
		buttonImage.GetComponent<TextMeshProUGUI>().color = DataScript.SetAlpha(buttonImage.GetComponent<TextMeshProUGUI>().color, 0.5f);
		buttonBackground.GetComponent<Image>().color = DataScript.SetAlpha(buttonBackground.GetComponent<Image>().color, 0.5f);
		buttonExtraImage.GetComponent<Image>().color = DataScript.SetAlpha(buttonExtraImage.GetComponent<Image>().color, 0.5f);
		GetComponent<Image>().color = DataScript.SetAlpha(GetComponent<Image>().color, 0.5f);
	}
}

public void OnPointerEnter(PointerEventData eventData)
{
	if(!GetComponent<Button>().interactable) // if currently selected
	{
		// Locked case: the bubble pops immediately, shows myTextLocked, and shrinks again after a
		// 6 second delay.
		LeanTween.scale(description, Vector3.one * 0.4f, 0.4f).setEase(LeanTweenType.easeOutBack).setOnStart(()=>{
			Sound.instance.PlayLogPop();
			description.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = myTextLocked;
		}).setOnComplete(()=>{
			LeanTween.scale(description, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInCubic).setDelay(6f);
		});
		
		return;
	}
	if(tweenScale)
	{
		if(!animatedButton) { LeanTween.cancel(scaleTweenID); }
		// Scale is absolute, e.g. scaleTo 1.1 grows the button to (1.1, 1.1, 1.1); ignoring time
		// scale keeps the hover animating even when the game's time scale is 0.
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleTo, 0.15f).setIgnoreTimeScale(true).id;
	}
	if(tweenImageColor)
	{
		if(!animatedButton) { LeanTween.cancel(imageColorTweenID); }
		// Text labels are animated through a value tween that writes the TextMeshPro color on each
		// update; other images use LeanTween's RectTransform color tween.
		if(textButton)
		{
			imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color,
			ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).setOnUpdate(
			(Color val) => {
				buttonImage.GetComponent<TextMeshProUGUI>().color = val;
			}).id;
		} else {
			imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), 
			ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).id;
		}
		
	}
	if(tweenBackgroundColor)
	{
		// The image must be enabled before fading in, because the exit fade disables it on
		// completion.
		buttonBackground.GetComponent<Image>().enabled = true;
		LeanTween.cancel(backgroundColorTweenID);
		backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 
		1f, 0.15f).setIgnoreTimeScale(true).id;
	}
	if(tweenExtraImageColor && buttonExtraImage != null)
	{
		LeanTween.cancel(extraImageColorTweenID);
		extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), 
		ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).id;
	}

	// The 0.3 second delay means a quick pass over the button triggers no pop, since exit cancels
	// this pending tween.
	LeanTween.scale(description, Vector3.one * 0.4f, 0.4f).setEase(LeanTweenType.easeOutBack).setDelay(0.3f).setOnStart(()=>{
		Sound.instance.PlayLogPop();
		description.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = myText;
	}).setOnComplete(()=>{
		LeanTween.scale(description, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInCubic).setDelay(6f);
	});
}

public void OnPointerExit(PointerEventData eventData)
{
	if(!GetComponent<Button>().interactable) { return; } // if currently selected
	if(tweenScale)
	{
		if(!animatedButton) { LeanTween.cancel(scaleTweenID); }
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleFrom, 0.2f).setIgnoreTimeScale(true).id;
	}
	if(tweenImageColor)
	{
		if(!animatedButton) { LeanTween.cancel(imageColorTweenID); }
		if(textButton)
		{
			imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color,
			classicModeButton ? ColorScript.yellow : ColorScript.vanilla, 0.2f).setIgnoreTimeScale(true).setOnUpdate(
			(Color val) => {
				buttonImage.GetComponent<TextMeshProUGUI>().color = val;
			}).id;
		} else {
			imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), 
			classicModeButton ? ColorScript.yellow : ColorScript.vanilla, 0.2f).setIgnoreTimeScale(true).id;
		}
		
	}
	if(tweenBackgroundColor)
	{
		LeanTween.cancel(backgroundColorTweenID);
		backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 
		0f, 0.2f).setOnComplete(() => {
			buttonBackground.GetComponent<Image>().enabled = false;
		}).setIgnoreTimeScale(true).id;
	}
	if(tweenExtraImageColor && buttonExtraImage != null)
	{
		LeanTween.cancel(extraImageColorTweenID);
		extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), 
		classicModeButton ? ColorScript.yellow : ColorScript.vanilla, 0.15f).setIgnoreTimeScale(true).id;
	}

	// Cancelling every tween on the description also drops any pending delayed pop and its 6
	// second auto-hide before shrinking it away.
	LeanTween.cancel(description);
	LeanTween.scale(description, Vector3.zero, 0.4f).setEase(LeanTweenType.easeInCubic);
}
}
