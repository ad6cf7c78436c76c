/*
 * Runs the main camera scene. Awake links the UI panel scripts. Start picks the opening state: the
 * rating prompt, instant first-round play, or the main menu. Each frame Update tilts the camera
 * from the accelerometer, drives the touch leaf effect, eases the background colour, handles the
 * back key and slows time while paused. SetTargetY moves the camera between screens, tweening
 * size, clouds, gradient and a wind sound. Size changes pass through UpdateSize so the leaf's edge
 * limit and the mist scale follow the view. Tween IDs are stored so later calls can cancel or test
 * a running tween of the same kind.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class MainCamera : MonoBehaviour {

	[HideInInspector]public GameObject myGradient;
	public GameObject myCanvas;
	public GameObject myEventSystem;
	public GameObject sunRays;

	/// <summary>
	/// Hue rotation still to be applied by Update. FastHueShift sets it to 1, one full turn of the
	/// hue wheel, and Update drains it frame by frame.
	/// </summary>
	private float shiftAmount = 0;
	private Blur myBlur;
	private BlurEffect myBlurEffect;
	public GameObject particleCam;
	/// <summary>
	/// False until the first SetTargetY call or a first-round start. While false, moves and the
	/// wind fade use 2 seconds instead of 0.75, and SetTargetY skips the gradient, cloud and wind
	/// effects.
	/// </summary>
	private bool firstTweenDone;
	public bool paused = false;

	/// <summary>
	/// A single shared instance yielded by GetAcceleration, so the poll interval is always 0.05
	/// seconds.
	/// </summary>
	private WaitForSeconds shortWait = new WaitForSeconds(0.05f);
	/// <summary>
	/// Reset to 8 when returning to the main menu.
	/// </summary>
	public int target = 8;

	Camera myCamera;
	Transform myTransform;

	public GameObject cloudScreen;
	private Transform cloudTransform;

	public Color targetColor;
	/// <summary>
	/// World X of the right screen edge. It is recomputed whenever the orthographic size changes
	/// and copied to the leaf.
	/// </summary>
	public float limitPosX;

	/// <summary>
	/// LeanTween IDs of the running tweens, so a later call can cancel the tween of its kind or
	/// check whether it is still running.
	/// </summary>
	private int moveTweenID, blurTweenID, volumeTweenID, waterTweenID, waterStaticTweenID, cameraSizeTweenID;
	/// <summary>
	/// Drawn from -5 to 11 on each vertical transition. Multiplied by 0.02, it shifts the wind
	/// pitch by -0.10 to +0.22.
	/// </summary>
	private sbyte randomPitchOffset;

	public GameObject panelPause, panelRate, panelShop, panelAbout, panelGift, panelDailyBonus, panelEarnBonus, panelMainMenu, panelInGame, panelTutorial, panelAnnouncement, panelDonation;
	public GameObject redCircle, leaf, water, waterStatic, ground, leaves;
	public PanelMainMenu scriptPanelMainMenu;
	public PanelRateGame scriptPanelRate;
	public PanelPauseGame scriptPanelPause;
	public PanelShop scriptPanelShop;
	public PanelAbout scriptPanelAbout;
	public PanelGift scriptPanelGift;
	public PanelDailyBonus scriptPanelDailyBonus;
	public PanelEarnBonus scriptPanelEarnBonus;
	public PanelInGame scriptPanelInGame;
	public PanelTutorial scriptPanelTutorial;
	public PanelAnnouncement scriptPanelAnnouncement;
	public PanelDonation scriptPanelDonation;

	private AudioSource aSource;
	public GameObject toast;
	public GameObject rankToast;

	public GameObject leaf360;

	/// <summary>
	/// Resolves panel scripts and scene references in Awake, so they are ready before any Start
	/// method runs.
	/// </summary>
	private void Awake () {
		// With no DataScript instance the Start scene is requested. The load happens later, so the
		// rest of Awake still runs.
		if (DataScript.instance == null) {
			Application.LoadLevel("Start");
		}

		scriptPanelPause = panelPause.GetComponent<PanelPauseGame>();
		scriptPanelRate = panelRate.GetComponent<PanelRateGame>();
		scriptPanelShop = panelShop.GetComponent<PanelShop>();
		scriptPanelAbout = panelAbout.GetComponent<PanelAbout>();
		scriptPanelGift = panelGift.GetComponent<PanelGift>();
		scriptPanelDailyBonus = panelDailyBonus.GetComponent<PanelDailyBonus>();
		scriptPanelEarnBonus = panelEarnBonus.GetComponent<PanelEarnBonus>();
		scriptPanelMainMenu = panelMainMenu.GetComponent<PanelMainMenu>();
		scriptPanelInGame = panelInGame.GetComponent<PanelInGame>();
		scriptPanelTutorial = panelTutorial.GetComponent<PanelTutorial>();
		scriptPanelAnnouncement = panelAnnouncement.GetComponent<PanelAnnouncement>();
		scriptPanelDonation = panelDonation.GetComponent<PanelDonation>();

		aSource = GetComponent<AudioSource>();

		cloudTransform = cloudScreen.transform;
		// The drag threshold scales with the canvas scale factor; a factor of 2 gives 30 pixels
		// before a touch counts as a drag.
		myEventSystem.GetComponent<EventSystem>().pixelDragThreshold = Mathf.RoundToInt(15 * myCanvas.GetComponent<Canvas>().scaleFactor);

		// Matches the larger sun-ray scale that SetTargetY uses when the camera moves up.
		sunRays.transform.localScale = Vector3.one * 2f;
	}

	void Start () {
		myTransform = transform;
		myTransform.position = new Vector3(0, 12, -10);
		myCamera = GetComponent<Camera>();
		// Stored volume is scaled by 0.2, so a stored value of 5 gives a listener volume of 1.
		AudioListener.volume = DataScript.volume * 0.2f;

		leaf360 = GameObject.FindGameObjectWithTag("Leaf360");

		// Only one of myBlur and myBlurEffect is fetched. Blur() checks the same flag, so it
		// always uses the fetched one.
		if (DataScript.supportsMobileBlur) {
			myBlur = GetComponent<Blur>();
		}
		else {
			myBlurEffect = GetComponent<BlurEffect>();
		}

		//Initializing
		if (DataScript.roundCount > 4 && !DataScript.askedForRating && !DataScript.reviewed) {
			// After more than four rounds, with no earlier prompt and no review, the rate panel
			// replaces the main menu. The flag is set first so later Starts take another branch.
			DataScript.askedForRating = true;
			// Saving is skipped while a save or load is running. The flag then stays set only in
			// memory until the next save.
			if (!DataScript.saving && !DataScript.loading) {
				GameObject.FindGameObjectWithTag("DataObject").GetComponent<DataScript>().Save();
			}
			scriptPanelMainMenu.SetStatus(false);
			panelRate.GetComponent<PanelRateGame>().SetStatus(true);
		}
		else if (DataScript.roundCount == 0) {
			// On the first round play starts at once. firstTweenDone is set so later transitions
			// use the short timing, and the camera jumps to size 5 without a tween.
			firstTweenDone = true;
			scriptPanelInGame.Tapped();
			DataScript.gameStatus = DataScript.GameStatus.PlayingSinglePlayerGame;
			leaf.SetActive(true);
			Camera.main.GetComponent<MainCamera>().SetSizeImmediate(5f);
			scriptPanelInGame.SetStatus(true);
		}
		else {
			scriptPanelMainMenu.SetStatus(true);
		}

		limitPosX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, Camera.main.nearClipPlane)).x;
		// The two water layers bob up and down in ping-pong loops with different durations, delays
		// and easing.
		waterTweenID = LeanTween.moveY(water, -5.05f, 1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong().id;
		waterStaticTweenID = LeanTween.moveY(waterStatic, -5.15f, 1.5f).setDelay(0.25f).setEase(LeanTweenType.easeInOutBounce).setLoopPingPong().id;

		if (DataScript.christmas) {
			Sound.sounds[31].Play();
		}

		// The polling coroutine runs for the lifetime of this component.
		StartCoroutine(GetAcceleration());
	}

	/// <summary>
	/// Reads the accelerometer every 0.05 seconds instead of every frame; Update uses the cached
	/// accelerationX.
	/// </summary>
	IEnumerator GetAcceleration() {
		while(true) {
			accelerationX = Input.acceleration.x;
			yield return shortWait;
		}
	}

	float accelerationX;
	/// <summary>
	/// The tilt target is the negated X acceleration. It is multiplied by 5 unless the in-game
	/// panel is up, then clamped to ±0.5 on the main menu and ±0.15 elsewhere. For example, tilt
	/// 0.2 outside the game gives -1.0, which clamps to -0.5 on the menu.
	/// </summary>
	void Update () {
		//Tilt
		myTransform.position = Vector3.Lerp(myTransform.position, new Vector3(Mathf.Clamp(-accelerationX * (PanelInGame.instance.UIStatus ? 1 : 5), (PanelMainMenu.instance.UIStatus ? -0.5f : -0.15f), (PanelMainMenu.instance.UIStatus ? 0.5f : 0.15f)), myTransform.position.y, myTransform.position.z), Time.deltaTime * 5);

		if (DataScript.effectsEnabled) {
			// Only a single touch on the main menu drives the leaf particles and sound 30.
			if (Input.touchCount == 1 && PanelMainMenu.instance.UIStatus) {
				Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
				touchPos.z = 0;
				// A new touch moves the emitter to the finger but emits nothing. Leaves appear
				// only while the finger moves.
				if (Input.GetTouch(0).phase == TouchPhase.Began) {
					Sound.sounds[30].Play();
					leaves.transform.position = touchPos;
					leaves.GetComponent<ParticleSystem>().emissionRate = 0f;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
					// The rustle sound eases toward volume 0.6 while dragging.
					Sound.sounds[30].volume = Mathf.Lerp(Sound.sounds[30].volume, 0.6f, Time.deltaTime * 5);
					leaves.GetComponent<ParticleSystem>().emissionRate = 1.5f;
					leaves.transform.position = touchPos;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
					leaves.GetComponent<ParticleSystem>().emissionRate = 0f;
				}
			}
			else {
				// With no qualifying touch the sound fades out. It is stopped once below 0.05.
				Sound.sounds[30].volume = Mathf.Lerp(Sound.sounds[30].volume, 0f, Time.deltaTime * 5);
				if (Sound.sounds[30].volume < 0.05f) {
					Sound.sounds[30].Stop();
				}
			}
		}
		
		//Background hue shift
		if (shiftAmount > 0.05f) {
			//Continue the shifting
			float gap = shiftAmount;
			// gap is how much shiftAmount dropped this frame. Adding each gap to the hue makes the
			// total rotation nearly equal the starting amount (the loop stops below 0.05). At 60
			// fps the first gap from 1 is about 0.025.
			shiftAmount = Mathf.Lerp(shiftAmount, 0f, Time.deltaTime * 1.5f);
			gap -= shiftAmount;

			HSBColor currentHSB = HSBColor.FromColor(myCamera.backgroundColor);
			// The modulo keeps the hue in 0..1.
			currentHSB.h = (currentHSB.h + gap) % 1;
			myCamera.backgroundColor = currentHSB.ToColor();
		}
		else if (Time.timeScale != 0) {
			//Continue the lerping as long as the game is not paused
			myCamera.backgroundColor = Color.Lerp(myCamera.backgroundColor, targetColor, Time.deltaTime * 1.5f);
		}

		//Back button input
		if (Input.GetKeyDown(KeyCode.Escape) && !LeanTween.isTweening(moveTweenID)) {
			// Escape is ignored while the move tween runs, so a back press cannot interrupt a
			// screen transition. FakeMove uses this to block input for a set time.
			HitBackButton();
		}

		//Pausing
		if (paused && PanelInGame.tapped) {
			// The lerp targets -0.5 rather than 0, so timeScale falls below 0.05 after a finite
			// time. It is then pinned at 0.00001, near-frozen but not zero. Time.deltaTime is
			// scaled, so each step shrinks as time slows.
			Time.timeScale = Mathf.Lerp(Time.timeScale, -0.5f, 5f * Time.deltaTime);
			if (Time.timeScale < 0.05f) {
				Time.timeScale = 0.00001f;
			}
		}
		else if (leaf == null) {
			// BackToMainMenu sets leaf to null, which returns time to normal speed here.
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Called every frame by the volume tweens, so pitch rises with volume. For example, targetVol
	/// 0.5 and offset 5 give volume 0.625 and pitch 0.1 + 0.75 + 0.5 = 1.35.
	/// </summary>
	public void PlayWindSound(float targetVol) {
		aSource.volume = targetVol * 1.25f;
		aSource.pitch = randomPitchOffset * 0.02f + 0.75f + targetVol * 1f;
	}

	public void ReverseWindSound() {
		// Runs when the wind-rise tween in SetTargetY completes. It fades the wind to 0 over twice
		// the transition time: 1.5 seconds, or 4 seconds before the first tween.
		float timer = firstTweenDone ? 0.75f : 2f;
		volumeTweenID = LeanTween.value(gameObject, PlayWindSound, aSource.volume, 0f, timer * 2f).setEase(LeanTweenType.easeInSine).id;
	}

	/// <summary>
	/// Starts a move to the current Y, so the camera stays put but moveTweenID counts as tweening
	/// for t seconds. If a move is already running, it does nothing.
	/// </summary>
	public void FakeMove(float t) {
		if (!LeanTween.isTweening(moveTweenID)) {
			moveTweenID = LeanTween.moveY(gameObject, transform.position.y, t).id;
		}
	}

	/// <summary>
	/// Moves the camera to Y = val and always tweens the orthographic size back to 5. Both tweens
	/// replace any running ones.
	/// </summary>
	public void SetTargetY(int val) {
		LeanTween.cancel(cameraSizeTweenID);
		LeanTween.cancel(moveTweenID);
		// Nature sounds play only when the target is Y 0.
		Sound.instance.SetNatureSounds(val == 0);
		float timer = firstTweenDone ? 0.75f : 2f;

		// On the first round, before any panel has been recorded as the last one, the transition
		// takes 1.25 seconds.
		if (DataScript.roundCount == 0 && DataScript.panelLast == null) {
			timer = 1.25f;
		}

		cameraSizeTweenID = LeanTween.value(gameObject, UpdateSize, myCamera.orthographicSize, 5f, timer).setEase(LeanTweenType.easeInSine).id;
		moveTweenID = LeanTween.moveY(gameObject, val, timer).setEase(LeanTweenType.easeInSine).id;

		if (firstTweenDone) {
			// Gradient, cloud and wind effects run only when the camera actually changes height.
			if (myTransform.position.y != val) {
				int cloudY = -19;
				Color gradientColor = ColorScript.instance.palettes[ColorScript.instance.index].gradientDifference;
				// Moving down: the gradient fades in from alpha 0, the sun rays shrink to scale 1
				// and the clouds go to +19. Moving up: the gradient starts at the palette alpha,
				// the sun rays grow to 2 and the clouds go to -19.
				if (val < myTransform.position.y) {
					myGradient.GetComponent<GradientBackground>().alpha = 0f;
					myGradient.GetComponent<GradientBackground>().SetGradientColor(gradientColor, timer);
					sunRays.transform.localScale = Vector3.one * 1f;
					cloudY = 19;
				}
				else {
					myGradient.GetComponent<SpriteRenderer>().enabled = true;
					myGradient.GetComponent<GradientBackground>().alpha = gradientColor.a;
					myGradient.GetComponent<GradientBackground>().SetGradientColor(gradientColor, timer);
					sunRays.transform.localScale = Vector3.one * 2f;
				}
				LeanTween.moveLocal(cloudScreen, new Vector3(0, cloudY, 2), timer).setEase(LeanTweenType.easeInSine);

				// Random.Range with ints excludes the maximum, so the offset is -5 to 11.
				randomPitchOffset = (sbyte) UnityEngine.Random.Range(-5, 12);
				// The wind rises to 0.5 over 20% of the timer, then ReverseWindSound fades it over
				// twice the timer. With timer 0.75 that is 0.15 seconds up and 1.5 seconds down.
				volumeTweenID = LeanTween.value(gameObject, PlayWindSound, aSource.volume, 0.5f, timer * 0.2f).setEase(LeanTweenType.easeInSine).setOnComplete(ReverseWindSound).id;
			}
		}
		// Set after the check above, so the first call never plays the transition effects.
		firstTweenDone = true;
	}

	/// <summary>
	/// Per-frame callback of the size tweens. It recomputes the screen edge, passes it to the leaf
	/// if one exists, and scales every mist by size / 5; size 6.5 gives scale 1.3.
	/// </summary>
	public void UpdateSize(float val) {
		myCamera.orthographicSize = val;
		limitPosX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, Camera.main.nearClipPlane)).x;
		if (leaf)
			leaf.GetComponent<Leaf>().limitPosX = limitPosX;

		GameObject[] mists = GameObject.FindGameObjectsWithTag("Mist");
		foreach (GameObject m in mists) {
			m.transform.localScale = Vector3.one * myCamera.orthographicSize / 5f;
		}
	}

	public void TweenSize(float val) {
		LeanTween.cancel(cameraSizeTweenID);
		// The ground drops by val plus 2.5% of its Y scale. Its first child's local Y is (val - 5)
		// × 10, and its collider centre moves down by 0.475 + (val - 5) / 2.5. For example, val 6
		// gives a child Y of 10 and a centre of -0.875.
		ground.transform.position = Vector3.zero + Vector3.down * ((ground.transform.localScale.y * 0.5f * 0.05f) + val);
		ground.transform.GetChild(0).localPosition = Vector3.zero + Vector3.up * (val - 5f) * 10f;
		ground.transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>().center = -Vector2.up * (0.475f + (val - 5f)/2.5f);
		// On completion the code refreshes the edge limit and mist scale again. It also re-anchors
		// type-1 PlusText items at 3% of screen width and 77.5% of screen height in world space.
		cameraSizeTweenID = LeanTween.value(gameObject, UpdateSize, myCamera.orthographicSize, val, 1f).setEase(LeanTweenType.easeInQuad).setOnComplete(() => {
			limitPosX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, Camera.main.nearClipPlane)).x;
			leaf.GetComponent<Leaf>().limitPosX = limitPosX;

			GameObject[] mists = GameObject.FindGameObjectsWithTag("Mist");
			foreach (GameObject m in mists) {
				m.transform.localScale = Vector3.one * myCamera.orthographicSize / 5f;
			}

			GameObject[] plusTexts = GameObject.FindGameObjectsWithTag("PlusText");
			foreach (GameObject pT in plusTexts) {
				if (pT.GetComponent<TextMovement>().type == 1) {
					pT.GetComponent<TextMovement>().orgPos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.03f, Screen.height * 0.775f));
					pT.GetComponent<TextMovement>().orgPos.z = 0f;
				}
			}
		}).id;
	}

	/// <summary>
	/// Sets the size without a tween. Unlike TweenSize, it leaves the collider centre, limitPosX
	/// and mist scale unchanged.
	/// </summary>
	public void SetSizeImmediate(float val) {
		LeanTween.cancel(cameraSizeTweenID);
		myCamera.orthographicSize = val;
		ground.transform.position = Vector3.zero + Vector3.down * ((ground.transform.localScale.y * 0.5f * 0.05f) + val);
		ground.transform.GetChild(0).localPosition = Vector3.zero + Vector3.up * (val - 5f) * 10f;
	}

	public void Quit() {
		// During play, it unpauses and returns to the menu unless DataScript.dontQuit is set. On
		// the menu, it saves and quits unless a cloud sync is counted as running.
		if (PanelInGame.tapped) {
			//Back to main menu
			UnPause();	
			if (DataScript.dontQuit) {
				ShowToast("Your game is syncing. Please wait...");
			}
			else {
				BackToMainMenu();
			}
		}
		else {
			//Back pressed on main menu
			if (DataScript.syncing > 0) {
				ShowToast("Game is syncing with cloud. Please wait...");
			}
			else {
				DataScript.instance.SaveImmediate();
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// Only the first matching branch runs, in priority order: pause settings, the shop, the rate
	/// panel, the other overlay panels, menu submenus, a pending match, game over, and finally
	/// pausing. CloseAllPanels runs in every case.
	/// </summary>
	public void HitBackButton() {
		if (!paused) {
			// The pop sound is skipped while paused.
			GameObject.FindGameObjectWithTag("AudioSource").GetComponent<Sound>().PlayPopSound(-1);
		}

		if (scriptPanelPause.UIStatus && scriptPanelPause.settingsOn) {
			scriptPanelPause.ShowDialog();
			Sound.instance.PlayTickSound();
		}
		else if (scriptPanelShop.UIStatus) {
			panelShop.GetComponent<PanelShop>().SetStatus(false);
			// The shop returns to whichever root panel DataScript.panelCurrentRoot holds, via
			// SendMessage.
			DataScript.panelCurrentRoot.SendMessage("SetStatus", true);
		}
		else if (scriptPanelRate.UIStatus) {
			// Dismissing the rate panel with back still unlocks bird 121 and resets the panel to
			// its unliked state.
			DataScript.instance.UnlockBird(121);
			panelRate.GetComponent<PanelRateGame>().reset = true;
			panelRate.GetComponent<PanelRateGame>().userLikesTheGame = false;
			panelRate.GetComponent<PanelRateGame>().SetStatus(false);
		}
		else if (scriptPanelAbout.UIStatus) {
			panelAbout.GetComponent<PanelAbout>().SetStatus(false);
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
		}
		else if (scriptPanelGift.UIStatus) {
			panelGift.GetComponent<PanelGift>().SetStatus(false);
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
		}
		else if (scriptPanelDailyBonus.UIStatus) {
			panelDailyBonus.GetComponent<PanelDailyBonus>().SetStatus(false);
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
		}
		else if (scriptPanelAnnouncement.UIStatus) {
			scriptPanelAnnouncement.SetStatus(false);
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
		}
		else if (scriptPanelDonation.UIStatus) {
			scriptPanelDonation.SetStatus(false);
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
		}
		else if (scriptPanelEarnBonus.UIStatus) {
			// DataScript.panelLast is read before the bonus panel closes; that stored panel is
			// then reopened by message.
			GameObject lastPanel = DataScript.panelLast;
			panelEarnBonus.GetComponent<PanelEarnBonus>().SetStatus(false);
			lastPanel.SendMessage("SetStatus", true);
		}
		else if (scriptPanelMainMenu.UIStatus && (scriptPanelMainMenu.singlePlayerMenuStatus || scriptPanelMainMenu.isSetForMultiplayer)) {
			// Closes the single-player submenu and/or disposes a prepared multiplayer match. Both
			// can happen in one press.
			if (scriptPanelMainMenu.singlePlayerMenuStatus) {
				scriptPanelMainMenu.SetSinglePlayerMenu(false);
			}
			if (scriptPanelMainMenu.isSetForMultiplayer) {
				DataScript.instance.DisposeMatch();
			}
		}
		else if (RTMPListener.rtmpState == 1) {
			// A process in RTMPListener state 1 is cancelled by disposing the match.
			DataScript.instance.DisposeMatch();
			ShowToast("You cancelled the process.");
		}
		else if (PanelInGame.gameOver) {
			BackToMainMenu();
		}
		else if (!paused) {
			// Same steps as Pause, but without Pause's checks of the in-game panel and game-over
			// state.
			GameObject scoreText = GameObject.FindGameObjectWithTag("ScoreText");
			GameObject timerText = GameObject.FindGameObjectWithTag("TimerText");
			if (timerText) {
				timerText.GetComponent<TextMeshProUGUI>().enabled = false;
			}
			if (scoreText) {
				scoreText.GetComponent<TextMeshProUGUI>().enabled = false;
			}

			if (scriptPanelTutorial.showing) {
				panelTutorial.GetComponent<Canvas>().enabled = false;
			}

			panelPause.GetComponent<PanelPauseGame>().SetStatus(true);
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(false);
			PanelInGame.instance.TweenToPosY(-200);
			paused = true;
		}
		CloseAllPanels();
	}

	public void BackToMainMenu() {
		// The rank is recalculated only when leaving a game that has not ended.
		ColorScript.instance.ChangeColor(true, ColorScript.instance.index);
		if (!PanelInGame.gameOver) {
			DataScript.CalculateRank();
		}

		PanelInGame.tapped = false;
		PanelInGame.gameOver = false;
		PanelInGame.instance.SetStatus(false);
		PanelInGame.instance.TweenToPosY(-200);
		panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);

		GameObject tutorial = GameObject.FindGameObjectWithTag("TutorialText");
		if (tutorial != null) {
			Destroy(tutorial);
		}

		GameObject touch = GameObject.FindGameObjectWithTag("Touch");
		if (touch != null) {
			Destroy(touch);
		}

		GameObject panelTut = GameObject.FindGameObjectWithTag("PanelTutorial");
		if (panelTut)
			panelTut.GetComponent<PanelTutorial>().Dismiss();
		
		//Reset leaf
		GameObject lf = GameObject.FindGameObjectWithTag("Leaf");
		// FindGameObjectWithTag returns only active objects, so the leaf must be active here. It
		// is wiped and hidden, and the reference is cleared, which makes Update restore timeScale
		// to 1.
		lf.GetComponent<Leaf>().Wipe();
		lf.SetActive(false);
		lf.GetComponent<Leaf>().speechBubble.SetActive(false);
		leaf = null;
		target = 8;

		GameObject.FindGameObjectWithTag("ScoreText").GetComponent<TextMeshProUGUI>().text = string.Empty;

		if (DataScript.effectsEnabled) {
			GameObject[] confetti = GameObject.FindGameObjectsWithTag("ConfettiSnow");
			for (int i=0; i<confetti.Length; ++i) {
				// Stops each confetti emitter; the particle camera is switched off if any confetti
				// object was found.
				confetti[i].GetComponent<ParticleSystem>().enableEmission = false;
				Camera.main.GetComponent<MainCamera>().particleCam.SetActive(false);
			}
		}

		DataScript.instance.RefreshProgress();
		if (DataScript.matchInProgress) {
			DataScript.instance.DisposeMatch();
		}
	}

	public void CloseAllPanels() {
		// Closes the extras panel and every PanelGPGS panel that is currently active.
		GameObject extras = GameObject.FindGameObjectWithTag("PanelExtras");
		if (extras != null) {
			extras.GetComponent<PanelToggle>().SetPanel(false);
		}

		GameObject[] gpgs = GameObject.FindGameObjectsWithTag("PanelGPGS");
		foreach (GameObject g in gpgs) {
			g.GetComponent<PanelToggle>().SetPanel(false);
		}
	}

	public void FastHueShift() {
		// Update turns this into one full hue rotation that slows to a stop.
		shiftAmount = 1;
	}

	/// <summary>
	/// On: enables the blur and tweens it up (size 9.5 or spread 0.85) over 0.75 seconds. Off:
	/// tweens it to 0 over 0.5 seconds and disables it on completion. Each call cancels the
	/// previous blur tween so the two directions never run together.
	/// </summary>
	public void Blur(bool status) {
		if (DataScript.supportsMobileBlur) {
			if (status) {
				myBlur.enabled = true;
				LeanTween.cancel(blurTweenID);
				blurTweenID = LeanTween.value(gameObject, myBlur.blurSize, 9.5f, 0.75f).setOnUpdate((float val) => {
					myBlur.blurSize = val;
				}).setEase(LeanTweenType.easeInSine).id;
			}
			else {
				LeanTween.cancel(blurTweenID);
				blurTweenID = LeanTween.value(gameObject, myBlur.blurSize, 0, 0.5f).setOnUpdate((float val) => {
					myBlur.blurSize = val;
				}).setEase(LeanTweenType.easeInSine).setOnComplete(() => {
					myBlur.enabled = false;
				}).id;
			}
		}
		else {
			if (status) {
				myBlurEffect.enabled = true;
				LeanTween.cancel(blurTweenID);
				blurTweenID = LeanTween.value(gameObject, myBlurEffect.blurSpread, 0.85f, 0.75f).setOnUpdate((float val) => {
					myBlurEffect.blurSpread = val;
				}).setEase(LeanTweenType.easeInSine).id;
			}
			else {
				LeanTween.cancel(blurTweenID);
				blurTweenID = LeanTween.value(gameObject, myBlurEffect.blurSpread, 0, 0.5f).setOnUpdate((float val) => {
					myBlurEffect.blurSpread = val;
				}).setEase(LeanTweenType.easeInSine).setOnComplete(() => {
					myBlurEffect.enabled = false;
				}).id;
			}
		}
	}

	public void ShowRankToast(string intent) {
		rankToast.GetComponent<ToastRankUp>().SetText(intent);
	}

	public void ShowToast(string message, int intent = 0, sbyte unlockedBirdIndex = -1) {
		toast.GetComponent<Toast>().SetText(message, intent, unlockedBirdIndex);
	}

	public void ClearToast() {
		toast.GetComponent<Toast>().ClearToast();
	}

	public void Pause() {
		// Pauses only during a running, unfinished game. Score and timer texts and a showing
		// tutorial are hidden while the pause panel is up.
		if (!paused && PanelInGame.instance.UIStatus && !PanelInGame.gameOver) {
			GameObject scoreText = GameObject.FindGameObjectWithTag("ScoreText");
			GameObject timerText = GameObject.FindGameObjectWithTag("TimerText");
			if (timerText) {
				timerText.GetComponent<TextMeshProUGUI>().enabled = false;
			}
			if (scoreText) {
				scoreText.GetComponent<TextMeshProUGUI>().enabled = false;
			}

			if (scriptPanelTutorial.showing) {
				panelTutorial.GetComponent<Canvas>().enabled = false;
			}

			panelPause.GetComponent<PanelPauseGame>().SetStatus(true);
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(false);
			PanelInGame.instance.TweenToPosY(-200);
			paused = true;
		}
		CloseAllPanels();
	}

	public void UnPause() {
		if (scriptPanelTutorial.showing) {
			panelTutorial.GetComponent<Canvas>().enabled = true;
		}

		GameObject scoreText = GameObject.FindGameObjectWithTag("ScoreText");
		if (scoreText) {
			scoreText.GetComponent<TextMeshProUGUI>().enabled = true;
		}
		
		// The main menu is reshown only if none of these panels is open.
		if (!scriptPanelRate.UIStatus && !scriptPanelShop.UIStatus && !scriptPanelAbout.UIStatus && !scriptPanelGift.UIStatus
			&& !scriptPanelDailyBonus.UIStatus && !scriptPanelEarnBonus.UIStatus && !scriptPanelInGame.UIStatus) {
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
		}
		
		panelPause.GetComponent<PanelPauseGame>().SetStatus(false);
		if (leaf) {
			// Restores the camera size from the leaf level, 5 + 0.15 × level; level 4 gives 5.6.
			TweenSize(5f + 0.15f * leaf.GetComponent<Leaf>().level);
		}
		paused = false;
		// Resets time directly, cutting short the slow-down lerp in Update.
		Time.timeScale = 1f;
	}
}
