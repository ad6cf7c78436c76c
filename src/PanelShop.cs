/*
 * Slides the bird shop in and out and manages the bird preview animations. Awake and
 * OnAnimationFinish freeze every preview animator. Opening restarts them, with the centred bird
 * flapping at full speed and the rest at quarter speed. Closing reports total play time and time
 * spent in the shop when an analytics tracker exists, then slides the panel down, fades it out and
 * hides the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class PanelShop : MonoBehaviour
{
	private CanvasGroup myGroup;
	private Canvas myCanvas;
	private RectTransform myRT;
	public GameObject scrollRectObj;
	public GameObject coinIndicator;
	public bool UIStatus = false;
	public GameObject[] birds;
	public GameObject[] shopSantaHats;
	private float shopTime;

	void Awake()
	{
		myRT = GetComponent<RectTransform>();
		myGroup = GetComponent<CanvasGroup>();
		myCanvas = GetComponent<Canvas>();

		for (int i = 0; i < birds.Length; i++)
		{
			// Each bird's animator sits on its first child, and speed 0 keeps the previews still
			// while the shop is hidden.
			birds[i].transform.GetChild(0).GetComponent<Animator>().speed = 0f;
		}
	}

	public void MoveGuiElement(Vector2 position)
	{
		myRT.anchoredPosition = position;
	}

	public void SetAlpha(float val)
	{
		myGroup.alpha = val;
	}

    public void OnAnimationFinish()
    {
        myCanvas.enabled = false;
        GetComponent<GraphicRaycaster>().enabled = false;
		for (int i = 0; i < birds.Length; i++)
		{
			Animator anim = birds[i].transform.GetChild(0).GetComponent<Animator>();
			anim.Play("Idle");
			anim.speed = 0f;
		}
    }

	public void SetStatus(bool status)
	{
		UIStatus = status;
		LeanTween.cancel(gameObject);
		if (status)
		{
			// Start of the visit, subtracted from Time.time on close to give the shop time in
			// seconds.
			shopTime = Time.time;
			ColorScript.instance.SetColors();
			Camera.main.GetComponent<MainCamera>().SetTargetY(0);
			myRT.anchoredPosition = new Vector2(0f, -250f);
			myGroup.alpha = 0f;
			myCanvas.enabled = true;
			GetComponent<GraphicRaycaster>().enabled = true;
			LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, 0.5f).setEase(LeanTweenType.easeOutCubic);
			DataScript.panelCurrent = gameObject;
			DataScript.currentCoinIndicator = coinIndicator;
			coinIndicator.GetComponent<ButtonCoin>().SetTimer();
			// The scroll position is rounded to the nearest bird index, so 2.6 selects index 3.
			int index = Mathf.RoundToInt(scrollRectObj.GetComponent<SkinScrollPanel>().CurrentIndex());
			scrollRectObj.GetComponent<SkinScrollPanel>().FinishTween();
			for (int i = 0; i < birds.Length; i++)
			{
				Animator anim = birds[i].transform.GetChild(0).GetComponent<Animator>();
				anim.speed = i == index ? 1f : 0.25f;
				// Random start offsets keep the birds from flapping in step.
				anim.Play("FlapUI", 0, UnityEngine.Random.Range(0f, 1.5f));
			}
			if (DataScript.christmas)
			{
				foreach (GameObject santaHat in shopSantaHats)
				{
					if (!santaHat.activeSelf) santaHat.SetActive(true);
				}
			}
			Camera.main.GetComponent<MainCamera>().Blur(true);
			
		}else{
			Camera.main.GetComponent<MainCamera>().Blur(false);
			if (Analytics.gua != null)
			{
				// Stored total time is formatted as hh:mm:ss, whole days counted in the hours; 90061 s
				// gives 25:01:01.
				TimeSpan timeSpan = TimeSpan.FromSeconds(PlayerPrefs.GetInt("TotalTime"));
				string totalTime = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
				Analytics.gua.sendEventHit("Shop Ver: " + Analytics.gua.appVersion, "Checked out shop.", "Game Time: " + totalTime + " | Shop Time: " + (Time.time - shopTime) + " s", 1);
			}
			GetComponent<GraphicRaycaster>().enabled = false;
			LeanTween.move(GetComponent<RectTransform>(), Vector3.down * 350f, 0.75f).setEase(LeanTweenType.easeOutCubic);
			// The fade lasts 0.5 s against the 0.75 s slide, so OnAnimationFinish hides the canvas
			// and resets the birds to a frozen Idle before the slide ends.
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
			DataScript.panelLast = gameObject;
		}
	}
}
