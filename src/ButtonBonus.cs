/*
 * Runs one bonus or shop button whose behaviour is chosen by bonusIndex. OnClick switches on that
 * index to show an ad, open an external page, grant coins, open an offer wall, start a bird trial,
 * or buy or select a bird, and then saves through DataScript. Coin grants go through the Reward
 * coroutine, which waits, credits the coins and dismisses the parent OfferBanner. SetState and
 * SetButton set the resting look, while the pointer enter and exit handlers run LeanTween scale
 * and colour tweens whose ids are kept in fields, so each hover can cancel the tweens still
 * running from the last one. For index 8 the label's string also acts as state: "SELECTED",
 * "UNLOCK", "SELECT" or any other text (a price) each lead to a different branch in OnClick and in
 * the hover handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class ButtonBonus : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    /// <summary>
    /// Picks the branch in OnClick and in both hover handlers. A value above 10 matches no OnClick
    /// case, so a click only saves, and on hover it takes the last else branch. A negative value
    /// matches no click case either, and on hover it takes the first branch, because it is below 7.
    /// </summary>
    public int bonusIndex;
    public GameObject background;
    public GameObject arrow;
    public GameObject text;
    public GameObject image;
    public GameObject coinImage;
    /// <summary>
    /// Its BirdTrial.currentID names the bird that cases 7 and 8 act on, and SetButton compares it
    /// with targetID.
    /// </summary>
    public GameObject trialBird;

    public GameObject shareButton;

    /// <summary>
    /// Its Leaf component is told which bird was picked and speaks the reaction lines after a
    /// selection.
    /// </summary>
    public GameObject bird;

    /// <summary>
    /// Optional. When it is assigned, case 8 invokes its onClick after a selection that meets the
    /// price or label test.
    /// </summary>
    public GameObject buttonRestart;

    /// <summary>
    /// Cleared whenever this button starts an ad in cases 0 and 10 or starts a coin reward.
    /// </summary>
    private bool available = false;

    /// <summary>
    /// The ids let each hover cancel the running tween on the same property before starting a new
    /// one; without the cancel, an enter tween and an exit tween would drive the same value at
    /// once. rotationTweenID belongs to the looping wiggle started in SetState.
    /// </summary>
    private int scaleTweenID, backgroundColorTweenID, arrowColorTweenID, imageColorTweenID, coinImageColorTweenID, textColorTweenID, rotationTweenID;

    [System.Serializable]
    public class Bonus
    {
        public Sprite bonusSprite;
        public int coinAmount;
    }

    /// <summary>
    /// In most cases the internet check comes first, and its break leaves only the switch, so the
    /// Save at the end still runs. Cases 7, 8 and 9 do not check reachability. Several branches of
    /// case 8 return early and skip that final Save.
    /// </summary>
    public void OnClick()
    {
        switch (bonusIndex)
        {
            case 0:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.");
                    break;
                }

                // No coins are granted here. The button is marked spent and the banner is
                // dismissed as soon as the ad is requested.
                DataScript.instance.ShowAd("Standard");

                available = false;
                transform.parent.gameObject.GetComponent<OfferBanner>().DismissBanner();
                break;
            case 1:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.");
                    break;
                }
                // The 25 coins arrive through Reward after its default delay of one second.
                NoodlePermissionGranter.GrantPermission();
                StartCoroutine(Reward(25));
                break;
            case 2:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.");
                    break;
                }

                Application.OpenURL("https://twitter.com/intent/follow?original_referer=https%3A%2F%2Fabout.twitter.com%2Ftr%2Fresources%2Fbuttons&screen_name=ExampleStudio&tw_p=followbutton");
                // The flag is set as soon as the page is opened. The 50 coins then follow after
                // Reward's default one-second delay.
                DataScript.followedOnTwitter = true;
                StartCoroutine(Reward(50));
                break;
            case 3:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.");
                    break;
                }

                Application.OpenURL("https://www.facebook.com/pages/Example-Studio/0000000000000000");
                DataScript.likedOnFacebook = true;
                StartCoroutine(Reward(50));
                break;
            case 4:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.");
                    break;
                }

                Application.OpenURL("market://details?id=com.examplestudio.soar");
                DataScript.reviewed = true;
                StartCoroutine(Reward(50));
                break;
            case 5:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.");
                    break;
                }

                // This case opens a page but sets no flag and gives no reward.
                Application.OpenURL("market://search?q=pub:Example%20Studio");
                break;
            case 6:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.");
                    break;
                }

                // When offerWall is still null, a toast is shown instead of calling ShowOfferWall.
                if (FyberScript.instance.offerWall == null)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Offers are not ready yet.");
                    break;
                }

                FyberScript.instance.ShowOfferWall();
                break;
            case 7:
                DataScript.instance.ShowAd("Trial");

                trialBird.GetComponent<BirdTrial>().SetBirdForTrial();
                // The banner is reached through the grandparent here, one level higher than in the
                // other cases, because of where this button sits in the hierarchy.
                transform.parent.parent.GetComponent<OfferBanner>().DismissBanner();
                break;
            case 8:
                // A selected bird needs no further action. The return also skips the Save at the
                // end of OnClick.
                if (text.GetComponent<TMPro.TextMeshProUGUI>().text == "SELECTED") { return; } // skip

                // find the real index
                int unlockBirdIndex = 0;
                // This is a linear search by id. If no bird matches, unlockBirdIndex stays 0 and
                // the first bird is used. For example, with ids [3, 7, 9] and currentID 9, the
                // index becomes 2.
                for (int i = 0; i < DataScript.instance.birds.Length; i++)
                {
                    if (DataScript.instance.birds[i].id == trialBird.GetComponent<BirdTrial>().currentID)
                    {
                        unlockBirdIndex = i;
                        break;
                    }
                }

                if (text.GetComponent<TMPro.TextMeshProUGUI>().text == "UNLOCK")
                {
                    DataScript.instance.ShowAd("Unlock");

                    // Coins are first raised by the bird's price, and EarnCoin is then passed the
                    // same price negated, so the two amounts match while the unlock goes through
                    // the same calls as a coin purchase.
                    DataScript.coins += DataScript.instance.birds[unlockBirdIndex].price;
                    GameObject.FindGameObjectWithTag("SkinScrollPanel").GetComponent<SkinScrollPanel>().UnlockSkin(unlockBirdIndex, false);

                    DataScript.instance.EarnCoin(-DataScript.instance.birds[unlockBirdIndex].price);

                    // The list is created on first use, so the Add below cannot hit a null list.
                    if (DataScript.unlockedBirds == null)
                    {
                        DataScript.unlockedBirds = new System.Collections.Generic.List<sbyte>();
                    }

                    // The bird is recorded both by id in unlockedBirds and by its unlocked flag on
                    // the bird entry.
                    DataScript.unlockedBirds.Add(DataScript.instance.birds[unlockBirdIndex].id);
                    DataScript.instance.birds[unlockBirdIndex].unlocked = true;

                    bird.GetComponent<Leaf>().SetBird(unlockBirdIndex);
                    // The analytics event is sent only when the selection actually changes, and
                    // only when Analytics.gua exists.
                    if (DataScript.selectedBirdIndex != unlockBirdIndex)
                    {
                        if (Analytics.gua != null)
                        {
                            // TotalTime is read as seconds and printed as HH:MM:SS; for example
                            // 3725 becomes "01:02:05". Whole days are counted in the hours.
                            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(PlayerPrefs.GetInt("TotalTime"));
                            string totalTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                                        (int)timeSpan.TotalHours,
                                                        timeSpan.Minutes,
                                                        timeSpan.Seconds);

                            // The event category carries the app version. The label joins the
                            // formatted play time, the bird's name and the round count.
                            Analytics.gua.sendEventHit("Select Bird Ver: " + Analytics.gua.appVersion, "Time: " + totalTime + " | Bird: " + DataScript.instance.birds[unlockBirdIndex].name + " | Rounds: " + DataScript.roundCount, null, 1);
                        }
                    }
                    // Both the array index and the bird id are stored, so later code can look the
                    // selection up either way.
                    DataScript.selectedBirdIndex = unlockBirdIndex;
                    DataScript.selectedBirdID = DataScript.instance.birds[unlockBirdIndex].id;

                    // Once the label reads "SELECTED", later clicks return at the top of case 8
                    // and the hover handlers skip their tweens.
                    coinImage.SetActive(false);

                    text.GetComponent<TMPro.TextMeshProUGUI>().text = "SELECTED";

                    background.GetComponent<Image>().color = ColorScript.vanilla;
                    text.GetComponent<TMPro.TextMeshProUGUI>().color = ColorScript.instance.GetCurrentColor();

                    Sound.instance.PlayBuySound();
                    // This return leaves OnClick before the Save at its end is reached.
                    return;
                }

                // "SELECT" means the bird is already owned, so this branch only selects it and
                // spends nothing.
                if (text.GetComponent<TMPro.TextMeshProUGUI>().text == "SELECT")
                {
                    bird.GetComponent<Leaf>().SetBird(unlockBirdIndex);

                    if (DataScript.selectedBirdIndex != unlockBirdIndex)
                    {
                        if (Analytics.gua != null)
                        {
                            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(PlayerPrefs.GetInt("TotalTime"));
                            string totalTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                                        (int)timeSpan.TotalHours,
                                                        timeSpan.Minutes,
                                                        timeSpan.Seconds);

                            Analytics.gua.sendEventHit("Select Bird Ver: " + Analytics.gua.appVersion, "Time: " + totalTime + " | Bird: " + DataScript.instance.birds[unlockBirdIndex].name + " | Rounds: " + DataScript.roundCount, null, 1);
                        }
                    }
                    DataScript.selectedBirdIndex = unlockBirdIndex;
                    DataScript.selectedBirdID = DataScript.instance.birds[unlockBirdIndex].id;

                    Sound.instance.PlayBuySound();

                    // A Unity object tests false when it is unassigned or destroyed. Inside this
                    // branch the label test is true, so restart fires whenever buttonRestart is
                    // set.
                    if (buttonRestart && (DataScript.instance.birds[unlockBirdIndex].price > 0 || text.GetComponent<TMPro.TextMeshProUGUI>().text == "SELECT"))
                    {
                        buttonRestart.GetComponent<Button>().onClick.Invoke();
                    }

                    // The integer overload of Random.Range excludes its upper bound, so this
                    // yields 0, 1 or 2, one per line below.
                    switch (Random.Range(0, 3))
                    {
                        case 0:
                            bird.GetComponent<Leaf>().TweetFromMouth(1, "<b>Nice</b>\nchoice!", "");
                            break;
                        case 1:
                            bird.GetComponent<Leaf>().TweetFromMouth(1, "<b>Thanks</b>\nbuddy!", "");
                            break;
                        case 2:
                            bird.GetComponent<Leaf>().TweetFromMouth(1, "We'll be\n<b>best friends!</b>", "");
                            break;
                    }

                    // This branch saves for itself and then returns, so it does not also reach the
                    // Save at the end.
                    DataScript.instance.Save();
                    return;
                }

                // The label here shows a price. The bird is bought when coins cover it; for
                // example, a price of 200 with 250 coins is enough, and 150 coins sends the player
                // to the earn-bonus panel. A price of -1 passes this test whenever coins are zero
                // or more.
                if (DataScript.coins >= DataScript.instance.birds[unlockBirdIndex].price)
                {
                    if (text.GetComponent<TMPro.TextMeshProUGUI>().text != "SELECT")
                    {
                        if (DataScript.instance.birds[unlockBirdIndex].price == -1)
                        {
                            // A bird priced -1 is handed to UnlockSkin with an extra false
                            // argument, and OnClick then returns without spending coins or saving.
                            GameObject.FindGameObjectWithTag("SkinScrollPanel").GetComponent<SkinScrollPanel>().UnlockSkin(unlockBirdIndex, false, false);
                            return;
                        }
                        // The price is spent through EarnCoin with a negative amount, which the
                        // UNLOCK path above also uses.
                        DataScript.instance.EarnCoin(-DataScript.instance.birds[unlockBirdIndex].price);

                        if (DataScript.unlockedBirds == null)
                        {
                            DataScript.unlockedBirds = new System.Collections.Generic.List<sbyte>();
                        }

                        DataScript.unlockedBirds.Add(DataScript.instance.birds[unlockBirdIndex].id);
                        DataScript.instance.birds[unlockBirdIndex].unlocked = true;
                    }

                    bird.GetComponent<Leaf>().SetBird(unlockBirdIndex);

                    if (DataScript.selectedBirdIndex != unlockBirdIndex)
                    {
                        if (Analytics.gua != null)
                        {
                            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(PlayerPrefs.GetInt("TotalTime"));
                            string totalTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                                        (int)timeSpan.TotalHours,
                                                        timeSpan.Minutes,
                                                        timeSpan.Seconds);

                            Analytics.gua.sendEventHit("Select Bird Ver: " + Analytics.gua.appVersion, "Time: " + totalTime + " | Bird: " + DataScript.instance.birds[unlockBirdIndex].name + " | Rounds: " + DataScript.roundCount, null, 1);
                        }
                    }
                    DataScript.selectedBirdIndex = unlockBirdIndex;
                    DataScript.selectedBirdID = DataScript.instance.birds[unlockBirdIndex].id;

                    Sound.instance.PlayBuySound();

                    // The restart is triggered for any bird with a price above zero, and also when
                    // the label test holds.
                    if (buttonRestart && (DataScript.instance.birds[unlockBirdIndex].price > 0 || text.GetComponent<TMPro.TextMeshProUGUI>().text == "SELECT"))
                    {
                        buttonRestart.GetComponent<Button>().onClick.Invoke();
                    }

                    // With an upper bound of 2, only the first two lines can be picked on this
                    // path.
                    switch (Random.Range(0, 2))
                    {
                        case 0:
                            bird.GetComponent<Leaf>().TweetFromMouth(1, "<b>Nice</b>\nchoice!", "");
                            break;
                        case 1:
                            bird.GetComponent<Leaf>().TweetFromMouth(1, "<b>Thanks</b>\nbuddy!", "");
                            break;
                    }

                    DataScript.instance.Save();
                }
                else
                {
                    // When coins fall short, the shop panel is hidden and the earn-bonus panel is
                    // shown. The break then leads to the Save at the end.
                    Camera.main.GetComponent<MainCamera>().scriptPanelShop.SetStatus(false);
                    Camera.main.GetComponent<MainCamera>().scriptPanelEarnBonus.SetStatus(true);
                }
                break;
            case 9:
                if (DataScript.instance.currentObjective.completed && !DataScript.instance.currentObjective.prizeCollected)
                {
                    // prizeCollected is set before the coroutine starts, so a second click during
                    // the wait fails the test and cannot pay the prize twice.
                    DataScript.instance.currentObjective.prizeCollected = true;
                    StartCoroutine(Reward(DataScript.instance.currentObjective.prize, 0)); // fast
                }
                break;
            case 10:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("Please check your internet connection.");
                    break;
                }

                DataScript.instance.ShowAd("Double");

                available = false;
                transform.parent.gameObject.GetComponent<OfferBanner>().DismissBanner();
                break;
        }

        // This save runs for every case that ends with break, including the failed reachability
        // checks.
        DataScript.instance.Save();
    }

    /// <summary>
    /// The button is marked spent before the wait. Coroutines started with StartCoroutine stop when
    /// this GameObject is deactivated, so if that happens during the delay, neither the coins nor
    /// the dismiss take place.
    /// </summary>
    IEnumerator Reward(int amount, float delay = 1)
    {
        available = false;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));
        DataScript.instance.EarnCoin(amount);
        transform.parent.gameObject.GetComponent<OfferBanner>().DismissBanner();
    }

    public void SetState(bool enable)
    {
        // cancel just in case
        LeanTween.cancel(rotationTweenID);

        // The rotation is reset so that a button leaving the wiggle state does not stay tilted.
        transform.eulerAngles = Vector3.zero;

        // GetComponentsInChildren includes this object's own components and by default only active
        // children. Their alpha becomes 1 when enabled and 0.35 when disabled, and their RGB is
        // kept.
        Image[] images = GetComponentsInChildren<Image>();
        TMPro.TextMeshProUGUI[] texts = GetComponentsInChildren<TMPro.TextMeshProUGUI>();

        foreach (Image childImage in images)
        {
            childImage.GetComponent<Image>().color = enable ? new Color(childImage.GetComponent<Image>().color.r,
                                           childImage.GetComponent<Image>().color.g,
                                           childImage.GetComponent<Image>().color.b, 1) : new Color(childImage.GetComponent<Image>().color.r,
                                           childImage.GetComponent<Image>().color.g,
                                           childImage.GetComponent<Image>().color.b, 0.35f);
        }

        foreach (TMPro.TextMeshProUGUI childText in texts)
        {
            childText.color = enable ? new Color(childText.color.r,
                                          childText.color.g,
                                          childText.color.b, 1) : new Color(childText.color.r,
                                          childText.color.g,
                                          childText.color.b, 0.35f);
        }

        // The background is always made fully transparent here, whatever enable is. It only shows
        // during a hover, after OnPointerEnter fades it in.
        background.GetComponent<Image>().color = new Color(background.GetComponent<Image>().color.r,
                                           background.GetComponent<Image>().color.g,
                                           background.GetComponent<Image>().color.b, 0);

        // A completed objective wiggles. The button starts at +5 degrees and tweens to -5 over 0.6
        // seconds, and the ping-pong loop count of -1 repeats it without end.
        if(enable && bonusIndex == 9) // completed objective
        {
            transform.eulerAngles = Vector3.forward * 5;
            rotationTweenID = LeanTween.rotateZ(gameObject, -5, 0.6f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1).id;
        }
    }

    /// <summary>
    /// A targetID of -1 skips the label check. Otherwise only an index-8 button whose trial bird
    /// has that id switches to "SELECT" and hides its coin icon. The colours below are reset for
    /// every index.
    /// </summary>
    public void SetButton(int targetID = -1)
    {
        // completed
        if (targetID != -1 && bonusIndex == 8 && trialBird.GetComponent<BirdTrial>().currentID == targetID)
        {
            coinImage.SetActive(false);
            text.GetComponent<TMPro.TextMeshProUGUI>().text = "SELECT";
        }

        coinImage.GetComponent<Image>().color = ColorScript.yellow;
        // Color.black has RGB 0 and alpha 1, so subtracting 0.9 of it lowers only the alpha. A
        // vanilla alpha of 1 becomes 0.1.
        background.GetComponent<Image>().color = ColorScript.vanilla - Color.black * 0.9f;
        text.GetComponent<TMPro.TextMeshProUGUI>().color = ColorScript.vanilla;
    }

    /// <summary>
    /// Hover is ignored while the Button is not interactable. Otherwise the background is turned
    /// on, the tweens the layout uses are cancelled and restarted toward the theme colour, and the
    /// button is scaled up. The exit handler reverses each target.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!GetComponent<Button>().interactable) { return; }

        background.GetComponent<Image>().enabled = true;

        LeanTween.cancel(scaleTweenID);
        LeanTween.cancel(backgroundColorTweenID);

        // Indices 0 to 6 and 9 use the icon, arrow and coin layout, and grow from 0.38 to 0.42.
        if (bonusIndex < 7 || bonusIndex == 9)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            LeanTween.cancel(arrowColorTweenID);

            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;
            arrowColorTweenID = LeanTween.color(arrow.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;

            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.42f, 0.15f).id;
        }
        else if (bonusIndex == 7) // unlock free skin
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(textColorTweenID);

            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;

            // The free-skin button is drawn at a larger scale and grows from 0.7 to 0.77.
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.77f, 0.15f).id;

            // The TMP text colour is tweened with LeanTween.value, whose update callback writes
            // each step back to the label.
            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setOnUpdate((Color val) =>
            {
                text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).id;
        }
        else if (bonusIndex == 8) // unlock using free skin
        {
            // The background was already enabled above, but this return comes before any tween
            // starts, so the selected look set in OnClick stays as it is.
            if (text.GetComponent<TMPro.TextMeshProUGUI>().text == "SELECTED") { return; } // skip

            LeanTween.cancel(textColorTweenID); ;
            LeanTween.cancel(coinImageColorTweenID);

            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setOnUpdate((Color val) =>
            {
                text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;

            // Index 8 grows from 1 to 1.1.
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 1.1f, 0.15f).id;
        }
        else if (bonusIndex == 10)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            LeanTween.cancel(arrowColorTweenID);
            LeanTween.cancel(textColorTweenID);

            // Index 10 uses 0.2-second colour tweens, except for the text, which takes 0.15
            // seconds.
            arrowColorTweenID = LeanTween.color(arrow.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.2f).id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.2f).id;

            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setOnUpdate((Color val) =>
            {
                text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).id;

            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.42f, 0.2f).id;

            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.2f).id;
        }
        else
        {
            LeanTween.cancel(textColorTweenID); ;
            LeanTween.cancel(coinImageColorTweenID);

            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setOnUpdate((Color val) =>
            {
                text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;

            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.42f, 0.15f).id;
        }
        // Every branch that does not return early ends by fading the background alpha up to 1.
        backgroundColorTweenID = LeanTween.alpha(background.GetComponent<RectTransform>(), 1f, 0.15f).id;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // This mirrors OnPointerEnter. Each branch cancels the same tweens and returns to the
        // resting colours and scales, mostly over 0.2 seconds.
        if (!GetComponent<Button>().interactable) { return; }

        LeanTween.cancel(scaleTweenID);
        LeanTween.cancel(backgroundColorTweenID);

        if (bonusIndex < 7 || bonusIndex == 9)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            LeanTween.cancel(arrowColorTweenID);

            arrowColorTweenID = LeanTween.color(arrow.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f).id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.yellow, 0.2f).id;

            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.38f, 0.2f).id;

            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f).id;
        }
        else if (bonusIndex == 7)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(textColorTweenID);

            // The free-skin image fades back to yellow rather than vanilla, and the button scales
            // back to 0.7.
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.7f, 0.2f).id;

            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f).setOnUpdate((Color val) =>
            {
                text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).id;

            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.yellow, 0.2f).id;
        }
        else if (bonusIndex == 8)
        {
            if (text.GetComponent<TMPro.TextMeshProUGUI>().text == "SELECTED") { return; } // skip

            LeanTween.cancel(textColorTweenID); ;
            LeanTween.cancel(coinImageColorTweenID);

            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f).setOnUpdate((Color val) =>
            {
                text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.yellow, 0.2f).id;

            // Index 8 rests at scale 1.
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one, 0.2f).id;
        }
        else if (bonusIndex == 10)
        {
            LeanTween.cancel(imageColorTweenID);
            LeanTween.cancel(coinImageColorTweenID);
            LeanTween.cancel(arrowColorTweenID);
            LeanTween.cancel(textColorTweenID);

            arrowColorTweenID = LeanTween.color(arrow.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f).id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.yellow, 0.2f).id;

            // Index 10 returns its text to yellow, whereas the other branches use vanilla.
            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.yellow, 0.15f).setOnUpdate((Color val) =>
            {
                text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).id;
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.38f, 0.2f).id;

            imageColorTweenID = LeanTween.color(image.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f).id;
        }
        else
        {
            LeanTween.cancel(textColorTweenID); ;
            LeanTween.cancel(coinImageColorTweenID);

            textColorTweenID = LeanTween.value(text, text.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f).setOnUpdate((Color val) =>
            {
                text.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).id;
            coinImageColorTweenID = LeanTween.color(coinImage.GetComponent<RectTransform>(), ColorScript.yellow, 0.2f).id;

            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.38f, 0.2f).id;
        }
        // The background is disabled only after the fade to 0 completes. A new enter cancels this
        // tween first, so its completion callback cannot hide the background during the next
        // hover.
        backgroundColorTweenID = LeanTween.alpha(background.GetComponent<RectTransform>(), 0, 0.2f).setOnComplete(() =>
        {
            background.GetComponent<Image>().enabled = false;
        }).id;
    }
}
