/*
 * Shows the panel of ways to earn coins as a row of buttons. On opening it checks two apps through
 * DataScript.AppInstalled and pays 250 coins once for each newly found one. It then hides bonuses
 * that no longer apply by their index in bonuses and lays out the visible ones. A button's slot k
 * is the number of active buttons up to and including it, giving x = 93 + 200*(k-1), and the
 * content width is 200 per visible button minus 12.
 */
using UnityEngine;

public class PanelEarnBonus : MonoBehaviour
{
    public GameObject scrollRectObj;
    public GameObject header;
    public GameObject[] bonuses;
    public GameObject buttonsRectObj;
    public GameObject coinIndicator;

    CanvasGroup myGroup;
    Canvas myCanvas;
    RectTransform myRT;
    public bool UIStatus;

    /// <summary>
    /// Counts installed apps plus one. It is used only for the log line.
    /// </summary>
    int gameCount = 1;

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

    public void SetButtons()
    {
        int counter = 0;
        for (int i = 0; i < bonuses.Length; i++)
        {
            if (bonuses[i].activeSelf)
            {
                counter++;
            }
            bonuses[i].GetComponent<ButtonEarnCoin>().ChangeOrder(counter);
        }
        // For example, 3 visible buttons give a width of -12 + 600 = 588.
        buttonsRectObj.GetComponent<RectTransform>().sizeDelta = new Vector2(-12 + counter * 200, buttonsRectObj.GetComponent<RectTransform>().sizeDelta.y);
    }

    public void SetButtonsImmediate()
    {
        int counter = 0;
        Color bgColor = ColorScript.instance.GetCurrentColor();
        header.GetComponent<UnityEngine.UI.Image>().color = new Color(bgColor.r - .225f, bgColor.g - .225f, bgColor.b - .225f, .5f);
        for (int i = 0; i < bonuses.Length; i++)
        {
            if (bonuses[i].activeSelf)
            {
                counter++;
            }
            // Each button starts at y -200 and rises to -35, delayed by 0.075*(k-1). The third
            // visible button sits at x 493 and starts after 0.15 seconds.
            bonuses[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(93 + 200 * (counter - 1), -200);
            bonuses[i].GetComponent<UnityEngine.UI.Image>().color = new Color(bgColor.r - .1f, bgColor.g - .1f, bgColor.b - .1f, .5f);
            LeanTween.move(bonuses[i].GetComponent<RectTransform>(), new Vector3(93 + 200 * (counter - 1), -35, 0), .5f).setDelay(.075f * (counter - 1)).setEase(LeanTweenType.easeOutCubic);
            bonuses[i].transform.localScale = Vector3.one * .46f;
            // Each button breathes between 0.46 and 0.47 forever, with a random start delay of up
            // to 1.1 seconds so the buttons do not pulse together. The tween ID is kept on the
            // button.
            bonuses[i].GetComponent<ButtonEarnCoin>().scaleTweenID = LeanTween.scale(bonuses[i], Vector3.one * .47f, 1).setDelay(Random.Range(0,1.1f)).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1).id;
        }
        buttonsRectObj.GetComponent<RectTransform>().sizeDelta = new Vector2(-12 + counter * 200, buttonsRectObj.GetComponent<RectTransform>().sizeDelta.y);
    }

    public void CheckForAvailableBonuses()
    {
        // Indices are fixed: 1 hides when both apps are installed, 2 when there is no offer wall,
        // 3 when Facebook is liked and 4 when Twitter is followed. Index 5 always hides. This only
        // deactivates and never re-enables.
        if (DataScript.blackjackInstalled && DataScript.baccaratInstalled)
        {
            bonuses[1].SetActive(false);
        }

        if (FyberScript.instance.offerWall == null)
        {
            bonuses[2].SetActive(false);
        }

        if (DataScript.likedOnFacebook)
        {
            bonuses[3].SetActive(false);
        }

        if (DataScript.followedOnTwitter)
        {
            bonuses[4].SetActive(false);
        }

        bonuses[5].SetActive(false);
        SetButtonsImmediate();
    }

    public void SetStatus(bool status)
    {
        if (status == UIStatus) return;
        UIStatus = status;
        LeanTween.cancel(gameObject);
        // Scrolling is only possible while the panel is open.
        scrollRectObj.GetComponent<UnityEngine.UI.ScrollRect>().enabled = status;
        if (status)
        {
            gameCount = 1;

            // Each flag is set once, so each app pays its 250 coins only the first time it is
            // found.
            if (!DataScript.blackjackInstalled && DataScript.AppInstalled("com.braverix.yirmibir"))
            {
                DataScript.blackjackInstalled = true;
                DataScript.instance.EarnCoin(250, true);
            }
            if (!DataScript.baccaratInstalled && DataScript.AppInstalled("com.braverix.baccarat"))
            {
                DataScript.baccaratInstalled = true;
                DataScript.instance.EarnCoin(250, true);
            }
            if (DataScript.blackjackInstalled) gameCount++;
            if (DataScript.baccaratInstalled) gameCount++;

            Debug.Log(gameCount + " Example Studio apps are installed.");
            CheckForAvailableBonuses();

            ColorScript.instance.SetColors();
            Camera.main.GetComponent<MainCamera>().SetTargetY(0);
            myRT.anchoredPosition = -250 * Vector2.up;
            myGroup.alpha = 0;
            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, .75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, .5f).setEase(LeanTweenType.easeOutCubic);

            DataScript.panelCurrent = gameObject;
            DataScript.currentCoinIndicator = coinIndicator;
            coinIndicator.GetComponent<ButtonCoin>().SetTimer();
            Camera.main.GetComponent<MainCamera>().Blur(true);
        }
        else
        {
            Camera.main.GetComponent<MainCamera>().Blur(false);
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.down * 350, .75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, .5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            // Cancelling each button stops its endless pulse and any rise that has not finished.
            for(int i = 0; i< bonuses.Length; i++)
            {
                LeanTween.cancel(bonuses[i]);
            }
            DataScript.panelLast = gameObject;
        }
    }
}
