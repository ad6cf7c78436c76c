/*
 * Offers a rewind against a draining timer. Opening fills the timer image, waits 0.75 s, then
 * drains it to empty over 4 unscaled seconds and closes the panel when it runs out. Closing fades
 * the panel out and, unless bypassGameOver is true, ends the round through Ground.GameOver.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PanelRewind : MonoBehaviour {
	private CanvasGroup myGroup;
	private Canvas myCanvas;
	private RectTransform myRT;
	public bool UIStatus = false;
	public GameObject timer;
	public GameObject ground;
	private Image timerImage;

	void Awake()
	{
		myRT = GetComponent<RectTransform>();
		myGroup = GetComponent<CanvasGroup>();
		myCanvas = GetComponent<Canvas>();
		timerImage = timer.GetComponent<Image>();
	}

	public void SetAlpha(float val)
	{
		myGroup.alpha = val;
	}

	public void SetFill(float val)
	{
		timerImage.fillAmount = val;
	}

	public void MoveGuiElement(Vector2 position)
	{
		myRT.anchoredPosition = position;
	}

    public void OnAnimationFinish()
    {
        myCanvas.enabled = false;
        GetComponent<GraphicRaycaster>().enabled = false;
    }

	public void SetStatus(bool status, bool bypassGameOver = false)
	{
		UIStatus = status;
		// Cancelling the timer tween stops an earlier countdown from calling SetStatus(false)
		// again after the panel has been closed or reopened.
		LeanTween.cancel(gameObject);
		LeanTween.cancel(timer);
		if (status)
		{
			timer.GetComponent<Image>().fillAmount = 1f;
			myGroup.alpha = 0f;
			myCanvas.enabled = true;
			GetComponent<GraphicRaycaster>().enabled = true;
			LeanTween.value(timer, SetFill, 1f, 0f, 4f).setOnComplete(() => {
				SetStatus(false);
			}).setDelay(0.75f).setIgnoreTimeScale(true);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, 0.75f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
			Camera.main.GetComponent<MainCamera>().Blur(true);
		}else{
			Camera.main.GetComponent<MainCamera>().Blur(false);
			GetComponent<GraphicRaycaster>().enabled = false;
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0f, 0.75f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
				OnAnimationFinish();
			}).setIgnoreTimeScale(true);
			// A close from the timer, or any call left at the default, ends the game; passing true
			// closes the panel without ending it.
			if (!bypassGameOver)
			{
				ground.GetComponent<Ground>().GameOver(null);
			}
		}
	}
}
