/*
 * Drives the main menu panel. It slides and fades the panel in or out, dresses the title bird in
 * the selected skin, opens a single-player mode picker, and switches to a multiplayer look with a
 * random opponent bird. SetStatus(true) is the entry point. It may hand off to an announcement or
 * daily bonus panel; otherwise it starts a move tween whose completion callback, OnCompleteTween,
 * starts one random promotion coroutine. Static DataScript state (round count, scores, coins,
 * version, current panel) drives these choices. All animation runs through LeanTween, and
 * cancelling a GameObject stops every tween started on that object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake and SetStatus fetch a RectTransform, Canvas, CanvasGroup and GraphicRaycaster from this
/// GameObject, so all four must be on it. Camera.main must carry a MainCamera component.
/// </summary>
public class PanelMainMenu : MonoBehaviour {
  /// <summary>
  /// Cached once in Awake; the other methods use them without null checks.
  /// </summary>
  CanvasGroup myGroup;
  Canvas myCanvas;
  Transform myTransform;
  RectTransform myRectTransform;
  public GameObject logoText;
  public GameObject logo;
  /// <summary>
  /// Holds the last value passed to SetStatus; nothing else in this class writes it.
  /// </summary>
  public bool UIStatus;
  /// <summary>
  /// Mirrors the last SetForMultiplayer call; it is cleared on every SetStatus(true) that reaches
  /// the normal menu branch.
  /// </summary>
  public bool isSetForMultiplayer;

  public GameObject coinIndicator;
  public GameObject menu;
  public GameObject info;
  public GameObject backButton;
  public GameObject birdBubble;
  public GameObject gpgsBubble;
  public GameObject donationBubble;
  public GameObject mainMenuBird;
  public GameObject opponentBird;
  /// <summary>
  /// Each of these that is still active is hidden by CleanPoops whenever the menu opens normally.
  /// </summary>
  public GameObject [] poops;
  public GameObject newPoop;
  public GameObject mainMenuBirdBody;
  public GameObject mainMenuBirdHead;
  public GameObject mainMenuBirdWing;
  public GameObject mainMenuBirdTail;
  public GameObject mainMenuBirdLegs;
  public GameObject mainMenuBirdEye;
  public GameObject mainMenuBirdBeakUpper;
  public GameObject mainMenuBirdBeakLower;
  public GameObject mainMenuBirdSantaHat;
  public GameObject mainMenuBirdBodyOpponent;
  public GameObject mainMenuBirdHeadOpponent;
  public GameObject mainMenuBirdWingOpponent;
  public GameObject mainMenuBirdTailOpponent;
  public GameObject mainMenuBirdLegsOpponent;
  public GameObject mainMenuBirdEyeOpponent;
  public GameObject mainMenuBirdBeakUpperOpponent;
  public GameObject mainMenuBirdBeakLowerOpponent;
  public GameObject mainMenuBirdSantaHatOpponent;
  /// <summary>
  /// Keeps the running promotion coroutine, so OnCompleteTween can stop it before starting another
  /// and KillBubbles can stop it when the panel hides.
  /// </summary>
  IEnumerator promoRoutine;
  public GameObject singlePlayerMenu;
  /// <summary>
  /// Becomes true as soon as the picker opens, but false only when the collapse tween in
  /// SetSinglePlayerMenu(false) completes, 0.65 s later.
  /// </summary>
  public bool singlePlayerMenuStatus;
  public GameObject classicButton;
  public GameObject timerButton;
  public GameObject hazardButton;
  public GameObject freeButton;
  public GameObject singlePlayerButton;
  public GameObject multiplayerButton;
  public GameObject questsButton;
  public GameObject achievementsButton;
  public GameObject leaderboardsButton;
  /// <summary>
  /// Singleton reference assigned in Awake; if several instances exist, the last one to wake wins.
  /// </summary>
  public static PanelMainMenu instance;

  public Sprite iosLeaderboardSprite;
  public Sprite iosAchievementSprite;
  /// <summary>
  /// False until the first SetStatus call. SetStatus uses it to give the first entrance 2 seconds
  /// instead of 0.75.
  /// </summary>
  bool firstTweenDone;
  MainCamera mainCameraScript;

  void Awake () {
    instance           = this;
    myRectTransform    = GetComponent <RectTransform>();
    myTransform        = transform;
    myCanvas           = GetComponent <Canvas>();
    myGroup            = GetComponent <CanvasGroup>();
    mainCameraScript   = Camera.main.GetComponent <MainCamera>();

    // The panel starts 30 units below its rest position and at 0.88 scale. Start then grows it to
    // full scale.
    myRectTransform.anchoredPosition = new Vector2 (0, -30);
    myTransform.localScale = Vector3.one * 0.88F;

    // Both hats are switched on here once. SetMainMenuBird and SetMainMenuBirdOpponent only
    // position them afterwards.
    if (DataScript.christmas) {
      mainMenuBirdSantaHat.SetActive (true);
      mainMenuBirdSantaHatOpponent.SetActive (true);
    }
  }
  /// <summary>
  /// This 3-second scale tween runs on this gameObject, so the LeanTween.cancel(gameObject) in
  /// SetStatus can cut it short.
  /// </summary>
  void Start ()           {LeanTween.scale (gameObject, Vector3.one, 3F).setEase (LeanTweenType.easeOutCubic);}

  /// <summary>
  /// Reacts only while layer 0 of the bird's first child Animator is in the IdleOnTitle state, so
  /// taps during a flap or landing do nothing. A qualifying tap plays the bird call, cross-fades to
  /// FlapOnTitle and calls ShootHair on the same child.
  /// </summary>
  public void MainMenuBirdFlap () {
    if (mainMenuBird.transform.GetChild (0).gameObject.GetComponent <Animator>().GetCurrentAnimatorStateInfo (0).IsName ("IdleOnTitle")) {
      mainMenuBird.transform.GetChild (0).GetComponent <BirdSound>().PlayCall();
      mainMenuBird.transform.GetChild (0).gameObject.GetComponent <Animator>().CrossFade ("FlapOnTitle", 0.05F);
      mainMenuBird.transform.GetChild (0).gameObject.GetComponent <MainMenuBird>().ShootHair();
    }
  }
  void CleanPoops () {
    // Only active objects are touched; inactive entries are skipped.
    foreach (GameObject poop in poops)
      if (poop.activeSelf)
        poop.SetActive (false);
  }
  /// <summary>
  /// Copies the sprites and tints of the bird at DataScript.selectedBirdIndex onto the eight Image
  /// parts. The upper and lower beak share beakColor, and the legs use the single legSprite.
  /// </summary>
  void SetMainMenuBird () {
    var bird = DataScript.instance.birds[DataScript.selectedBirdIndex];
    mainMenuBirdBody      .GetComponent <Image>().sprite = bird.bodySprite;
    mainMenuBirdHead      .GetComponent <Image>().sprite = bird.headSprite;
    mainMenuBirdWing      .GetComponent <Image>().sprite = bird.wingSprite;
    mainMenuBirdTail      .GetComponent <Image>().sprite = bird.tailSprite;
    mainMenuBirdBeakUpper .GetComponent <Image>().sprite = bird.beakUpperSprite;
    mainMenuBirdBeakLower .GetComponent <Image>().sprite = bird.beakLowerSprite;
    mainMenuBirdLegs      .GetComponent <Image>().sprite = bird.legSprite;
    mainMenuBirdEye       .GetComponent <Image>().sprite = bird.eyeSprite;
    mainMenuBirdBody      .GetComponent <Image>().color  = bird.bodyColor;
    mainMenuBirdHead      .GetComponent <Image>().color  = bird.headColor;
    mainMenuBirdWing      .GetComponent <Image>().color  = bird.wingColor;
    mainMenuBirdTail      .GetComponent <Image>().color  = bird.tailColor;
    mainMenuBirdBeakUpper .GetComponent <Image>().color  = bird.beakColor;
    mainMenuBirdBeakLower .GetComponent <Image>().color  = bird.beakColor;
    mainMenuBirdLegs      .GetComponent <Image>().color  = bird.legColor;
    mainMenuBirdEye       .GetComponent <Image>().color  = bird.eyeColor;
    if (DataScript.christmas) {
      // The bird with id 126 gets the hat at (-2, 75.7) and scale 1.15. Every other bird gets (8,
      // 59.7) at scale 1.
      mainMenuBirdSantaHat.GetComponent <RectTransform>().anchoredPosition = (bird.id == 126 ? new Vector2 (-2F, 75.7F) : new Vector2 (8, 59.7F));
      mainMenuBirdSantaHat.transform.localScale                            = (bird.id == 126 ? new Vector2 (1.15F, 1.15F) : Vector2.one);
    }
  }
  void SetMainMenuBirdOpponent () {
    // The integer Random.Range excludes its upper bound, so only indices 0 through 14 can be
    // drawn. The birds list needs at least 15 entries.
    var bird = DataScript.instance.birds[Random.Range (0, 15)];
    mainMenuBirdBodyOpponent      .GetComponent <Image>().sprite = bird.bodySprite;
    mainMenuBirdHeadOpponent      .GetComponent <Image>().sprite = bird.headSprite;
    mainMenuBirdWingOpponent      .GetComponent <Image>().sprite = bird.wingSprite;
    mainMenuBirdTailOpponent      .GetComponent <Image>().sprite = bird.tailSprite;
    mainMenuBirdBeakUpperOpponent .GetComponent <Image>().sprite = bird.beakUpperSprite;
    mainMenuBirdBeakLowerOpponent .GetComponent <Image>().sprite = bird.beakLowerSprite;
    mainMenuBirdLegsOpponent      .GetComponent <Image>().sprite = bird.legSprite;
    mainMenuBirdEyeOpponent       .GetComponent <Image>().sprite = bird.eyeSprite;
    mainMenuBirdBodyOpponent      .GetComponent <Image>().color  = bird.bodyColor;
    mainMenuBirdHeadOpponent      .GetComponent <Image>().color  = bird.headColor;
    mainMenuBirdWingOpponent      .GetComponent <Image>().color  = bird.wingColor;
    mainMenuBirdTailOpponent      .GetComponent <Image>().color  = bird.tailColor;
    mainMenuBirdBeakUpperOpponent .GetComponent <Image>().color  = bird.beakColor;
    mainMenuBirdBeakLowerOpponent .GetComponent <Image>().color  = bird.beakColor;
    mainMenuBirdLegsOpponent      .GetComponent <Image>().color  = bird.legColor;
    mainMenuBirdEyeOpponent       .GetComponent <Image>().color  = bird.eyeColor;
    if (DataScript.christmas) {
      mainMenuBirdSantaHatOpponent.GetComponent <RectTransform>().anchoredPosition = (bird.id == 126 ? new Vector2 (-2F, 75.7F) : new Vector2 (8, 59.7F));
      mainMenuBirdSantaHatOpponent.transform.localScale                            = (bird.id == 126 ? new Vector2 (1.15F, 1.15F) : Vector2.one);
    }
  }

  public void MoveGuiElement (Vector2 position) {
    myRectTransform.anchoredPosition = position;
  }
  /// <summary>
  /// Also serves as the per-frame callback of the fade tweens in SetStatus.
  /// </summary>
  public void SetAlpha (float val) {
    myGroup.alpha = val;
  }
  /// <summary>
  /// Set as the completion callback of the hide fade, so a hidden panel neither draws nor receives
  /// clicks. SetStatus(true) turns both back on.
  /// </summary>
  public void OnAnimationFinish() {
    myCanvas.enabled = false;
    GetComponent <GraphicRaycaster>().enabled = false;
  }
  IEnumerator GPGSPromote () {
    // Random.Range(0, 2) returns 0 or 1, so half of the calls end here without showing anything.
    if (Random.Range (0, 2) < 1)
      yield break;
    // The bubble is activated before the short wait, so it already exists in the hierarchy when
    // its text and size are set below.
    gpgsBubble.SetActive (true);
    yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (0.15F));
    Sound.instance.PlaySound (21);
    LeanTween.cancel (gpgsBubble);
    // Chooses one of three hints with equal odds and places the bubble at the anchoredPosition of
    // the matching button.
    switch (Random.Range (0, 3)) {
      case 0:
        gpgsBubble.transform.GetChild (0).gameObject.GetComponent <TextMeshProUGUI>().text = "Check <b>Leaderboards!</b>";
        gpgsBubble.GetComponent <RectTransform>().anchoredPosition = leaderboardsButton.GetComponent <RectTransform>().anchoredPosition;
      break;
      case 1:
        gpgsBubble.transform.GetChild (0).gameObject.GetComponent <TextMeshProUGUI>().text = "Unlock <b>Achievements!</b>";
        gpgsBubble.GetComponent <RectTransform>().anchoredPosition = achievementsButton.GetComponent <RectTransform>().anchoredPosition;
      break;
      case 2:
        gpgsBubble.transform.GetChild (0).gameObject.GetComponent <TextMeshProUGUI>().text = "Take <b>Quests!</b>";
        gpgsBubble.GetComponent <RectTransform>().anchoredPosition = questsButton.GetComponent <RectTransform>().anchoredPosition;
      break;
    }
    // Waiting one frame lets TextMeshPro lay out the new text, so the child rect width read next
    // matches it.
    yield return new WaitForEndOfFrame();
    // The bubble width becomes 60% of the text width plus 40, and the height is kept. For example,
    // text 200 wide gives a bubble 160 wide.
    gpgsBubble.GetComponent <RectTransform>().sizeDelta = new Vector2 (gpgsBubble.transform.GetChild (0).gameObject.GetComponent <RectTransform>()
                                                                                                                  .rect.width * 0.6F + 40F, gpgsBubble.GetComponent 
                                                                                                                  <RectTransform>().sizeDelta.y);
    // The bubble pops from zero to 0.55 scale with an elastic ease, stays for 5 seconds, then
    // shrinks and deactivates itself in the completion callback.
    gpgsBubble.transform.localScale = Vector3.zero;
    LeanTween.scale (gpgsBubble, new Vector3 (0.55F, 0.55F, 0.55F), 0.25F).setEase (LeanTweenType.easeOutElastic);
    yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (5F));
    LeanTween.scale (gpgsBubble, Vector3.zero, 0.2F).setEase (LeanTweenType.easeOutCubic).setOnComplete (()=>{
      gpgsBubble.SetActive (false);
    });
  }
  IEnumerator BirdSkinPromote () {
    // A player with fewer than two unlocked birds always qualifies.
    bool promote = DataScript.unlockedBirds.Count < 2;
    foreach (DataScript.Bird bird in DataScript.instance.birds)
      if (!bird.unlocked)
        if (DataScript.coins > bird.price) {
          promote = true;
          break;
        }
    // Even when the player qualifies, half of the calls still show nothing.
    if (!promote || Random.Range (0, 2) < 1)
      yield break;
    yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (0.15F));
    Sound.instance.PlaySound (19);
    LeanTween.cancel (birdBubble);
    birdBubble.SetActive (true);
    birdBubble.transform.localScale = Vector3.zero;
    LeanTween.scale (birdBubble, new Vector3 (0.6F, 0.6F, 0.6F), 0.25F).setEase (LeanTweenType.easeOutElastic);
    yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (5F));
    LeanTween.scale (birdBubble, Vector3.zero, 0.2F).setEase (LeanTweenType.easeOutCubic).setOnComplete (()=>{
      birdBubble.SetActive (false);
    });
  }
  /// <summary>
  /// Has no condition of its own, so the donation bubble shows every time this promotion is chosen.
  /// </summary>
  IEnumerator DonationPromote () {
    yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (0.15F));
    Sound.instance.PlaySound (21);
    LeanTween.cancel (donationBubble);
    donationBubble.SetActive (true);
    donationBubble.transform.localScale = Vector3.zero;
    LeanTween.scale (donationBubble, new Vector3 (0.6F, 0.6F, 0.6F), 0.25F).setEase (LeanTweenType.easeOutElastic);
    yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (5F));
    LeanTween.scale (donationBubble, Vector3.zero, 0.2F).setEase (LeanTweenType.easeOutCubic).setOnComplete (()=>{
      donationBubble.SetActive (false);
    });
  }

  /// <summary>
  /// Runs when the entrance move tween in SetStatus completes.
  /// </summary>
  void OnCompleteTween () {
    if (DataScript.roundCount == 0)  // Skip the first time
      return;
    if (promoRoutine != null)
      StopCoroutine (promoRoutine);
    // Values 0 to 5 are equally likely. That gives the skin and coin promotions 1/6 each, the
    // services bubble 3/6 and donation 1/6. Because GPGSPromote quits half the time, its bubble
    // actually appears on 1/4 of eligible entrances.
    switch (Random.Range (0, 6)) {
      case 0:
        promoRoutine = BirdSkinPromote();
      break;
      case 1:
        // Uses the coin indicator that SetStatus registered just before starting the move tween.
        // The coroutine still runs on this MonoBehaviour, so StopCoroutine here can stop it.
        promoRoutine = DataScript.currentCoinIndicator.GetComponent <ButtonCoin>().Promote();
      break;
      case 2: case 3: case 4:
        promoRoutine = GPGSPromote();
      break;
      case 5:
        promoRoutine = DonationPromote();
      break;
    }
    // StopCoroutine elsewhere stops the coroutine by this same IEnumerator instance, which is why
    // it is kept in promoRoutine.
    StartCoroutine (promoRoutine);
  }

  public void KillBubbles () {
    if (promoRoutine != null)
      StopCoroutine (promoRoutine);
    // FindGameObjectsWithTag returns only active objects, so bubbles that are already hidden are
    // left alone.
    var bubbles = GameObject.FindGameObjectsWithTag ("PromotionBubble");
    foreach (GameObject bub in bubbles) {
      LeanTween.cancel (bub);
      // Each lambda captures its own bub, so every bubble deactivates itself when its own 0.15 s
      // shrink ends.
      LeanTween.scale (bub, Vector3.zero, 0.15F).setOnComplete (()=>{bub.SetActive (false);});
    }
  }

  /// <summary>
  /// Opening grows the panel's sizeDelta to 200×200, lifts the logo to y 40, fades the main menu
  /// out and fades the mode picker in. Closing reverses these steps. Every main step lasts 0.65 s
  /// except the closing back-button and button tweens.
  /// </summary>
  public void SetSinglePlayerMenu (bool status) {
    if (status) {
      LeanTween.value (gameObject, GetComponent <RectTransform>().sizeDelta, Vector2.one * 200F, 0.65F).setEase (LeanTweenType.easeOutCubic).setOnUpdate ((Vector2 val) => {
        GetComponent <RectTransform>().sizeDelta = val;
      });
      LeanTween.moveY (logo.GetComponent <RectTransform>(), 40, 0.65F).setEase (LeanTweenType.easeOutCubic);
      LeanTween.value (menu, menu.GetComponent <CanvasGroup>().alpha, 0, 0.65F).setOnUpdate ((float val) => {
        menu.GetComponent <CanvasGroup>().alpha = val;
      }).setEase (LeanTweenType.easeOutCubic);
      // The back-button fade waits 0.65 s, until the menu fade has ended. The button is activated
      // at once, and its fade starts from whatever alpha it already has.
      LeanTween.value (backButton, backButton.GetComponent <CanvasGroup>().alpha, 1F, 0.65F).setDelay (0.65F).setOnUpdate ((float val) => {
        backButton.GetComponent <CanvasGroup>().alpha = val;
      }).setEase (LeanTweenType.easeOutCubic);
      backButton.SetActive (true);
      // Interactivity flips immediately, so the old menu stops taking input while it is still
      // visible.
      menu.GetComponent <CanvasGroup>().interactable = false;
      backButton.GetComponent <CanvasGroup>().interactable = true;
      backButton.GetComponent <CanvasGroup>().blocksRaycasts = true;
      singlePlayerMenu.SetActive (true);
      singlePlayerMenuStatus = true;
      singlePlayerMenu.GetComponent <CanvasGroup>().interactable = true;
      // Running tweens on the four mode buttons are cancelled so the scale-in below is not fought
      // by a pending shrink from an earlier close.
      LeanTween.cancel (classicButton);
      LeanTween.cancel (timerButton);
      LeanTween.cancel (hazardButton);
      LeanTween.cancel (freeButton);
      // Timer mode unlocks at a classic high score of 50 or more, and hazard mode at a timer high
      // score of 50 or more. A classic score of 49 leaves timer locked. The labels below use the
      // same thresholds.
      timerButton.GetComponent <Button>().interactable     = DataScript.highScore >= 50;
      hazardButton.GetComponent <Button>().interactable    = DataScript.highScoreTimer >= 50;
      classicButton.GetComponent<ButtonMode>().Reset();
      timerButton  .GetComponent<ButtonMode>().Reset();
      hazardButton .GetComponent<ButtonMode>().Reset();
      freeButton   .GetComponent<ButtonMode>().Reset();
      // The buttons start at zero scale and grow to 0.75 one after another, at delays of 0, 0.1,
      // 0.2 and 0.3 s.
      classicButton.transform.localScale = Vector3.zero;
      timerButton.transform.localScale   = Vector3.zero;
      hazardButton.transform.localScale  = Vector3.zero;
      freeButton.transform.localScale    = Vector3.zero;
      LeanTween.scale (classicButton, Vector3.one * 0.75F, 0.5F).setEase (LeanTweenType.easeOutBack);
      LeanTween.scale (timerButton,   Vector3.one * 0.75F, 0.5F).setEase (LeanTweenType.easeOutBack).setDelay (0.1F);
      LeanTween.scale (hazardButton,  Vector3.one * 0.75F, 0.5F).setEase (LeanTweenType.easeOutBack).setDelay (0.2F);
      LeanTween.scale (freeButton,    Vector3.one * 0.75F, 0.5F).setEase (LeanTweenType.easeOutBack).setDelay (0.3F);
      // The run of newlines pushes the top-score line toward the bottom of the button. Child index
      // 1 of each button must hold the TextMeshProUGUI.
      classicButton.transform.GetChild (1).GetComponent <TextMeshProUGUI>().text = "CLASSIC\n<size=18>MODE</size>\n\n\n\n\n\n\n<size=20>TOP:</size> <size=30>" + DataScript.highScore                                                                                              + "</size>";
      timerButton.transform.GetChild   (1).GetComponent <TextMeshProUGUI>().text = "TIMER\n<size=18>MODE</size>\n\n\n\n\n\n\n"    + (DataScript.highScore < 50        ? "<size=30>_ LOCKED</size>" : "<size=20>TOP:</size> <size=30>" + DataScript.highScoreTimer   + "</size>");
      hazardButton.transform.GetChild  (1).GetComponent <TextMeshProUGUI>().text = "HAZARD\n<size=18>MODE</size>\n\n\n\n\n\n\n"   + (DataScript.highScoreTimer < 50  ? "<size=30>_ LOCKED</size>" : "<size=20>TOP:</size> <size=30>" + DataScript.highScoreHazard  + "</size>");
      freeButton.transform.GetChild    (1).GetComponent <TextMeshProUGUI>().text = "CALM\n<size=18>MODE</size>\n\n\n\n\n\n\n<size=20>TOP:</size> <size=30>-</size>";
      // Cancelling and zeroing the alpha makes a reopen always fade from 0, even if a closing fade
      // was still running.
      LeanTween.cancel (singlePlayerMenu);
      singlePlayerMenu.GetComponent <CanvasGroup>().alpha = 0;
      LeanTween.value (singlePlayerMenu, singlePlayerMenu.GetComponent <CanvasGroup>().alpha, 1F, 0.65F).setOnUpdate ((float val) => {
        singlePlayerMenu.GetComponent <CanvasGroup>().alpha = val;
      }).setEase (LeanTweenType.easeOutCubic);
      // The camera's FakeMove lasts 0.65 s, matching the panel animation.
      Camera.main.GetComponent <MainCamera>().FakeMove (0.65F);
    } else {
      // The picker is deactivated and its status cleared only in this tween's completion callback.
      // Until then singlePlayerMenuStatus stays true.
      LeanTween.value (gameObject, GetComponent <RectTransform>().sizeDelta, Vector2.zero, 0.65F).setEase (LeanTweenType.easeOutCubic).setOnUpdate ((Vector2 val) => {
        GetComponent <RectTransform>().sizeDelta = val;
      }).setOnComplete (()=>{
        singlePlayerMenu.SetActive (false);
        singlePlayerMenuStatus = false;
      });
      LeanTween.moveY (logo.GetComponent <RectTransform>(), 0, 0.65F).setEase (LeanTweenType.easeOutCubic);
      LeanTween.value (menu, menu.GetComponent <CanvasGroup>().alpha, 1, 0.65F).setOnUpdate ((float val) => {
        menu.GetComponent <CanvasGroup>().alpha = val;
      }).setEase (LeanTweenType.easeOutCubic);
      // The back button fades out in only 0.1 s and deactivates itself when the fade ends.
      LeanTween.value (backButton, backButton.GetComponent <CanvasGroup>().alpha, 0F, 0.1F).setOnUpdate ((float val) => {
        backButton.GetComponent <CanvasGroup>().alpha = val;
      }).setEase (LeanTweenType.easeOutCubic).setOnComplete (()=>{
        backButton.SetActive (false);
      });
      // Input returns to the main menu immediately, before its 0.65 s fade-in finishes.
      menu.GetComponent <CanvasGroup>().interactable = true;
      backButton.GetComponent <CanvasGroup>().interactable = false;
      backButton.GetComponent <CanvasGroup>().blocksRaycasts = false;
      singlePlayerMenu.GetComponent <CanvasGroup>().interactable = false;
      LeanTween.cancel (classicButton);
      LeanTween.cancel (timerButton);
      LeanTween.cancel (hazardButton);
      LeanTween.cancel (freeButton);
      // The mode buttons shrink only to 0.3, not zero. The next opening resets them to zero before
      // growing them.
      LeanTween.scale (classicButton, Vector3.one * 0.3F, 0.4F).setEase (LeanTweenType.easeOutCubic);
      LeanTween.scale (timerButton,   Vector3.one * 0.3F, 0.4F).setEase (LeanTweenType.easeOutCubic);
      LeanTween.scale (hazardButton,  Vector3.one * 0.3F, 0.4F).setEase (LeanTweenType.easeOutCubic);
      LeanTween.scale (freeButton,    Vector3.one * 0.3F, 0.4F).setEase (LeanTweenType.easeOutCubic);
      LeanTween.value (singlePlayerMenu, singlePlayerMenu.GetComponent <CanvasGroup>().alpha, 0F, 0.4F).setOnUpdate ((float val) => {
        singlePlayerMenu.GetComponent <CanvasGroup>().alpha = val;
      }).setEase (LeanTweenType.easeOutCubic);
      Camera.main.GetComponent <MainCamera>().FakeMove (0.65F);
    }
  }

  public void SetStatus (bool enable) {
    // The first entrance takes 2 seconds and later ones take 0.75. A hide call also sets
    // firstTweenDone, so a hide followed by a show uses the short time.
    var duration = (firstTweenDone ? 0.75F : 2F);
    UIStatus = enable;
    // This also cancels the Start scale tween and any sizeDelta tween from SetSinglePlayerMenu,
    // because they run on this gameObject. The check below restarts the scale tween if it was cut short.
    LeanTween.cancel (gameObject);
    // Colors are refreshed in both directions.
    ColorScript.instance.SetColors ();
    if (enable) {
      // Removes the tutorial overlay tagged "Tutorial Black" if one is active.
      if (GameObject.FindGameObjectWithTag ("Tutorial Black"))
        Destroy (GameObject.FindGameObjectWithTag ("Tutorial Black"));
      if (myTransform.localScale != Vector3.one)
        LeanTween.scale (gameObject, Vector3.one, 3F).setEase (LeanTweenType.easeOutCubic);
      DataScript.CheckForDailyBonus();
      multiplayerButton.GetComponent <ButtonMultiplayer>().CheckAvailability();
      // The announcement is shown once. It requires userSince and lastVersion both below 14 and at
      // least one round played. lastVersion then becomes 15, which fails the test on later calls.
      // The recursive SetStatus(false) hides this panel before the announcement is activated.
      if (DataScript.userSince < 14 && DataScript.lastVersion < 14 && DataScript.roundCount > 0) {
        SetStatus (false);
        Camera.main.GetComponent <MainCamera>().panelAnnouncement.SetActive (true);
        Camera.main.GetComponent <MainCamera>().scriptPanelAnnouncement.SetStatus (true);
        DataScript.lastVersion = 15;
        Debug.Log ("Set 'DataScript.lastVersion' to " + DataScript.lastVersion);
      } else {
        // lastVersion is raised on this path as well, so every show leaves it at 15.
        DataScript.lastVersion = 15;
        // Reads the flag as left by DataScript.CheckForDailyBonus above. A pending bonus hides the
        // menu and opens the bonus panel instead.
        if (DataScript.pendingDailyBonus) {
          SetStatus (false);
          Camera.main.GetComponent <MainCamera>().scriptPanelDailyBonus.SetStatus (true);
        } else {
          // The previous pulse is cancelled by its stored id before a new endless ping-pong to
          // 0.69 scale over 1.5 s starts. The new id is stored so the hide branch can cancel it.
          LeanTween.cancel (singlePlayerButton.GetComponent <ButtonSinglePlayer>().scaleTweenID);
          singlePlayerButton.GetComponent <ButtonSinglePlayer>().scaleTweenID = LeanTween.scale (singlePlayerButton, Vector3.one * 0.69F, 1.5F).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (-1).id;
          // Every normal entrance resets to the single-player look and the current skin, and lands
          // the title bird from the start of its animation.
          SetForMultiplayer (false);
          SetMainMenuBird();
          mainMenuBird.transform.GetChild (0).gameObject.GetComponent <Animator>().Play ("LandOnTitle", 0, 0);
          logoText.GetComponent <OpenUpScript>().OpenUp();
          Camera.main.GetComponent <MainCamera>().SetTargetY (8);
          // Alpha is zeroed, and the Canvas and raycaster that OnAnimationFinish disabled are
          // turned back on. The panel then moves to the origin while fading to 1. The move's
          // completion triggers OnCompleteTween.
          myGroup.alpha = 0;
          myCanvas.enabled = true;
          GetComponent <GraphicRaycaster>().enabled = true;
          LeanTween.move (myRectTransform, Vector3.zero, duration).setEase (LeanTweenType.easeOutCubic).setOnComplete (OnCompleteTween);
          LeanTween.value (gameObject, SetAlpha, myGroup.alpha, 1F, duration).setEase (LeanTweenType.easeInOutCubic);
          CleanPoops ();
          firstTweenDone = true;
          // Registers this panel as both current and root, and its coin indicator as the one the
          // coin promotion will use.
          DataScript.panelCurrent             = gameObject;
          DataScript.panelCurrentRoot         = gameObject;
          DataScript.currentCoinIndicator     = coinIndicator;
          coinIndicator.GetComponent <ButtonCoin>().SetTimer();
        }
      }
    } else {
      firstTweenDone = true;
      // Clicks stop at once, while the panel rises 400 units over 0.75 s and fades out over 0.5 s.
      // When the fade ends, OnAnimationFinish turns off the Canvas.
      GetComponent <GraphicRaycaster>().enabled = false;
      Camera.main.GetComponent <MainCamera>().CloseAllPanels ();
      LeanTween.move (myRectTransform, Vector3.up * 400, 0.75F).setEase (LeanTweenType.easeOutCubic);
      LeanTween.value (gameObject, SetAlpha, myGroup.alpha, 0F, 0.5F).setEase (LeanTweenType.easeOutCubic).setOnComplete (OnAnimationFinish);
      logoText.GetComponent <OpenUpScript>().CancelAllTweens();
      LeanTween.cancel (singlePlayerButton.GetComponent <ButtonSinglePlayer>().scaleTweenID);
      // Collapsing the picker here starts a new sizeDelta tween after the cancel at the top, so it
      // is not lost.
      SetSinglePlayerMenu (false);
      DataScript.panelLast = gameObject;
      // Stops the promotion coroutine and shrinks any visible bubbles as the panel leaves.
      KillBubbles();
    }
  }

  public void SetForMultiplayer (bool status) {
    // Cancelling first stops the endless info pulse and any menu fade left over from an earlier
    // call.
    LeanTween.cancel (menu);
    LeanTween.cancel (info);
    if (status) {
      isSetForMultiplayer = true;
      opponentBird.SetActive (true);
      // Layer -1 lets the Animator find the state on any layer. The landing starts 35% of the way
      // into the clip.
      opponentBird.transform.GetChild (0).gameObject.GetComponent <Animator>().Play ("LandOnTitle", -1, 0.35F);
      LeanTween.value    (menu, menu.GetComponent <CanvasGroup>().alpha, 0F, 0.35F).setOnUpdate ((float val) => {menu.GetComponent <CanvasGroup>().alpha = val;});
      // The info text is enabled when its fade starts and reaches full alpha in 0.35 s. It then
      // pulses toward 0.2 alpha every 0.7 s until the next call cancels it.
      LeanTween.value    (info, info.GetComponent <TextMeshProUGUI>().color, DataScript.SetAlpha (info.GetComponent <TextMeshProUGUI>().color, 1F), 0.35F).setOnUpdate ((Color val) => {info.GetComponent <TextMeshProUGUI>().color = val;}).setOnStart (() => {
        info.GetComponent <TextMeshProUGUI>().enabled = true;
      }).setOnComplete (() => {
        LeanTween.value (info, info.GetComponent <TextMeshProUGUI>().color, DataScript.SetAlpha (info.GetComponent <TextMeshProUGUI>().color, 0.2F), 0.7F).setOnUpdate ((Color val) => {info.GetComponent <TextMeshProUGUI>().color = val;}).setLoopPingPong (-1);
      });
      menu.GetComponent <CanvasGroup>().interactable = false;
      // FindGameObjectWithTag returns null when no active PanelCoin exists, hence the check before
      // hiding it.
      var coin = GameObject.FindGameObjectWithTag ("PanelCoin");
      if (coin)
        coin.GetComponent <PanelCoin>().SetStatus (false);
      SetMainMenuBirdOpponent();
    } else {
      isSetForMultiplayer = false;
      // The opponent flies off only if it is visible; it is left active after the animation.
      if (opponentBird.activeSelf)
        opponentBird.transform.GetChild (0).gameObject.GetComponent <Animator>().Play ("FlyOffOnTitle");
      // The menu waits 0.35 s, while the opponent flies off and the info text fades out, then
      // fades back in.
      LeanTween.value    (menu, menu.GetComponent <CanvasGroup>().alpha, 1F, 0.35F).setDelay (0.35F).setOnUpdate ((float val) => {menu.GetComponent <CanvasGroup>().alpha = val;});
      // The info text fades to zero alpha and is disabled only when that fade completes.
      LeanTween.value    (info, info.GetComponent <TextMeshProUGUI>().color, DataScript.SetAlpha (info.GetComponent <TextMeshProUGUI>().color, 0F), 0.35F).setOnUpdate ((Color val) => {info.GetComponent <TextMeshProUGUI>().color = val;}).setOnComplete (() => {
        info.GetComponent <TextMeshProUGUI>().enabled = false;
      });
      menu.GetComponent <CanvasGroup>().interactable = true;
      var coin = GameObject.FindGameObjectWithTag ("PanelCoin");
      if (coin)
        coin.GetComponent <PanelCoin>().SetStatus (true);
    }
  }
}
