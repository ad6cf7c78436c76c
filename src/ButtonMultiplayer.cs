/*
 * Starts multiplayer flows and animates a hover highlight for a menu button. A click first checks
 * network reachability and shows a toast when offline. A signed-in user gets the main menu
 * switched to multiplayer and the match action picked by type; otherwise sign-in is requested with
 * a code derived from type. Hover handlers mirror the mode buttons but return to vanilla, and
 * CheckAvailability locks the button by dimming it and showing a notice.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonMultiplayer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

public GameObject buttonBackground;
public GameObject buttonImage;
public GameObject buttonExtraImage;
public GameObject lockedText;
public float scaleFrom;
public float scaleTo;
public bool textButton;
public bool animatedButton;
public bool tweenExtraImageColor;
/// <summary>
/// Selects the action: 0 quick match, 1 invitation screen, 2 accept from inbox; other values only
/// switch the menu to multiplayer.
/// </summary>
public int type;
public bool tweenScale = true;
public bool tweenBackgroundColor = true;
public bool tweenImageColor = true;

private int scaleTweenID;
private int imageColorTweenID;
private int backgroundColorTweenID;
private int extraImageColorTweenID;

public void OnClick()
{
	if(Application.internetReachability == NetworkReachability.NotReachable)
	{
		Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.", 0, -1);
	} else
	{
		if(Social.localUser.authenticated)
		{
			// The menu is switched before the match call, and only if a main menu panel instance
			// exists.
			if(PanelMainMenu.instance) { PanelMainMenu.instance.SetForMultiplayer(true); }
			switch(type)
			{
			case 0:
			DataScript.instance.CreateQuickMatchRTMP();
			break;
			case 1:
			DataScript.instance.CreateWithInvitationScreenRTMP();
			break;
			case 2:
			DataScript.instance.AcceptFromInboxRTMP();
			break;
			};
		} else {
			// The sign-in code is offset by 3, so type 0, 1 and 2 pass 3, 4 and 5.
			DataScript.instance.SignIn(3 + type);
		}
		
	}
}

public void OnPointerEnter(PointerEventData eventData)
{
	// A disabled button, including one locked by CheckAvailability, gets no hover animation.
	if(!GetComponent<Button>().interactable) { return; } // if currently selected

	if(tweenScale)
	{
		if(!animatedButton) { LeanTween.cancel(scaleTweenID); }
		scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleTo, 0.15f).setIgnoreTimeScale(true).id;
	}
	if(tweenImageColor)
	{
		if(!animatedButton) { LeanTween.cancel(imageColorTweenID); }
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
		buttonBackground.GetComponent<Image>().enabled = true;
		LeanTween.cancel(backgroundColorTweenID);
		// The background image is enabled first, since the exit fade disables it once alpha
		// reaches 0.
		backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 
		1f, 0.15f).setIgnoreTimeScale(true).id;
	}

	// buttonExtraImage may be left unassigned; this channel is skipped then.
	if(tweenExtraImageColor && buttonExtraImage != null)
	{
		LeanTween.cancel(extraImageColorTweenID);
		extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), 
		ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).id;
	}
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
			// The exit target is always vanilla here, unlike the mode button's yellow option.
			imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color,
			ColorScript.vanilla, 0.2f).setIgnoreTimeScale(true).setOnUpdate(
			(Color val) => {
				buttonImage.GetComponent<TextMeshProUGUI>().color = val;
			}).id;
		} else {
			imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), 
			ColorScript.vanilla, 0.2f).setIgnoreTimeScale(true).id;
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
		ColorScript.vanilla, 0.15f).setIgnoreTimeScale(true).id;
	}
}

public void CheckAvailability()
{
	// Color.black * 0.5 is (0, 0, 0, 0.5), so subtracting it keeps vanilla's RGB and lowers alpha
	// by 0.5, e.g. from 1 to 0.5.
	Color colorToAssign = ColorScript.vanilla - Color.black * 0.5f;
	// Making the button non-interactable also makes both hover handlers return early.
	GetComponent<Button>().interactable = false;
	buttonImage.GetComponent<TextMeshProUGUI>().color = colorToAssign;
	buttonExtraImage.GetComponent<Image>().color = colorToAssign;
	GetComponent<Image>().color = colorToAssign;
	lockedText.GetComponent<TextMeshProUGUI>().enabled = true;
	lockedText.GetComponent<TextMeshProUGUI>().text = "_  Coming soon!";
}
}
