/*
 * Shows the daily bonus panel and pays its reward. SetStatus works out the reward from
 * DataScript.consecutiveDays on every call. When opening, it animates the day tiles up in a
 * stagger, tints past, current and future days differently, and starts a pulse on the current day.
 * Collect pays the coins, sends an analytics event when analytics is available, closes the panel
 * and opens the main menu.
 */
using UnityEngine;
using System.Collections;

public class PanelDailyBonus : MonoBehaviour
{
    CanvasGroup myGroup;
    Canvas myCanvas;
    RectTransform myRT;
    public GameObject dailyBonusText;
    public GameObject[] day;
    public GameObject coinIndicator;
    public int coinAmount;
    GameObject currentDayObject;
    public bool UIStatus;

    void Awake()
    {
        myRT = GetComponent<RectTransform>();
        myGroup = GetComponent<CanvasGroup>();
        myCanvas = GetComponent<Canvas>();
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
        GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
    }

    /// <summary>
    /// ScaleDown and ScaleUp call each other on completion, so the current day pulses between 0.48
    /// and 0.44 every 0.8 seconds until SetStatus cancels the day tiles' tweens.
    /// </summary>
    public void ScaleDown()
    {
        LeanTween.scale(currentDayObject, Vector3.one * .48f, .8f).setEase(LeanTweenType.easeInOutSine).setOnComplete(ScaleUp);
    }

    public void ScaleUp()
    {
        LeanTween.scale(currentDayObject, Vector3.one * .44f, .8f).setEase(LeanTweenType.easeInOutSine).setOnComplete(ScaleDown);
    }

    public void Collect()
    {
        StartCoroutine(CollectAsync());
    }

    IEnumerator CollectAsync()
    {
        // With no reward there is nothing to collect, and the panel stays open.
        if (coinAmount == 0)
        {
            yield break;
        }

        if (Analytics.gua != null)
        {
            // "TotalTime" is read as seconds and shown as total hours, minutes and seconds, so
            // 90061 becomes "25:01:01".
            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(PlayerPrefs.GetInt("TotalTime"));
            string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
            Analytics.gua.sendEventHit("Bonus Ver: " + Analytics.gua.appVersion, "Collected Daily Bonus", "Game Time: " + timeText + " | Day: " + DataScript.consecutiveDays + " | Reward: " + coinAmount, 1);
        }

        DataScript.instance.EarnCoin(coinAmount, true);
        // Clearing the amount makes a second Collect before the close a no-op.
        coinAmount = 0;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.1f));
        SetStatus(false);
        PanelMainMenu.instance.SetStatus(true);
    }

    public void SetStatus(bool status)
    {
        UIStatus = status;
        LeanTween.cancel(gameObject);
        // Days past 5 count as 5. The reward is 10 on day 1 and (day-1)*25 after that, so 25, 50,
        // 75 and 100 from day 5 on. Zero or negative gives 0.
        int cappedDay = DataScript.consecutiveDays > 5 ? 5 : DataScript.consecutiveDays;
        switch(cappedDay)
        {
            case 1:
            coinAmount = 10;
            break;
            case 2:
            case 3:
            case 4:
            case 5:
            coinAmount = (cappedDay - 1) * 25;
            break;
            default:
            coinAmount = 0;
            break;
        }

        if (status)
        {
            Sound.instance.PlayPopSound(-1);
            Color bgColor = ColorScript.instance.GetCurrentColor();
            DataScript.pendingDailyBonus = false;
            for (int i = 0; i < day.Length; i++)
            {
                LeanTween.cancel(day[i]);
                RectTransform dayRT = day[i].GetComponent<RectTransform>();
                // Tile i starts at y = -131 - 10i and rises to -4 over 0.5 + 0.05i seconds. For
                // example, tile 3 starts at -161 and takes 0.65 seconds.
                dayRT.anchoredPosition = new Vector2(dayRT.anchoredPosition.x, -131 - i * 10 );
                LeanTween.move(dayRT ,new Vector2(dayRT.anchoredPosition.x, -4), .5f + i * .05f).setEase(LeanTweenType.easeOutCubic);
                // Past days are blue and the current day green. Later days take the background
                // colour darkened by 0.1 at half alpha. When cappedDay is 0, every tile falls into
                // the last branch and nothing pulses.
                if(i < cappedDay - 1)
                {
                    day[i].GetComponent<UnityEngine.UI.Image>().color = new Color32(43, 137, 183, 0);
                    dayRT.GetComponent<UnityEngine.UI.Image>().color = new Color32(43, 137, 183, 100);
                }
                else if (i == cappedDay - 1)
                {
                    currentDayObject = day[i];
                    day[i].GetComponent<UnityEngine.UI.Image>().color = new Color32(0, 255, 97, 0);
                    dayRT.GetComponent<UnityEngine.UI.Image>().color = new Color32(0, 255, 97, 100);
                    ScaleUp();
                }
                else
                {
                    day[i].GetComponent<UnityEngine.UI.Image>().color = Color.clear;
                    dayRT.GetComponent<UnityEngine.UI.Image>().color = new Color(bgColor.r - .1f, bgColor.g - .1f, bgColor.b - .1f, .5f);
                }
            }

            ColorScript.instance.SetColors();
            Camera.main.GetComponent<MainCamera>().SetTargetY(0);
            // Opens from 250 units below at zero alpha, sliding up over 0.75 seconds while fading
            // in over 0.5 seconds.
            myRT.anchoredPosition = Vector2.up * -250;
            myGroup.alpha = 0;
            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, .75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, .5f).setEase(LeanTweenType.easeOutCubic);

            dailyBonusText.GetComponent<UnityEngine.UI.Image>().color = new Color(bgColor.r - .225f, bgColor.g - .225f, bgColor.b - .225f, .5f);

            // Any open toast or rank-up toast is cleared so neither sits over the panel.
            GameObject rankUpObject = GameObject.FindGameObjectWithTag("ToastRankUp");
            GameObject toastObject = GameObject.FindGameObjectWithTag("Toast");
            if (toastObject != null) toastObject.GetComponent<Toast>().ClearToast();
            if (rankUpObject != null) rankUpObject.GetComponent<ToastRankUp>().ClearToast();
            // Registers this panel and its coin indicator as the current ones in DataScript.
            DataScript.panelCurrent = gameObject;
            DataScript.currentCoinIndicator = coinIndicator;
            coinIndicator.GetComponent<ButtonCoin>().SetTimer();
            Camera.main.GetComponent<MainCamera>().Blur(true);
        }
        else
        {
            Camera.main.GetComponent<MainCamera>().Blur(false);
            for (int i = 0; i < day.Length; i++)
            {
                LeanTween.cancel(day[i]);
            }
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            // Input stops at once. The panel slides to -350 and fades out, and OnAnimationFinish
            // disables the canvas when the fade ends.
            LeanTween.move(GetComponent<RectTransform>(), -350 * Vector3.up, .75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, .5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            DataScript.panelLast = gameObject;
        }
    }
}
