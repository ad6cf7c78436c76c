/*
 * Runs the coin counter panel. It fades its canvas in and out, refreshes every tagged coin label
 * and icon with a short pop, and plays feedback when coins change: a scale bump, rotating rays,
 * particles and floating change text. Awake caches components, shows the panel and writes the
 * current balance. ShowForSeconds and ShowForSecondsAsync share an incrementing ID, so only the
 * newest timed show may hide the panel again. The fade in SetStatus and the bump in EarnCoins keep
 * their tween IDs in fields, so each new call can cancel the one still running.
 */
using UnityEngine;
using System.Collections;

public class PanelCoin : MonoBehaviour
{
    RectTransform myRT;
    CanvasGroup myGroup;
    Canvas myCanvas;

    public GameObject coinParticles, rays;
    public GameObject coinButton, coinBackground;
    public GameObject coinText, coinImage;
    public GameObject bubble;

    int scaleTweenID;
    int canvasAlphaTweenID;
    int showForSecondsID;
    CanvasGroup raysGroup;
    bool cancelBriefShowing = false;

    void Awake()
    {
        myRT = GetComponent<RectTransform>();
        myGroup = GetComponent<CanvasGroup>();
        myCanvas = GetComponent<Canvas>();
        raysGroup = rays.GetComponent<CanvasGroup>();

        SetStatus(true);
        StartCoroutine(SetColor());
        SetCoins(DataScript.coins);
    }

    public void ShowForSeconds(int time)
    {
        // Bumping the ID before starting lets older coroutines see they are stale. For example,
        // calls at t=0 and t=2, each for 3 seconds: at t=3 the first coroutine holds ID 1 against
        // 2 and does nothing, and the second hides the panel at t=5.
        showForSecondsID++;
        StartCoroutine(ShowForSecondsAsync(time));
    }

