/*
 * Drives the pause and quit overlay. SetStatus opens or closes the panel and picks the prompt and
 * button labels from static flags on PanelInGame. ShowDialog and ShowSettings swap between the
 * dialog and settings sub-panels inside it. The click handlers read those labels back to choose
 * between quitting and resuming, so the text written in SetStatus is the state they act on. Every
 * tween ignores time scale so the overlay still animates while the game is frozen at timeScale 0.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PanelPauseGame : MonoBehaviour
{
	public bool paused = false;
	private CanvasGroup myGroup;
    private Canvas myCanvas;
	public bool settingsOn = false;
	public GameObject dialog;
	public GameObject settings;
	private CanvasGroup dialogGroup;
	private CanvasGroup settingsGroup;
	public GameObject quitText;
	public GameObject buttonYes, buttonNo, buttonSettings;
	private sbyte lastDialogIndex;

	void Awake()
	{
		myGroup = GetComponent<CanvasGroup>();
        myCanvas = GetComponent<Canvas>();
		dialogGroup = dialog.GetComponent<CanvasGroup>();
		settingsGroup = settings.GetComponent<CanvasGroup>();
	}

	public void SetAlpha(float val)
	{
		myGroup.alpha = val;
	}

	public void SetCanvasAlpha(CanvasGroup grp, float val)
	{
		grp.alpha = val;
	}

    /// <summary>
    /// This is the completion callback of the fade-out in SetStatus(false), so the canvas stays
    /// visible until its alpha reaches 0.
    /// </summary>
    public void OnAnimationFinish()
    {
		myCanvas.enabled = false;
        GetComponent<GraphicRaycaster>().enabled = false;
    }

	/// <summary>
	/// Cross-fades back to the dialog over 0.5 s: the dialog fades in at y 0 while settings fades
	/// out and slides down to y -400. Each side's tweens are cancelled and its scale reset to 1
	/// first, so the endless 1.05 breathing loop restarts from rest instead of from a half-scaled
	/// object.
	/// </summary>
	public void ShowDialog()
	{
		settingsOn = false;
		LeanTween.cancel(dialog);
		dialog.transform.localScale = Vector3.one;
		LeanTween.value(dialog, dialogGroup.alpha, 1f, 0.5f).setOnUpdate((float val) => {
			SetCanvasAlpha(dialogGroup, val);
		}).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic);
		LeanTween.moveY(dialog.GetComponent<RectTransform>(), 0f, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic);
		LeanTween.scale(dialog, Vector3.one * 1.05f, 1.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true).setLoopPingPong(-1);

		LeanTween.cancel(settings);
		settings.transform.localScale = Vector3.one;
		LeanTween.value(settings, settingsGroup.alpha, 0f, 0.5f).setOnUpdate((float val) => {
			SetCanvasAlpha(settingsGroup, val);
		}).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic);
		LeanTween.moveY(settings.GetComponent<RectTransform>(), -400f, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic);
		
		buttonSettings.GetComponent<ButtonSettings>().SetIcon();
	}

	/// <summary>
	/// Mirrors ShowDialog: the dialog fades out and slides up to y 400, while settings is refreshed
	/// by SetValues, fades in at y 0 and takes over the breathing loop.
	/// </summary>
	public void ShowSettings()
	{
		settingsOn = true;
		settings.GetComponent<PanelSettings>().SetValues();
		LeanTween.cancel(dialog);
		dialog.transform.localScale = Vector3.one;
		LeanTween.value(dialog, dialogGroup.alpha, 0f, 0.5f).setOnUpdate((float val) => {
			SetCanvasAlpha(dialogGroup, val);
		}).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic);
		LeanTween.moveY(dialog.GetComponent<RectTransform>(), 400f, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic);

		LeanTween.cancel(settings);
		settings.transform.localScale = Vector3.one;
		LeanTween.value(settings, settingsGroup.alpha, 1f, 0.5f).setOnUpdate((float val) => {
			SetCanvasAlpha(settingsGroup, val);
		}).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic);
		LeanTween.moveY(settings.GetComponent<RectTransform>(), 0f, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutCubic);
		LeanTween.scale(settings, Vector3.one * 1.05f, 1.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true).setLoopPingPong(-1);

		buttonSettings.GetComponent<ButtonSettings>().SetIcon();
	}

	/// <summary>
	/// The label decides the action: "YES", shown on the quit prompts, quits, and any other label,
	/// such as "RESUME", unpauses.
	/// </summary>
	public void OnClickYes()
	{
		if (buttonYes.GetComponent<TextMeshProUGUI>().text == "YES")
		{
			Camera.main.GetComponent<MainCamera>().Quit();
		}else{
			Camera.main.GetComponent<MainCamera>().UnPause();
		}
	}

	/// <summary>
	/// Works the other way from OnClickYes: "NO" unpauses and any other label, such as "QUIT",
	/// quits.
	/// </summary>
	public void OnClickNo()
	{
		if (buttonNo.GetComponent<TextMeshProUGUI>().text == "NO")
		{
			Camera.main.GetComponent<MainCamera>().UnPause();
		}else{
			Camera.main.GetComponent<MainCamera>().Quit();
		}
	}

	public bool UIStatus = false;

	/// <summary>
	/// Both opening and closing tween from the current alpha, so reversing mid-animation carries on
	/// smoothly.
	/// </summary>
	public void SetStatus(bool status)
	{
		UIStatus = status;
		paused = status;
		LeanTween.cancel(gameObject);
		if (status)
		{
			Camera.main.GetComponent<MainCamera>().ClearToast();
			Camera.main.GetComponent<MainCamera>().SetTargetY(0);
			// After returning from the background, time is frozen and RESUME/QUIT is offered. The
			// flag is cleared so the next open falls through to the go-back or quit prompt.
			if (PanelInGame.onAppResume)
			{
				Time.timeScale = 0f;
				quitText.GetComponent<TextMeshProUGUI>().text = "Game is <b>paused.</b>\n<size=25><color=#FFF9ebB0>What would you like to do?</color></size>";
				buttonYes.GetComponent<TextMeshProUGUI>().text = "RESUME";
		        buttonNo.GetComponent<TextMeshProUGUI>().text = "QUIT";
				PanelInGame.onAppResume = false;
			}else{
				if (PanelInGame.tapped)
				{
					quitText.GetComponent<TextMeshProUGUI>().text = "Sure you want to <b>go back?</b>\n<size=25><color=#FFF9ebB0>You will lose your progress for this round.</color></size>";
					buttonYes.GetComponent<TextMeshProUGUI>().text = "YES";
					buttonNo.GetComponent<TextMeshProUGUI>().text = "NO";
				}else{
					// Puts the dialog back at the origin, where ShowSettings may have left it at y
					// 400.
					dialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
					quitText.GetComponent<TextMeshProUGUI>().text = "Sure you want to <b>quit?</b>\n<size=25><color=#FFF9ebB0>Your progress will be saved.</color></size>";
					buttonYes.GetComponent<TextMeshProUGUI>().text = "YES";
		        	buttonNo.GetComponent<TextMeshProUGUI>().text = "NO";
				}
			}

			LeanTween.cancel(dialog);
			dialog.transform.localScale = Vector3.one;
			LeanTween.scale(dialog, Vector3.one * 1.05f, 1.5f).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true).setLoopPingPong(-1);

			ColorScript.instance.SetColors();

			transform.localScale = 0.7f * Vector3.one;
			myCanvas.enabled = true;
        	GetComponent<GraphicRaycaster>().enabled = true;
			LeanTween.scale(gameObject, Vector3.one, 0.65f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, 0.65f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
			Camera.main.GetComponent<MainCamera>().Blur(true);
			DataScript.panelCurrent = gameObject;
		}else{
			Camera.main.GetComponent<MainCamera>().Blur(false);
			// Raycasts go off at once so no button can be pressed during the 0.65 s fade-out.
			GetComponent<GraphicRaycaster>().enabled = false;
			LeanTween.cancel(dialog);
			
			LeanTween.scale(gameObject, 0.7f * Vector3.one, 0.65f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0f, 0.65f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish).setIgnoreTimeScale(true);
			// The in-game panel slides back to y 0 only while it is showing and the round has not
			// ended.
			if (PanelInGame.instance.UIStatus && !PanelInGame.gameOver)
			{
				PanelInGame.instance.TweenToPosY(0);
			}
			// PanelRateGame reopens whatever panelLast names when it closes, so recording this
			// panel lets it return here.
			DataScript.panelLast = gameObject;
		}
	}
}
