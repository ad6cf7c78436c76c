/*
 * Runs the in-game HUD and its game-over overlay. GameOver sets the shared static flag and calls
 * TweenToPosY. Raising the panel to y 200 reveals the game-over panel, offer banners, badge, tip,
 * blur, share polaroid and a promotion bubble, and moving it back to 0 dismisses them.
 * ShowOfferBanners picks which banners appear from RandomizeForBonuses, which rebuilds the static
 * bonusAvailability flags and draws an index from a deterministically seeded Random. SetStatus
 * shows or hides the whole panel and reuses TweenToPosY so the layout matches the current gameOver
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using System;
using Heyzap;

public class PanelInGame : MonoBehaviour {

    public static bool gameOver = false; // Chicken died, game over!
    public static bool tapped = false; // Set when the user has tapped.
    public static bool onAppResume = false; // Triggers when the app is resumed.
    public static int polaroidScaleID = 0; // Scale tween id of the polaroid, used to stop the tween
    public static int polaroidMoveID = 0; // Position tween id of the polaroid, used to stop the tween

    /// <summary>
    /// Rebuilt from scratch on every RandomizeForBonuses call and then read by ShowOfferBanners to
    /// choose a second banner; indices run 0 to 13.
    /// </summary>
    public static bool[] bonusAvailability = new bool[14]; // Availability flags of the bonus types

    public GameObject circleOfDeath;
    public GameObject gameOverScoreText;
    public GameObject gameOverBestText;
    public GameObject coinIndicator;
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static PanelInGame instance;
    public GameObject water;

    private short currentVersion;

    /// <summary>
    /// Kept so the running promotion can be stopped before a new one starts and in KillBubbles.
    /// </summary>
    private IEnumerator promoRoutine; // used to start corresponding promote coroutine
    public GameObject birdBubble; // bird that tells us there's a bird is available for unlock.
    public GameObject shareButton; // share button which shows up when round ends
    public GameObject backButtonGameOver; //back button under game over
    public GameObject bonusTag; //tag above scores relative to the current bird image. 
    public GameObject gameOverPanel; //get the canvas, too.
    private Canvas gameOverPanelCanvas;
    public GameObject scoreText; //text "SCORE"
    public GameObject backButton; //back button in the corner...
    public GameObject gameOverText;
    public GameObject bestBadge;
    public GameObject tip;

    //banners 1,2 for promotions. trial promotion, regular promotion
    public GameObject offerBanner1; 
    public GameObject offerBanner2; 
    public GameObject offerBannerTrial;
    public GameObject offerBannerBasic;
    public GameObject offerBannerDouble;

    private sbyte lastDialogIndex; // index of dialog background image

    public bool UIStatus = false;

    private int shownTrialInRound = -1; // if there's a trial advert already on the screen then do not show any more

    private Canvas myCanvas;
    private CanvasGroup myGroup;
    private CanvasGroup myGameOverGroup;
    private RectTransform myRectTransform;
    private MainCamera mainCameraScript;

    /// <summary>
    /// Parks the panel at y -150 and caches components; Camera.main and gameOverPanel must already
    /// exist when this runs.
    /// </summary>
    void Awake()
    {
        instance = this;

        myRectTransform = GetComponent<RectTransform>();
        myRectTransform.anchoredPosition = new Vector2(myRectTransform.anchoredPosition.x, -150);
        myGroup = GetComponent<CanvasGroup>();
        myCanvas = GetComponent<Canvas>();

        gameOverPanelCanvas = gameOverPanel.GetComponent<Canvas>();
        myGameOverGroup = gameOverPanel.GetComponent<CanvasGroup>();

        mainCameraScript = Camera.main.GetComponent<MainCamera>();

    }
    public void Tapped()
    {
        tapped = true;
    }
    /// <summary>
    /// A true state starts the delayed coin payout and raises the panel to 200. A false state
    /// removes the blur here, because TweenToPosY(0) does not, and lowers the panel.
    /// </summary>
    public void GameOver(bool state)
    {
        gameOver = state;
        if (gameOver)
        {
            StartCoroutine(GetStats());
            TweenToPosY(200);
        }
        else
        {
            Camera.main.GetComponent<MainCamera>().Blur(false);
            TweenToPosY(0);
        }
    }
    public void MoveGuiElement(Vector2 position)
    {
        myRectTransform.anchoredPosition = position;
    }
    public void SetAlpha(float val)
    {
        myGroup.alpha = val;
    }
    /// <summary>
    /// Per-frame callback for the game-over panel's fades, which LeanTween registers on
    /// gameOverPanel so they can be cancelled separately from this panel's tweens.
    /// </summary>
    public void SetGameOverAlpha(float val)
    {
        myGameOverGroup.alpha = val;
    }
    /// <summary>
    /// Completion handler of the fade-out in SetStatus(false); the canvas stays visible until the
    /// fade ends.
    /// </summary>
    public void OnAnimationFinish()
    {
        myCanvas.enabled = false;
        GetComponent<GraphicRaycaster>().enabled = false;
    }
    /// <summary>
    /// Runs after every position tween from TweenToPosY. Only a panel that settled at y &lt;= 0
    /// hides the game-over canvas, so after a raise to 200 the overlay stays up.
    /// </summary>
    public void OnPosTweenFinish()
    {
        if (myRectTransform.anchoredPosition.y <= 0)
        {
            gameOverPanelCanvas.enabled = false;
            gameOverPanel.GetComponent<GraphicRaycaster>().enabled = false;
        }
    }
    public void SetStatus(bool status)
    {
        UIStatus = status;

        // Drops tweens still running from a previous show or hide, including a fade-out whose
        // completion would disable the canvas again.
        LeanTween.cancel(gameObject);
        if (status)
        {
            DataScript.panelCurrent = gameObject;
            DataScript.panelCurrentRoot = gameObject;
            DataScript.currentCoinIndicator = coinIndicator;
            coinIndicator.GetComponent<ButtonCoin>().SetTimer();
            myCanvas.enabled = true;
            water.SetActive(true);
            GetComponent<GraphicRaycaster>().enabled = true;
            Camera.main.GetComponent<MainCamera>().SetTargetY(0); 
            // Reopening during game over restores the raised game-over layout instead of the
            // in-game one.
            if (!gameOver)
            {
                TweenToPosY(0);
            }
            else
            {
                TweenToPosY(200);
            }
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, 0.5f).setEase(LeanTweenType.easeOutCubic);
        }
        else
        {
            DataScript.panelLast = gameObject;
            Camera.main.GetComponent<MainCamera>().Blur(false);
            TweenToPosY(0);
            water.SetActive(false);
            GetComponent<GraphicRaycaster>().enabled = false;
            // Leaving this panel brings the coin panel up.
            GameObject coinPanel = GameObject.FindGameObjectWithTag("PanelCoin");
            if (coinPanel != null)
            {
                coinPanel.GetComponent<PanelCoin>().SetStatus(true);
            }
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            // Stops any running promotion coroutine and shrinks its bubbles so they do not linger
            // on the hidden panel.
            KillBubbles();
        
        }
        ColorScript.instance.SetColors();
    }
    /// <summary>
    /// Resets the share polaroid's tint and hides it. It is reached at the end of
    /// ScalePolaroidDown's button pulse and whenever the panel returns to the in-game position.
    /// </summary>
    public void PolaroidEnd()
    {
        GameObject polaroid = GameObject.FindGameObjectWithTag("ShareImage");
        if (polaroid != null)
        {
            LeanTween.cancel(polaroid);
            polaroid.GetComponent<RawImage>().color = Color.white;
            polaroid.GetComponent<Canvas>().enabled = false;
            polaroid.GetComponent<GraphicRaycaster>().enabled = false;
        }
    }
    /// <summary>
    /// Widget that informs player that he can unlock any skin with any coins he owns at the moment.
    /// </summary>
    private IEnumerator BirdSkinPromote()
    {
        // Promotion is wanted when fewer than 2 birds are unlocked or some locked bird costs
        // strictly less than the coins held. Even then, Range(0, 3) < 1 is true only for 0, so one
        // call in three exits without showing the bubble.
        bool promote = false;
        if (DataScript.unlockedBirds.Count < 2)
            promote = true;
        foreach (DataScript.Bird bird in DataScript.instance.birds)
        {
            if (!bird.unlocked)
            {
                if (DataScript.coins > bird.price)
                {
                    promote = true;
                    break;
                }
            }
        }
        if (!promote || UnityEngine.Random.Range(0, 3) < 1)
        {
            yield break;
        }
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));
        Sound.instance.PlaySound(19);
        LeanTween.cancel(birdBubble);
        birdBubble.SetActive(true);
        birdBubble.transform.localScale = Vector3.zero;
        // Pops the bubble to half scale over 0.25 s, holds it for 2 s, then shrinks it over 0.2 s
        // and deactivates it.
        LeanTween.scale(birdBubble, new Vector3(0.5f, 0.5f, 0.5f), 0.25f).setEase(LeanTweenType.easeOutElastic);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(2f));
        LeanTween.scale(birdBubble, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => { birdBubble.SetActive(false); });
            
            
    }

    /// <summary>
    /// Waits 1.75 s, then gives up if the player has already left the game-over state, so no
    /// polaroid appears over a new round.
    /// </summary>
    private IEnumerator StartShareProcess()
    {
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.75f));
        if (!gameOver)
            yield break;

        DataScript.instance.shareCamera.SetActive(true);
        GameObject polaroid = GameObject.FindGameObjectWithTag("ShareImage");
        if (polaroid != null)
        {
            LeanTween.cancel(polaroid);
            // The polaroid starts at (-32, 32), invisible and tilted, then grows to 0.23 scale
            // while moving to (-80, 5) over 0.4 s. The end of the scale tween chains into
            // ScalePolaroidDown, and the tween ids are stored statically so other code can stop
            // them.
            polaroid.GetComponent<RectTransform>().anchoredPosition = new Vector2(-32, 32);
            polaroid.transform.localScale = Vector3.zero;
            polaroid.transform.eulerAngles = Vector3.back * 5f;
            polaroidScaleID = LeanTween.scale(polaroid.GetComponent<RectTransform>(), Vector3.one * 0.23f, 0.4f).setOnComplete(ScalePolaroidDown).setEase(LeanTweenType.easeInOutSine).id;
            polaroidMoveID = LeanTween.move(polaroid.GetComponent<RectTransform>(), new Vector2(-80, 5), 0.4f).setEase(LeanTweenType.easeInOutSine).id;
            // setLoopPingPong(1) rocks the tilt to 5 degrees and back once.
            LeanTween.rotateZ(polaroid, 5f, 0.8f).setLoopPingPong(1).setEase(LeanTweenType.easeInOutSine);
        }
    }

    public void ScalePolaroidDown()
    {
        GameObject polaroid = GameObject.FindGameObjectWithTag("ShareImage");
        if (polaroid != null)
        {
            // After a 1 s hold, the polaroid shrinks and returns to its start over 0.5 s,
            // finishing at 1.5 s. The share button's 1.3 s delay plus its 0.2 s grow also ends at
            // 1.5 s, so PolaroidEnd hides the polaroid just as it vanishes.
            polaroidScaleID = LeanTween.scale(polaroid.GetComponent<RectTransform>(), Vector3.zero, 0.5f).setDelay(1f).setEase(LeanTweenType.easeInOutSine).id;
            polaroidMoveID = LeanTween.move(polaroid.GetComponent<RectTransform>(), new Vector2(-32, 32), 0.5f).setDelay(1f).setEase(LeanTweenType.easeInOutSine).id;
            LeanTween.cancel(shareButton);
            LeanTween.scale(shareButton, Vector3.one * 1.1f, 0.2f).setEase(LeanTweenType.easeInOutSine).setDelay(1.3f).setOnComplete(() => {
                LeanTween.scale(shareButton, Vector3.one * 0.85f, 0.35f).setDelay(0.1f).setEase(LeanTweenType.easeInOutSine);
                PolaroidEnd();
            });
        }
    }


    /// <summary>
    /// Any positive target counts as game end and anything else as in-game; both paths share the
    /// panel move and score-text animation at the end.
    /// </summary>
    public void TweenToPosY(int yTarget)
    {
        // Game end
        if (yTarget > 0)
        {
            gameOverPanelCanvas.enabled = true;
            gameOverPanel.GetComponent<GraphicRaycaster>().enabled = true;
            gameOverPanel.GetComponent<CanvasGroup>().interactable = true;

            GameObject restartButton = GameObject.Find("Button Restart");
            if (restartButton != null)
            {
                restartButton.GetComponent<ButtonRestart>().TweenButtonScale();
            }
            ShowOfferBanners();

            // Clears tweens left by an earlier reveal or dismissal so the moves below start
            // cleanly from the current positions.
            LeanTween.cancel(offerBanner1);
            LeanTween.cancel(offerBanner2);
            LeanTween.cancel(offerBannerTrial);
            LeanTween.cancel(offerBannerBasic);
            LeanTween.cancel(offerBannerDouble);
            LeanTween.cancel(gameOverText);
            LeanTween.cancel(gameOverPanel);

            LeanTween.moveY(bestBadge.GetComponent<RectTransform>(), -205f, 0.75f).setDelay(0.35f).setEase(LeanTweenType.easeOutCubic); 
            bestBadge.transform.eulerAngles = Vector3.zero;
            // Only when the badge image is enabled does its second child pop. It appears at 1.5 s,
            // grows to 1.5 scale over 0.2 s, shrinks to 0 over 0.4 s and then hides its image
            // again.
            if (bestBadge.GetComponent<Image>().enabled)
            {
                LeanTween.scale(bestBadge.transform.GetChild(1).gameObject, Vector3.one * 1.5f, 0.2f).setDelay(1.5f).setOnStart(() => { bestBadge.transform.GetChild(1).gameObject.GetComponent<Image>().enabled = true; }).setEase(LeanTweenType.easeInOutSine).setOnComplete(() => { LeanTween.scale(bestBadge.transform.GetChild(1).gameObject, Vector3.zero, 0.4f).setOnComplete(() => { bestBadge.transform.GetChild(1).gameObject.GetComponent<Image>().enabled = false; }); });
            }
            // Banner 1 stops at -175 when banner 2 is also shown at -225, and at -200 when it is
            // alone, like the single banners.
            if (offerBanner1.activeSelf)
                LeanTween.moveY(offerBanner1.GetComponent<RectTransform>(), offerBanner2.activeSelf ? -175 : -200, 0.75f).setDelay(0.25f).setEase(LeanTweenType.easeOutCubic).setOnStart(() => { Sound.instance.PlaySound(26); });
            if (offerBanner2.activeSelf)
                LeanTween.moveY(offerBanner2.GetComponent<RectTransform>(), -225f, 0.75f).setDelay(0.5f).setEase(LeanTweenType.easeOutCubic).setOnStart(() => { Sound.instance.PlaySound(27); });
            if (offerBannerTrial.activeSelf)
                LeanTween.moveY(offerBannerTrial.GetComponent<RectTransform>(), -200, 0.75f).setDelay(0.25f).setEase(LeanTweenType.easeOutCubic).setOnStart(() => { Sound.instance.PlaySound(26); });
            if (offerBannerBasic.activeSelf)
                LeanTween.moveY(offerBannerBasic.GetComponent<RectTransform>(), -200, 0.75f).setDelay(0.25f).setEase(LeanTweenType.easeOutCubic).setOnStart(() => { Sound.instance.PlaySound(26); });
            if (offerBannerDouble.activeSelf)
                LeanTween.moveY(offerBannerDouble.GetComponent<RectTransform>(), -200, 0.75f).setDelay(0.25f).setEase(LeanTweenType.easeOutCubic).setOnStart(() => { Sound.instance.PlaySound(26); });

            GameObject toast = GameObject.FindGameObjectWithTag("Toast");

            // A tip appears in about one round in three, and only when the badge is not shown and
            // no enabled Toast canvas is on screen.
            if (UnityEngine.Random.Range(0, 3) == 0 && !bestBadge.GetComponent<Image>().enabled)
            {
                if (!(toast && toast.GetComponent<Canvas>().enabled))
                    tip.GetComponent<Tip>().SetTip();
            }


            LeanTween.move(gameOverText.GetComponent<RectTransform>(), new Vector3(0, -94f, 0), 0.75f).setEase(LeanTweenType.easeOutCubic);
            // The overlay fades in after a 0.5 s delay, behind the game-over text that starts
            // moving at once.
            LeanTween.value(gameOverPanel, SetGameOverAlpha, myGameOverGroup.alpha, 1f, 0.75f).setDelay(0.5f).setEase(LeanTweenType.easeOutCubic);

            GameObject coinPanel = GameObject.FindGameObjectWithTag("PanelCoin");
            if (coinPanel != null)
            {
                coinPanel.GetComponent<PanelCoin>().SetStatus(true);
            }

            Camera.main.GetComponent<MainCamera>().Blur(true);

            StartCoroutine(StartShareProcess());

            // Stops the previous round's promotion so two coroutines never drive the same bubble.
            if (promoRoutine != null)
            {
                StopCoroutine(promoRoutine);
            }
            
            // Range(0, 5) yields 0 to 4, giving the bird promotion four chances in five. Case 4
            // relies on DataScript.currentCoinIndicator, which SetStatus(true) assigns.
            switch (UnityEngine.Random.Range(0, 5))
            {
                case 0:
                case 1:
                case 2:
                case 3: //80% chance
                    promoRoutine = BirdSkinPromote();
                    break;
                case 4: //20% chance
                    promoRoutine = DataScript.currentCoinIndicator.GetComponent<ButtonCoin>().Promote();
                    break;
            }

            StartCoroutine(promoRoutine);
        }
        // In the game
        else
        {
            // Returning to play hides the polaroid and makes the overlay non-interactive at once,
            // while its alpha fades out over 0.5 s.
            PolaroidEnd();
            gameOverPanel.GetComponent<GraphicRaycaster>().enabled = false;
            gameOverPanel.GetComponent<CanvasGroup>().interactable = false;

            LeanTween.cancel(bestBadge);
            LeanTween.cancel(offerBanner1);
            LeanTween.cancel(offerBanner2); 
            LeanTween.cancel(offerBannerTrial);
            LeanTween.cancel(offerBannerBasic);
            LeanTween.cancel(offerBannerDouble);
            LeanTween.cancel(gameOverText);
            LeanTween.cancel(gameOverPanel);
            LeanTween.moveY(bestBadge.GetComponent<RectTransform>(), 200f, 0.75f).setEase(LeanTweenType.easeOutCubic);
            offerBanner1.GetComponent<OfferBanner>().DismissBanner();
            offerBanner2.GetComponent<OfferBanner>().DismissBanner();
            offerBannerTrial.GetComponent<OfferBanner>().DismissBanner();
            offerBannerBasic.GetComponent<OfferBanner>().DismissBanner();
            offerBannerDouble.GetComponent<OfferBanner>().DismissBanner();
            LeanTween.move(gameOverText.GetComponent<RectTransform>(), new Vector3(0, -294f, 0), 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameOverPanel, SetGameOverAlpha, myGameOverGroup.alpha, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
            shareButton.GetComponent<ButtonAnimate>().Reset();
            tip.GetComponent<Tip>().DismissTip();
            GameObject coinPanel = GameObject.FindGameObjectWithTag("PanelCoin");
            if (coinPanel != null)
            {
                // The coin panel is hidden only while this panel is shown. SetStatus(false) clears
                // UIStatus before calling here and then shows the coin panel itself.
                if(UIStatus)
                    coinPanel.GetComponent<PanelCoin>().SetStatus(false);
            }
            GameObject toast = GameObject.FindGameObjectWithTag("ToastRankUp");
            if (toast != null)
            {
                toast.GetComponent<ToastRankUp>().ClearToast();
            }
        }
        // The panel moves to (0, yTarget) and OnPosTweenFinish decides afterwards whether the
        // overlay canvas goes off.
        LeanTween.move(myRectTransform, Vector3.up * yTarget, 0.75f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnPosTweenFinish);
        LeanTween.cancel(scoreText);
        scoreText.transform.localScale = 1.1f * Vector3.one;
        // The score text restarts each time at 1.1 scale and alpha 120 of 255, then fades to full
        // alpha over 0.75 s.
        scoreText.GetComponent<TextMeshProUGUI>().color = new Color32(255, 249, 235, 120);
        // The score label moves to -10 - yTarget: -210 at game over and -10 in play.
        LeanTween.moveY(scoreText.GetComponent<RectTransform>(), -10 - yTarget, 0.75f).setEase(LeanTweenType.easeOutCubic);
        // One ping-pong grows the text to 1.35 over 0.65 s and back over another 0.65 s.
        LeanTween.scale(scoreText, 1.35f * Vector3.one, 0.65f).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong(1);
        LeanTween.value(scoreText, scoreText.GetComponent<TextMeshProUGUI>().color, DataScript.SetAlpha(scoreText.GetComponent<TextMeshProUGUI>().color, 1f), 0.75f).setOnUpdate((Color val) => { scoreText.GetComponent<TextMeshProUGUI>().color = val; }).setEase(LeanTweenType.easeOutCubic);
    }

    private void ShowOfferBanners()
    {
        bool hasLockedBirdOnTrial = false;
        bool canAdd = false;
        foreach (var bird in DataScript.instance.birds)
        {
            // Only the first bird with onTrial above zero is examined, because of the break.
            // canAdd records whether the coins held cover that bird's price.
            if (bird.onTrial > 0)
            {
                if (bird.price <= DataScript.coins)
                {
                    canAdd = true;
                }
                hasLockedBirdOnTrial = true;
                Debug.Log("Found a bird on trial...");
                break;
            }
        }

        // Index -1 means no bonus is available, and no banner is shown.
        sbyte bonusIndex = RandomizeForBonuses();

        if (bonusIndex == -1)
        {
            UnityEngine.Random.seed = (int)(DateTime.Now.Ticks);
            return;
        }

        // An objective unlocked this round overrides the random choice with bonus 0.
        if (DataScript.objectiveUnlockedThisRound)
        {
            bonusIndex = 0;
        }

        // && binds tighter than ||, so the basic banner wins on index 8, on an affordable trial
        // bird, or on any justUnlocked value above -1, before 10 and 7 are checked.
        if (bonusIndex == 8 || (hasLockedBirdOnTrial && canAdd || DataScript.justUnlocked > -1))
        {
            offerBannerBasic.SetActive(true);
            offerBannerBasic.GetComponent<OfferBanner>().SetBanner();
        }
        else if (bonusIndex == 10)
        {
            offerBannerDouble.SetActive(true);
            offerBannerDouble.GetComponent<OfferBanner>().SetBanner();
        }
        else if (bonusIndex == 7)
        {
            // The round is recorded so shownTrialInRound reflects the last round a trial banner
            // appeared.
            shownTrialInRound = DataScript.roundCount;
            offerBannerTrial.SetActive(true);
            offerBannerTrial.GetComponent<OfferBanner>().SetBanner();
        }
        else
        {
            sbyte secondBonusIndex = -1;

            // An objective whose order is between 1 and 29 fixes the second banner to bonus 9.
            if (DataScript.instance.currentObjective.order > 0 && DataScript.instance.currentObjective.order < 30)
            {
                secondBonusIndex = 9;
            }
            else
            {
                for (sbyte i = 0; i < bonusAvailability.Length; i++)
                {
                    // The search walks forward from bonusIndex modulo 7 and skips bonusIndex
                    // itself. For example, with bonusIndex 3, index 4 off and index 5 available,
                    // the result is 5.
                    if (bonusAvailability[((bonusIndex + i) % 7)] && (bonusIndex + i) % 7 != bonusIndex)
                    {
                        secondBonusIndex = (sbyte)((bonusIndex + i) % 7);
                        break;
                    }
                }
            }

            offerBanner1.SetActive(true);
            offerBanner1.GetComponent<OfferBanner>().type = bonusIndex;
            offerBanner1.GetComponent<OfferBanner>().SetBanner();
            // With no second candidate, only banner 1 is shown.
            if (secondBonusIndex >= 0)
            {
                offerBanner2.SetActive(true);
                offerBanner2.GetComponent<OfferBanner>().type = secondBonusIndex;
                offerBanner2.GetComponent<OfferBanner>().SetBanner();
            }
        }

        // RandomizeForBonuses seeded Random deterministically, so it is reseeded from the clock to
        // keep later random draws varied; the early return above does the same.
        UnityEngine.Random.seed = (int)(DateTime.Now.Ticks);
    }
    /// <summary>
    /// A method for choosing what bonuses there would be for the player
    /// </summary>
    /// <returns>Index of first promoted bonus</returns>
    private sbyte RandomizeForBonuses()
    {
        // Seeding from roundCount plus the current day makes the same sum produce the same draws
        // and so the same bonus.
        UnityEngine.Random.seed = DataScript.roundCount + DataScript.GetCurrentDay();

        //reset bonusAvailability
        for (sbyte i = 0; i < bonusAvailability.Length; i++)
        {
            // Every flag is switched back on before the checks below turn individual bonuses off.
            bonusAvailability[i] = true;
        }
        //base promotions for turn off
        bonusAvailability[8] = false;
        // Bonuses 8 and 9 stay off unless the locked-bird loop below finds an affordable bird with
        // a nonzero price.
        bonusAvailability[9] = false;

        if(DataScript.blackjackInstalled && DataScript.baccaratInstalled)
        {
            bonusAvailability[5] = false;
        }

        //Rewarded ad promotions off
        if (!HZIncentivizedAd.IsAvailable())
        {
            bonusAvailability[0] = false;
            bonusAvailability[10] = false;
            bonusAvailability[11] = false;
            bonusAvailability[12] = false;
            bonusAvailability[13] = false;
        }

        //Fyber off
        if (FyberScript.instance.offerWall == null)
        {
            bonusAvailability[6] = false;
        }

        //Like off
        if (DataScript.likedOnFacebook)
        {
            bonusAvailability[3] = false;
        }
        //Follow off
        if (DataScript.followedOnTwitter)
        {
            bonusAvailability[2] = false;
        }
        //Mail off
        bonusAvailability[4] = false;
        //Share off
        bonusAvailability[1] = !DataScript.sharedThisRound;

        //Counting how many birds are locked
        sbyte unlockableCount = 0;
        // Counts birds whose id is not in unlockedBirds; the count gates bonus 7 below.
        for (int i = 0; i < DataScript.instance.birds.Length; i++)
        {
            if (!DataScript.unlockedBirds.Contains(DataScript.instance.birds[i].id))
            {
                if (DataScript.instance.birds[i].price <= DataScript.coins && DataScript.instance.birds[i].price != 0)
                {
                    bonusAvailability[8] = true;
                    bonusAvailability[9] = true;
                }
                unlockableCount++;
            }
        }

        //If less than 3 birds are locked, trial birds are off
        if (unlockableCount < 3 || !HZIncentivizedAd.IsAvailable())
        {
            bonusAvailability[7] = false;
        }
        //If player is under a coin boost, all coin bonus options become unavailable
        if (DataScript.doubleCoinTimer > 0)
        {
            bonusAvailability[10] = false;
            bonusAvailability[11] = false;
            bonusAvailability[12] = false;
            bonusAvailability[13] = false;
        }

        //getting available bonuses into list
        List<sbyte> bonusIndicesAvailable = new List<sbyte>();
        for (sbyte i = 0; i < bonusAvailability.Length; i++)
        {
            if (bonusAvailability[i])
            {
                bonusIndicesAvailable.Add(i);
            }
        }
        if(bonusIndicesAvailable.Count == 0)
        {
            return -1;
        }
        // Draws 0 to 13 until an available index comes up, which always ends because the list is
        // non-empty. After the draw, 9 is remapped to 8 and 11 to 13 to 10. For example, with 1, 2
        // and 10 to 13 available, 10 is returned four times in six.
        sbyte randomIndex = (sbyte)(UnityEngine.Random.Range(0, 14));
        while (!bonusIndicesAvailable.Contains(randomIndex))
        {
            randomIndex = (sbyte)(UnityEngine.Random.Range(0, 14));
        }
        if (randomIndex == 9)
            randomIndex = 8;
        //All coin bonus options map to the double coin bonus
        if (randomIndex == 11 || randomIndex == 12 || randomIndex == 13)
            randomIndex = 10;

        //if rewarded ads are available, start checks for promotions.
        if (HZIncentivizedAd.IsAvailable())
        {
            //Offering a bird that is almost affordable
            for (int i = 0; i < DataScript.instance.birds.Length; i++)
            {
                // With rewarded ads available, a locked bird not yet offered whose price lies
                // strictly between the coins and the coins plus 50 forces bonus 8. For example,
                // 100 coins and a price of 130 qualifies.
                if (!DataScript.unlockedBirds.Contains(DataScript.instance.birds[i].id))
                {
                    if (DataScript.instance.birds[i].price > DataScript.coins && DataScript.instance.birds[i].price < DataScript.coins + 50 && !DataScript.instance.birds[i].offeredUnlock)
                    {
                        Debug.Log("Have to offer bird!");
                        return 8;
                    }
                }
            }

            // Without an active coin boost, rounds 1, 4, 7 and so on of the day force bonus 10.
            if (DataScript.doubleCoinTimer <= 0 && (DataScript.roundsToday ) % 3 == 1)
            {
                return 10; // give double coins ad option
            }


        }



        return randomIndex;

    }
    /// <summary>
    /// Forces a garbage collection to release memory
    /// </summary>
    public void CollectGarbage()
    {
        // A full blocking collection, so it can stall the frame it runs in.
        System.GC.Collect();
    }
    public void KillBubbles()
    {
        if(promoRoutine != null)
        {
            StopCoroutine(promoRoutine);
        }
        // FindGameObjectsWithTag returns only active objects, so bubbles already hidden are left
        // alone; the rest shrink over 0.15 s and are deactivated.
        GameObject[] bubbles = GameObject.FindGameObjectsWithTag("PromotionBubble");
        foreach (GameObject bub in bubbles)
        {
            LeanTween.cancel(bub);
            LeanTween.scale(bub, Vector3.zero, 0.15f).setOnComplete(() => { bub.SetActive(false); });
        }

    }
    /// <summary>
    /// a coroutine for getting stats and earning coins when game has ended
    /// </summary>
    IEnumerator GetStats()
    {
        // The Leaf object is looked up before the wait and must exist then. The 0.75 s scaled-time
        // wait matches the panel's raise before its collected coins are credited.
        GameObject leaf = GameObject.FindGameObjectWithTag("Leaf");
        yield return new WaitForSeconds(0.75f);
        DataScript.instance.EarnCoin(leaf.GetComponent<Leaf>().collectedCoins,false);
    }
}
