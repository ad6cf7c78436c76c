/*
 * Shows the rating request. SetStatus(true) scales and fades the panel in, animates the review
 * bird and its speech bubble, and hides the in-game panel once the round is over. SetStatus(false)
 * reopens the panel named by DataScript.panelLast and fades itself out. The fade-out passes the
 * code "3" to OnAnimationFinish, which then hides the canvas. The decline button and both rating
 * paths unlock the same bird first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelRateGame : MonoBehaviour {
	public GameObject rateText, rateButtonText, noButtonText, bonusTag, reviewBird, reviewBubble;
	private CanvasGroup myGroup;
	private Canvas myCanvas;
	private RectTransform myRT;
	private Transform myTransform;
	public bool UIStatus = false;
	private TextMeshProUGUI rateTextComponent;
	public bool userLikesTheGame = false;
	public bool reset = false;

	void Awake()
	{
		rateTextComponent = rateText.GetComponent<TextMeshProUGUI>();
		myGroup = GetComponent<CanvasGroup>();
		myCanvas = GetComponent<Canvas>();
		myRT = GetComponent<RectTransform>();
		myTransform = transform;
	}

	public void MoveGuiElement(Vector2 position)
	{
		myRT.anchoredPosition = position;
	}

	public void SetAlpha(float val)
	{
		myGroup.alpha = val;
	}

	/// <summary>
	/// Expects an object[] whose first element is a numeric string, since int.Parse throws on
	/// anything else. Code "1" with userLikesTheGame switches to the rating prompt, places the
	/// panel at (0, -20) and scales and fades it back in.
	/// </summary>
	public void OnAnimationFinish(object val)
    {
        object[] args = (object[])val;
        int code = int.Parse((string)args[0]);
        if (code == 1 && userLikesTheGame)
        {
        	rateTextComponent.text = "That's great!\nWould you like to help us by rating?";
        	rateButtonText.GetComponent<TextMeshProUGUI>().text = "RATE";
        	noButtonText.GetComponent<TextMeshProUGUI>().text = "BACK";
        	GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -20f);
        	reset = false;
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, Vector3.one, 0.65f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, 0.65f).setEase(LeanTweenType.easeOutCubic);
        }
		if (code == 3){
			myCanvas.enabled = false;
			GetComponent<GraphicRaycaster>().enabled = false;
		}
    }

	public void SetStatus(bool status)
	{
		UIStatus = status;
		LeanTween.cancel(gameObject);
		if (status)
		{
			myGroup.alpha = 0f;
			myTransform.localScale = 0.7f * Vector3.one;
			ColorScript.instance.SetColors();
			Camera.main.GetComponent<MainCamera>().SetTargetY(0);
			myCanvas.enabled = true;
        	GetComponent<GraphicRaycaster>().enabled = true;
			LeanTween.scale(gameObject, Vector3.one, 0.65f).setEase(LeanTweenType.easeOutCubic);
			// With no loop count the tag swings to 35 degrees and back until its tweens are
			// cancelled when the panel closes.
			LeanTween.rotateZ(bonusTag, 35f, 0.8f).setLoopPingPong();
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, 0.65f).setEase(LeanTweenType.easeOutCubic);
			reviewBird.GetComponent<MainMenuBird>().Activate();
			reviewBird.GetComponent<Animator>().Play("LandOnTitle", 0, 0.4f);
			LeanTween.cancel(reviewBubble);
			reviewBubble.transform.localScale = Vector3.zero;
			// The bubble pops from scale 0 to 2.85 after a 1.25 s delay, and the sound and call
			// animation start with it rather than when SetStatus runs.
			LeanTween.scale(reviewBubble, Vector3.one * 2.85f, 0.5f).setEase(LeanTweenType.easeOutElastic).setDelay(1.25f).setOnStart(() => {
				Sound.instance.PlaySound(19);
				reviewBird.GetComponent<Animator>().Play("CallTitle");
			});
			if (PanelInGame.gameOver && PanelInGame.instance.UIStatus)
			{
				PanelInGame.instance.SetStatus(false);
			}
			Camera.main.GetComponent<MainCamera>().Blur(true);
			DataScript.panelCurrent = gameObject;
			StartCoroutine(WaitAndScale());
		}else{
			Camera.main.GetComponent<MainCamera>().Blur(false);
			GetComponent<GraphicRaycaster>().enabled = false;
			// The previous panel is reopened before panelLast is overwritten below. Swapping the
			// two steps would make this panel reopen itself.
			DataScript.panelLast.SendMessage("SetStatus", true);
			
			LeanTween.cancel(bonusTag);
			LeanTween.scale(gameObject, 0.7f * Vector3.one, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0f, 0.75f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish).setOnCompleteParam(new object[] { "3" });
			LeanTween.cancel(reviewBubble);
			LeanTween.scale(reviewBubble, Vector3.zero, 0.35f).setEase(LeanTweenType.easeOutElastic);
			reviewBird.GetComponent<Animator>().Play("FlyOffOnTitle");
			DataScript.panelLast = gameObject;
		}
	}

	/// <summary>
	/// After 2 unscaled seconds the bonus tag shrinks to 70% and grows back once, because
	/// setLoopPingPong(1) plays a single round trip.
	/// </summary>
	IEnumerator WaitAndScale()
	{
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2f));
		LeanTween.scale(bonusTag, 0.7f * Vector3.one, 0.5f).setEase(LeanTweenType.easeOutCubic).setLoopPingPong(1);
	}

	public void OnClickYes()
	{
		StartCoroutine(Rate());
	}

	public void OnClickNo()
	{
		DataScript.instance.UnlockBird(121);
		reset = true;
		SetStatus(false);
	}

	public void JustRate()
	{
		StartCoroutine(Rate(true));
	}

	/// <summary>
	/// Waits 1 real second after opening the store before marking the game reviewed. With justRate
	/// the panel stays open. The save runs 0.5 s later, after any closing tweens have started.
	/// </summary>
	public IEnumerator Rate(bool justRate = false)
	{
		DataScript.instance.UnlockBird(121);
		string urlString = "market://details?id=com.bribelix.soar";
		Application.OpenURL(urlString);
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));
		DataScript.reviewed = true;
		if (!justRate)
		{
			LeanTween.cancel(gameObject);
			SetStatus(false);
		}
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
		DataScript.instance.Save();
	}
}