    public IEnumerator Promote()
    {
        // Waits 1 second when the in-game UI status is on and 0.6 seconds otherwise, then pops the
        // bubble to 0.75 scale, holds it for 3 seconds and shrinks it before deactivating it.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(PanelInGame.instance.UIStatus ? 1 : .6f));

        Sound.instance.PlaySound(21);
        // Stops any tween still running on the bubble so it does not fight the reset to zero
        // scale.
        LeanTween.cancel(bubble);
        bubble.SetActive(true);
        bubble.transform.localScale = Vector3.zero;
        LeanTween.scale(bubble, new Vector3(.75f, .75f, .75f), .25f).setEase(LeanTweenType.easeOutElastic);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3));
        LeanTween.scale(bubble, Vector3.zero, .2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(()=>bubble.SetActive(false));
    }

    IEnumerator ShowForSecondsAsync(int time)
    {
        // The raycaster's enabled flag serves as the "shown" state because SetStatus switches it
        // at once, while the canvas itself is only disabled when the fade-out ends.
        if (!GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled)
        {
            SetStatus(true);
        }
        // This is read before the first yield, so it is the ID set by the ShowForSeconds call that
        // started this coroutine.
        int crtnID = showForSecondsID;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(time));

        // Hides only if no newer ShowForSeconds call came in, the game is not over and the in-game
        // UI status is on.
        if (crtnID == showForSecondsID && !PanelInGame.gameOver && PanelInGame.instance.UIStatus)
        {
            SetStatus(false);
        }
        yield return null;
    }

    public void SetStatus(bool status)
    {
        // Cancels the running fade so two fades never both write alpha. Each new fade starts from
        // the current alpha, so reversing halfway through is smooth.
        LeanTween.cancel(canvasAlphaTweenID);
        if (status)
        {
            // While roundCount is 0 a show request is refused. The fade was already cancelled, so
            // alpha stays wherever it stopped.
            if (DataScript.roundCount == 0)
            {
                return;
            }

            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            canvasAlphaTweenID = LeanTween.value(gameObject, myGroup.alpha, 1, 2f).setOnUpdate((float val) =>
            {
                myGroup.alpha = val;
            }).setEase(LeanTweenType.easeOutCubic).id;
        }
        else
        {
            // Input stops at once, and the canvas is switched off only after the 0.75 second fade
            // to 0.
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            canvasAlphaTweenID = LeanTween.value(gameObject, myGroup.alpha, 0, .75f).setOnUpdate((float val) =>
            {
                myGroup.alpha = val;
            }).setOnComplete(() => myCanvas.enabled = false).setEase(LeanTweenType.easeOutCubic).id;
        }
    }

    public void SetCoins(int coinAmount)
    {
        // Searches the scene by tag on every call, so each active labelled coin display is
        // updated, not only the fields of this panel.
        GameObject[] coinTextObj = GameObject.FindGameObjectsWithTag("CoinText");
        GameObject[] coinImageObj = GameObject.FindGameObjectsWithTag("CoinImage");

        if (coinTextObj.Length > 0)
        {
            foreach (GameObject coinText in coinTextObj)
            {
                LeanTween.cancel(coinText);
                // Resets to the 0.65 base scale first, because the cancel can leave a
                // half-finished pop. Then it pings once to 0.77 and back.
                coinText.transform.localScale = Vector3.one * .65f;
                LeanTween.scale(coinText, Vector3.one * .77f, .2f).setLoopPingPong(1).setEase(LeanTweenType.easeOutCubic);

                // "N0" gives whole numbers with group separators, for example 12345 becomes
                // "12,345" in a culture that uses commas.
                coinText.GetComponent<TMPro.TextMeshProUGUI>().text = coinAmount.ToString("N0");
                // Resizing waits until the end of the frame, so the text has been laid out with
                // its new width.
                StartCoroutine(SetFittedSize(coinText));
                coinText.transform.parent.GetComponent<ButtonCoin>().SetTimer();
            }
        }

        if (coinImageObj.Length > 0)
        {
            foreach (GameObject coinImage in coinImageObj)
            {
                LeanTween.cancel(coinImage);
                coinImage.transform.localScale = Vector3.one * .45f;
                LeanTween.scale(coinImage, Vector3.one * .57f, .2f).setLoopPingPong(1).setEase(LeanTweenType.easeOutCubic);
            }
        }
        SetColor();
    }

    public void ScaleDown()
    {
        // Tweens back to unit scale and chains itself on completion, so the tween keeps repeating
        // and scaleTweenID always holds the latest pass for EarnCoins to cancel.
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one, .4f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(ScaleDown).id;
    }

    public void EarnCoins(int earningAmount)
    {
        // A negative amount only shows the change text, with no sound, rays or particles. Zero
        // does nothing.
        if (earningAmount < 0)
        {
            ShowCoinChange(earningAmount);
            return;
        }
        if (earningAmount == 0)
        {
            return;
        }

        Sound.instance.PlaySound(7);
        LeanTween.cancel(rays);
        LeanTween.cancel(scaleTweenID);
        // Resetting to 1 makes every bump run the same way: up to 1.2 in 0.15 seconds, then back
        // to 1 over 0.4 seconds.
        transform.localScale = Vector3.one;
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 1.2f, .15f).setEase(LeanTweenType.easeOutCubic).setOnComplete(ScaleDown).id;
        rays.GetComponent<Canvas>().enabled = true;
        rays.transform.eulerAngles = Vector3.zero;
        // 720 degrees over 5 seconds is two full turns.
        LeanTween.rotateZ(rays, 720, 5);
        // The rays fade to 0.5 alpha in 0.5 seconds. After a 1.5 second delay they fade to 0 over
        // 1 second, and then their canvas is disabled.
        LeanTween.value(rays, raysGroup.alpha, .5f, .5f).setOnUpdate((float val) =>
        {
            raysGroup.alpha = val;
        }).setOnComplete(() =>
        {
            LeanTween.value(rays, raysGroup.alpha, 0, 1f).setDelay(1.5f).setOnComplete(() =>
            {
                rays.GetComponent<Canvas>().enabled = false;
            }).setOnUpdate((float val) =>
            {
                raysGroup.alpha = val;
            });
        });
        StartCoroutine(PlayCoinParticles());

        ShowCoinChange(earningAmount);
        SetColor();
    }

    public void ShowCoinChange(int earningAmount)
    {
        GameObject[] coinEarnedTexts = GameObject.FindGameObjectsWithTag("CoinEarnedText");
        // All labels are cancelled first, so no old fade's completion can disable a label after it
        // is re-shown below.
        foreach (GameObject coinEarnedText in coinEarnedTexts)
        {
            LeanTween.cancel(coinEarnedText);
        }

        foreach (GameObject coinEarnedText in coinEarnedTexts)
        {
            coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().enabled = true;
            // Keeps x and restarts y at -10. The label then rises to 30 while fading out over 2.5
            // seconds.
            coinEarnedText.GetComponent<RectTransform>().anchoredPosition = new Vector2(coinEarnedText.GetComponent<RectTransform>().anchoredPosition.x, -10);
            // Losses are light red and gains yellow. Only positive amounts get a "+" because the
            // format already puts "-" on negatives: 1200 gives "+1,200" and -50 gives "-50".
            Color textColor = earningAmount < 0 ? new Color(1f, .35f, .35f, 1f) : ColorScript.yellow;
            string sign = earningAmount > 0 ? "+" : string.Empty;
            coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().color = textColor;
            coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().text = sign + earningAmount.ToString("N0");
            LeanTween.moveY(coinEarnedText.GetComponent<RectTransform>(), 30, 2.5f);
            LeanTween.value(coinEarnedText, coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().color, DataScript.SetAlpha(coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().color, 0), 2.5f).setOnUpdate((Color val) =>
            {
                coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).setOnComplete(() =>
            {
                coinEarnedText.GetComponent<TMPro.TextMeshProUGUI>().enabled = false;
            });
        }
    }

    IEnumerator SetFittedSize(GameObject coinText)
    {
        yield return new WaitForEndOfFrame();

        RectTransform btRT = coinText.transform.parent.gameObject.GetComponent<RectTransform>();
        RectTransform cRT = coinText.GetComponent<RectTransform>();
        // The width uses the 0.65 text scale set in SetCoins plus padding. For example, a text 200
        // wide gives (200*0.65+106)*2 = 472.
        btRT.sizeDelta = new Vector2((cRT.rect.width *.65f + 106f) * 2,  btRT.sizeDelta.y);
    }

    IEnumerator PlayCoinParticles()
    {
        ParticleSystem coinsPS = coinParticles.GetComponent<ParticleSystem>();
        coinParticles.SetActive(true);
        coinsPS.Play();

        // Checks once a second whether the particle system has finished, then deactivates the
        // object.
        while (coinsPS.isPlaying)
        {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));
        }

        coinParticles.SetActive(false);
    }

    /// <summary>
    /// Ends at once without doing anything.
    /// </summary>
    public IEnumerator SetColor()
    {
        yield break;
    }
}
