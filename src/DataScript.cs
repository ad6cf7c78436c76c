using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using Heyzap;
using Random = UnityEngine.Random;

#region PLAYER DATAS
/// <summary>
/// Old save layout; must keep its field set unchanged so saves written in it still deserialize.
/// </summary>
[Serializable]
class PlayerData 
{
	/// <summary>
	/// Field defaults here are what a fresh save starts with; level begins at 1, not 0.
	/// </summary>
	public int coins = 0;
	public int highScore = 0;
	public int level = 1;
	public int dailyBest = 0;
	public int bestCombo = 0;
	public int roundCount = 0;
	public int goldenCircleCount = 0;
	public float averageScore = 0f;
	public int highestSpeed = 0;

	public bool connectedToGPGS = false;
	public bool askedForRating = false;
	public int winCount = 0;
	public int loseCount = 0;
	public int watchedAdCount = 0;
	public short userSince = 0;
	public short lastVersion = 0;
	public bool soundOn = false;
	/// <summary>
	/// Null until filled, so readers must handle a missing score array.
	/// </summary>
	public int[] scoreArray = null;
	public int lastDayPlayed = 0;
	public int consecutiveDays = 0;
	public bool likedOnFacebook = false;
	public bool followedOnTwitter = false;
	public bool baccaratInstalled = false;
	public bool blackjackInstalled = false;
	public bool reviewed = false;
	public bool neverSeenPowerUp = false;
	public bool newControls = true;
	public bool effectsEnabled = true;
	public int selectedBirdIndex = 0;
	public int selectedBirdID = 0;
	/// <summary>
	/// Starts null rather than empty; code reading unlocked birds must create or check it first.
	/// </summary>
	public List<sbyte> unlockedBirds = null;
	public bool doesntWantGPGS = false;
	public sbyte volume = 0;
	/// <summary>
	/// A fresh objective starts with zero and empty values rather than null, so it can be read
	/// without a null check.
	/// </summary>
	public DataScript.Objective currentObjective = new DataScript.Objective(0, string.Empty, false, false, 0, 0, 0);

	public PlayerData()
	{
		
	}
}

/// <summary>
/// Adds optimizeResolution and bypassHolidayMode to the older layout; other fields keep their names
/// and types.
/// </summary>
[Serializable]
class PlayerData013 
{
	public int coins = 0;
	public int highScore = 0;
	public int level = 1;
	public int dailyBest = 0;
	public int bestCombo = 0;
	public int roundCount = 0;
	public int goldenCircleCount = 0;
	public float averageScore = 0f;
	public int highestSpeed = 0;

	public bool connectedToGPGS = false;
	public bool askedForRating = false;
	public int winCount = 0;
	public int loseCount = 0;
	public int watchedAdCount = 0;
	public short userSince = 0;
	public short lastVersion = 0;
	public bool soundOn = false;
	public int[] scoreArray = null;
	public int lastDayPlayed = 0;
	public int consecutiveDays = 0;
	public bool likedOnFacebook = false;
	public bool followedOnTwitter = false;
	public bool baccaratInstalled = false;
	public bool blackjackInstalled = false;
	public bool reviewed = false;
	public bool neverSeenPowerUp = false;
	public bool newControls = true;
	public bool effectsEnabled = true;
	public int selectedBirdIndex = 0;
	public int selectedBirdID = 0;
	public List<sbyte> unlockedBirds = null;
	public DataScript.Objective currentObjective = new DataScript.Objective(0, string.Empty, false, false, 0, 0, 0);
    public bool doesntWantGPGS = false;
    public bool optimizeResolution = false;
    public bool bypassHolidayMode = false;
    public sbyte volume = 0;

	public PlayerData013()
	{
		
	}
}

/// <summary>
/// Current save layout; adds bird specialties and the timer and hazard high scores on top of the
/// 013 fields.
/// </summary>
[Serializable]
class PlayerData014
{
    public int coins = 0;
    public int highScore = 0;
    public int level = 1;
    public int dailyBest = 0;
    public int bestCombo = 0;
    public int roundCount = 0;
    public int goldenCircleCount = 0;
    public float averageScore = 0f;
    public int highestSpeed = 0;

    public bool connectedToGPGS = false;
    public bool askedForRating = false;
    public int winCount = 0;
    public int loseCount = 0;
    public int watchedAdCount = 0;
    public short userSince = 0;
    public short lastVersion = 0;
    public bool soundOn = false;
    public int[] scoreArray = null;
    public int lastDayPlayed = 0;
    public int consecutiveDays = 0;
    public bool likedOnFacebook = false;
    public bool followedOnTwitter = false;
    public bool baccaratInstalled = false;
    public bool blackjackInstalled = false;
    public bool reviewed = false;
    public bool neverSeenPowerUp = false;
    public int selectedBirdIndex = 0;
    public int selectedBirdID = 0;
    public List<sbyte> unlockedBirds = null;
    public bool doesntWantGPGS = false;
    public sbyte volume = 0;
    public bool optimizeResolution = false;
    public bool bypassHolidayMode = false;

    /// <summary>
    /// Defaults to true, so a save lacking this field reads as specialties on.
    /// </summary>
    public bool birdSpecialties = true;
    public int highScoreTimer = 0;
    public int highScoreHazard = 0;
    public bool effectsEnabled = true;

    public bool newControls = true;
    public DataScript.Objective currentObjective = new DataScript.Objective(0, string.Empty, false, false, 0, 0, 0);

    public PlayerData014()
	{
		
	}
}

/// <summary>
/// Compact network message: position and rotation fit in a signed byte each (-128 to 127), score in
/// 0 to 65535.
/// </summary>
[Serializable]
class MessageRTMP
{
	public sbyte posX = 0;
	public sbyte posY = 0;
	public sbyte rotZ = 0;
	public ushort score = 0;
	public bool finished = false;

	public MessageRTMP()
	{

	}
}
#endregion

/// <summary>
/// The game's data and central services, on the object tagged "DataObject" in scene "Start" and kept
/// across scene loads: the live copy of the save (statics named as in PlayerData014), days and the
/// daily bonus, coins and birds, the circle spawner and patterns, objectives, ads, sign-in and the
/// two-player match.
/// </summary>
public class DataScript : MonoBehaviour {

	[Serializable]
	public class Bird {
		public sbyte id;
		public string name;
		public int price;						// 0 free, -1 unlocked by a condition (conditionStrings)
		public Ability ability;
		public bool unlocked;
		public bool offeredUnlock;
		public int onTrial;						// rounds left on trial (Leaf.SetBirdForTrial sets 2)
		public string[] conditionStrings;
		public AudioClip sound;
		public Color bodyColor, headColor, wingColor, tailColor, beakColor, legColor, eyeColor;
		public Color[] hairColors;
		public Sprite bodySprite, headSprite, wingSprite, tailSprite, beakUpperSprite, beakLowerSprite, legSprite, eyeSprite;
	}

	[Serializable]
	public class Objective {
		public int order;
		public string description;
		public bool completed;
		public bool prizeCollected;
		public int increment;
		public int incrementRequirement;
		public int prize;

		public Objective (int order, string description, bool completed, bool prizeCollected, int increment, int incrementRequirement, int prize) {
			this.order = order;
			this.description = description;
			this.completed = completed;
			this.prizeCollected = prizeCollected;
			this.increment = increment;
			this.incrementRequirement = incrementRequirement;
			this.prize = prize;
		}
	}

	public enum Ability {
		BallBigger, BallSlower, BetterManeuver, Bigger, BombOrDeath, ComboWindowLonger, DiveDouble, Faster, FlyHigh,
		LinkedMovement, Loop, MagnetPower, MoreAcceleration, PointPerSecond, PowerUpMore, PowerUpNoFade, PowerUpTimeLonger,
		Rage, RandomPowerUp, Shield, SlowerUnderwater, StageUpBomb, TeleportPump, TimeSlower, TimeWarp
	}

	public enum GameMode { Classic, Timer, Hazard, Free }

	public enum GameStatus { PlayingSinglePlayerGame, AtGameOverScreen }

	public static DataScript instance;

	// The save (PlayerData014 fields), live.
	public static int coins, highScore, highScoreTimer, highScoreHazard, dailyBest, bestCombo, roundCount, level = 1, winCount;
	public static int userSince, lastVersion, consecutiveDays, selectedBirdIndex, selectedBirdID;
	public static bool soundOn, likedOnFacebook, followedOnTwitter, baccaratInstalled, blackjackInstalled, reviewed, askedForRating;
	public static bool bypassHolidayMode, birdSpecialties = true, effectsEnabled = true, newControls = true;
	public static sbyte volume;
	public static List<sbyte> unlockedBirds = new List<sbyte>();
	public Objective currentObjective;
	public Bird currentBird;

	// State of this run.
	public static GameMode gameMode;
	public static GameStatus gameStatus;
	public static bool saving, loading, christmas, pendingDailyBonus, firstTimePlaying, meetingFirstTime, supportsMobileBlur;
	public static bool objectiveUnlockedThisRound, sharedThisRound, matchInProgress, dontQuit;
	public static int roundsToday, sessionBest, daysSinceLastLaunch, doubleCoinTimer, justUnlocked = -1, syncing, lastHeardFromOppo;
	public static float realDeltaTime;

	// Panels (set by the panels themselves).
	public static GameObject panelCurrent, panelCurrentRoot, panelLast, currentCoinIndicator;

	// Circles.
	public static Leaf leafScript;
	public static float currentInterval, additiveInterval, yLimit = 5f;
	public static int patternUnderway = -1, patternExecuteScore;
	public static float patternTimeFactor = 1f, additivePatternInterval;

	// Match.
	public static GameObject currentOpponent;
	public static OpponentMovement currentOpponentMovement;
	public static TextMeshProUGUI opponentScore;
	public static RectTransform opponentScoreRT;
	public static Participant oppo;

	// Inspector data of scene "Start".
	public Bird[] birds;
	public Pattern[] patterns;
	public Sprite[] giftSprites;
	public Sprite[] offerIcons;
	public GameObject opponent;				// prefab of the opponent's bird (SpriteRenderer, OpponentMovement)
	public GameObject shareCamera;
	public bool loggingEnabled;
	public List<GameObject> textPool = new List<GameObject>();
	public List<GameObject> powerUpSpritePool = new List<GameObject>();

	const short currentVersion = 15;
	const string saveFile = "/playerInfo.dat";
	const string cloudName = "PlayerData";

	PlayerData014 saveData;					// carries the save fields no script reads
	bool patternStarted;
	int patternRun, invitationCount;
	float coinClock, oppoClock, moveClock;

	static readonly string[] chatLines = { "Good game.", "Nice!", "Oops.", "Haha!", "Thanks.", "Gotta go." };
	static readonly string[] adTags = { "Standard", "Double", "Rewind", "Trial", "Unlock" };

	/// <summary>
	/// One objective: the event it counts, what the player reads, the amount needed and the prize in
	/// coins. reach: the largest single value counts (a combo of 5); otherwise the values add up (an
	/// event of value 0 counts 1). inOneRound: the sum starts again each round (RefreshProgress).
	/// </summary>
	class Goal {
		public string eventName, description;
		public int requirement, prize;
		public bool reach, inOneRound;
		public Goal (string eventName, string description, int requirement, int prize, bool reach = false, bool inOneRound = false) {
			this.eventName = eventName; this.description = description; this.requirement = requirement; this.prize = prize;
			this.reach = reach; this.inOneRound = inOneRound;
		}
	}

	// Objective n (order) is goals[n - 1]; orders 1 to 29, as PanelInGame expects.
	static readonly Goal[] goals = {
		new Goal ("collect", "Catch 10 circles", 10, 25),
		new Goal ("combo", "Make a 3x combo", 3, 25, true),
		new Goal ("survive", "Survive for 30 seconds", 30, 30, true),
		new Goal ("score", "Score 50 points in one round", 50, 30, false, true),
		new Goal ("cloudHigh", "Catch a circle up in the clouds", 1, 35),
		new Goal ("splashWater", "Dive into the water 5 times", 5, 35),
		new Goal ("justInTime", "Catch a circle just before the water", 1, 40),
		new Goal ("powerUpMagnet", "Catch a magnet", 1, 40),
		new Goal ("kamikaze", "Catch a circle diving straight down", 1, 45),
		new Goal ("collect", "Catch 100 circles", 100, 45),
		new Goal ("comboUnderwater", "Make a 2x combo underwater", 2, 50, true),
		new Goal ("powerUpMultiply", "Catch 3 multipliers", 3, 50),
		new Goal ("quintuple", "Make a 5x combo", 1, 55),
		new Goal ("loop", "Fly 3 loops", 3, 55),
		new Goal ("crescent", "Catch 3 circles in one turn", 1, 60),
		new Goal ("survive", "Survive for 90 seconds", 90, 60, true),
		new Goal ("scoreUnderwater", "Score 20 points underwater in one round", 20, 65, false, true),
		new Goal ("powerUpBomb", "Catch 2 bombs", 2, 65),
		new Goal ("javelin", "Make a javelin", 1, 70),
		new Goal ("combo", "Make an 8x combo", 8, 70, true),
		new Goal ("score", "Score 150 points in one round", 150, 75, false, true),
		new Goal ("powerUpIce", "Catch 2 ice circles", 2, 75),
		new Goal ("travel", "Fly 500 meters in one round", 500, 80, true),
		new Goal ("bestScore", "Beat your best score", 1, 80),
		new Goal ("powerUpShield", "Catch 3 shields", 3, 85),
		new Goal ("highSpeed", "Reach a speed of 20", 20, 90, true),
		new Goal ("collect", "Catch 1000 circles", 1000, 100),
		new Goal ("score", "Score 300 points in one round", 300, 120, false, true),
		new Goal ("combo", "Make a 12x combo", 12, 150, true),
	};

	void Awake () {
		if (instance != null && instance != this) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
		PlayGamesPlatform.Activate ();
		HZIncentivizedAd.SetDisplayListener (OnAdDisplay);
		HZIncentivizedAd.Fetch ();
		foreach (string tag in adTags) {
			HZIncentivizedAd.Fetch (tag);
		}
		Load ();
		CheckForDailyBonus ();
	}

	void Update () {
		realDeltaTime = Time.unscaledDeltaTime;

		// The double-coin boost counts down in seconds of real time.
		if (doubleCoinTimer > 0) {
			coinClock += realDeltaTime;
			if (coinClock >= 1f) {
				coinClock -= 1f;
				doubleCoinTimer--;
				if (currentCoinIndicator != null && currentCoinIndicator.GetComponent<ButtonCoin> ()) {
					currentCoinIndicator.GetComponent<ButtonCoin> ().SetTimer ();
				}
			}
		} else {
			coinClock = 0f;
		}

		if (matchInProgress) {
			// Seconds since the opponent was last heard (RTMPListener resets it); after 5 the
			// opponent's avatar shows its disconnected tag.
			oppoClock += realDeltaTime;
			if (oppoClock >= 1f) {
				oppoClock -= 1f;
				lastHeardFromOppo++;
				GameObject avatar = GameObject.FindGameObjectWithTag ("OpponentAvatarMask");
				if (lastHeardFromOppo == 5 && avatar != null) {
					avatar.GetComponent<Avatar> ().disconnectedTag.SetActive (true);
				}
			}
			// The bird's place goes to the opponent five times a second while it flies.
			moveClock += realDeltaTime;
			if (moveClock >= 0.2f && !PanelInGame.gameOver) {
				moveClock = 0f;
				RTMPListener.SendMessage ('M');
			}
		}

		SpawnCircles ();
	}

	/// <summary>
	/// Sent by Unity as the app goes to the background (true) and comes back (false): back from it,
	/// the round pauses with the RESUME/QUIT dialog.
	/// </summary>
	void OnApplicationPause (bool pauseStatus) {
		if (!pauseStatus && Camera.main != null && Camera.main.GetComponent<MainCamera> () != null) {
			PanelInGame.onAppResume = true;
			Camera.main.GetComponent<MainCamera> ().Pause ();
		}
	}

	#region SAVE
	string SavePath () {
		return Application.persistentDataPath + saveFile;
	}

	/// <summary>
	/// Loads the save in any of its layouts, or starts a fresh game when there is none.
	/// </summary>
	void Load () {
		loading = true;
		PlayerData014 data = null;
		if (File.Exists (SavePath ())) {
			try {
				BinaryFormatter bf = new BinaryFormatter ();
				using (FileStream file = File.Open (SavePath (), FileMode.Open)) {
					data = Upgrade (bf.Deserialize (file));
				}
			} catch (Exception e) {
				Debug.LogWarning ("The save could not be read, starting a fresh game: " + e.Message);
			}
		}
		if (data == null) {
			data = new PlayerData014 ();
			data.userSince = currentVersion;
			data.lastVersion = currentVersion;
			data.volume = 5;
			data.soundOn = true;
			data.unlockedBirds = new List<sbyte> ();
			foreach (Bird bird in birds) {
				if (bird.price == 0) {
					data.unlockedBirds.Add (bird.id);
				}
			}
			data.selectedBirdID = birds.Length > 0 ? birds[0].id : 0;
			meetingFirstTime = true;
		}
		Apply (data);
		loading = false;
	}

	/// <summary>
	/// A save in the current layout as it is; an older one (PlayerData013, PlayerData) copied field by
	/// field into a fresh PlayerData014, so each field it lacks keeps the layout's default.
	/// </summary>
	static PlayerData014 Upgrade (object saved) {
		if (saved is PlayerData014) {
			return (PlayerData014)saved;
		}
		if (!(saved is PlayerData013) && !(saved is PlayerData)) {
			return null;
		}
		PlayerData014 data = new PlayerData014 ();
		foreach (FieldInfo field in typeof(PlayerData014).GetFields ()) {
			FieldInfo old = saved.GetType ().GetField (field.Name);
			if (old != null && old.FieldType == field.FieldType) {
				field.SetValue (data, old.GetValue (saved));
			}
		}
		return data;
	}

	void Apply (PlayerData014 data) {
		saveData = data;
		coins = data.coins;
		highScore = data.highScore;
		highScoreTimer = data.highScoreTimer;
		highScoreHazard = data.highScoreHazard;
		dailyBest = data.dailyBest;
		bestCombo = data.bestCombo;
		roundCount = data.roundCount;
		level = data.level;
		winCount = data.winCount;
		userSince = data.userSince;
		lastVersion = data.lastVersion;
		soundOn = data.soundOn;
		consecutiveDays = data.consecutiveDays;
		likedOnFacebook = data.likedOnFacebook;
		followedOnTwitter = data.followedOnTwitter;
		baccaratInstalled = data.baccaratInstalled;
		blackjackInstalled = data.blackjackInstalled;
		reviewed = data.reviewed;
		askedForRating = data.askedForRating;
		volume = data.volume;
		bypassHolidayMode = data.bypassHolidayMode;
		birdSpecialties = data.birdSpecialties;
		effectsEnabled = data.effectsEnabled;
		newControls = data.newControls;
		unlockedBirds = data.unlockedBirds ?? new List<sbyte> ();
		currentObjective = data.currentObjective ?? new Objective (0, string.Empty, false, false, 0, 0, 0);

		foreach (Bird bird in birds) {
			if (bird.price == 0 && !unlockedBirds.Contains (bird.id)) {
				unlockedBirds.Add (bird.id);
			}
			bird.unlocked = unlockedBirds.Contains (bird.id);
		}
		// The bird is found by its id; the saved index is used only when the id is unknown.
		selectedBirdIndex = Mathf.Clamp (data.selectedBirdIndex, 0, Mathf.Max (birds.Length - 1, 0));
		for (int i = 0; i < birds.Length; i++) {
			if (birds[i].id == data.selectedBirdID) {
				selectedBirdIndex = i;
			}
		}
		if (birds.Length > 0) {
			selectedBirdID = birds[selectedBirdIndex].id;
			currentBird = birds[selectedBirdIndex];
		}

		firstTimePlaying = roundCount == 0;
		// The holiday season is December.
		christmas = DateTime.Now.Month == 12 && !bypassHolidayMode;
		if (currentObjective.order == 0) {
			RequestObjective (1);
		}
	}

	/// <summary>
	/// Writes the save at the end of the next frame, so several changes in one frame make one write.
	/// </summary>
	public void Save () {
		if (saving) {
			return;
		}
		saving = true;
		StartCoroutine (SaveSoon ());
	}

	IEnumerator SaveSoon () {
		yield return null;
		SaveImmediate ();
	}

	/// <summary>
	/// Writes the save now; while signed in, the same bytes go to the cloud copy too.
	/// </summary>
	public void SaveImmediate () {
		PlayerData014 data = saveData;
		data.coins = coins;
		data.highScore = highScore;
		data.highScoreTimer = highScoreTimer;
		data.highScoreHazard = highScoreHazard;
		data.dailyBest = dailyBest;
		data.bestCombo = bestCombo;
		data.roundCount = roundCount;
		data.level = level;
		data.winCount = winCount;
		data.userSince = (short)userSince;
		data.lastVersion = (short)lastVersion;
		data.soundOn = soundOn;
		data.consecutiveDays = consecutiveDays;
		data.likedOnFacebook = likedOnFacebook;
		data.followedOnTwitter = followedOnTwitter;
		data.baccaratInstalled = baccaratInstalled;
		data.blackjackInstalled = blackjackInstalled;
		data.reviewed = reviewed;
		data.askedForRating = askedForRating;
		data.selectedBirdIndex = selectedBirdIndex;
		data.selectedBirdID = selectedBirdID;
		data.unlockedBirds = unlockedBirds;
		data.volume = volume;
		data.bypassHolidayMode = bypassHolidayMode;
		data.birdSpecialties = birdSpecialties;
		data.effectsEnabled = effectsEnabled;
		data.newControls = newControls;
		data.currentObjective = currentObjective;

		BinaryFormatter bf = new BinaryFormatter ();
		MemoryStream stream = new MemoryStream ();
		bf.Serialize (stream, data);
		File.WriteAllBytes (SavePath (), stream.ToArray ());
		if (Social.localUser.authenticated) {
			PlayGamesPlatform.Instance.SavedGame.Write (cloudName, stream.ToArray ());
		}
		saving = false;
		if (loggingEnabled) {
			Debug.Log ("Saved.");
		}
	}

	/// <summary>
	/// Replaces the progress with the cloud copy; syncing while it runs.
	/// </summary>
	void RestoreFromCloud () {
		syncing++;
		PlayGamesPlatform.Instance.SavedGame.Read (cloudName, (bool found, byte[] bytes) => {
			PlayerData014 data = null;
			if (found) {
				try {
					data = Upgrade (new BinaryFormatter ().Deserialize (new MemoryStream (bytes)));
				} catch (Exception e) {
					Debug.LogWarning ("The cloud copy could not be read: " + e.Message);
				}
			}
			if (data != null) {
				loading = true;
				Apply (data);
				loading = false;
				SaveImmediate ();
				EarnCoin (0, false);
				ShowToast ("Your progress has been restored.");
			} else {
				ShowToast ("There is no saved progress to restore.");
			}
			syncing--;
		});
	}
	#endregion

	#region DAYS
	public static int GetCurrentDay () {
		return (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay);
	}

	/// <summary>
	/// On the first call of a new day: the daily bonus waits, the streak of days goes on (or starts
	/// again at 1 after a missed day), and the day's rounds and best start over.
	/// </summary>
	public static void CheckForDailyBonus () {
		christmas = DateTime.Now.Month == 12 && !bypassHolidayMode;
		int today = GetCurrentDay ();
		int lastDay = instance.saveData.lastDayPlayed;
		if (today <= lastDay) {
			return;
		}
		daysSinceLastLaunch = lastDay > 0 ? today - lastDay : 0;
		consecutiveDays = today - lastDay == 1 ? consecutiveDays + 1 : 1;
		pendingDailyBonus = true;
		roundsToday = 0;
		dailyBest = 0;
		instance.saveData.lastDayPlayed = today;
		instance.Save ();
	}
	#endregion

	#region COINS AND BIRDS
	/// <summary>
	/// Shows a change of coins on the current coin indicator; with add, the amount is also added (a
	/// negative one spends) and saved.
	/// </summary>
	public void EarnCoin (int amount, bool add = true) {
		// While double coins run, a gain counts twice (ButtonCoin shows it as "2 x"; Ground already
		// doubled the round's coins it added).
		if (amount > 0 && doubleCoinTimer > 0) {
			amount *= 2;
		}
		if (add) {
			coins += amount;
			Save ();
		}
		if (currentCoinIndicator == null) {
			return;
		}
		ButtonCoin buttonCoin = currentCoinIndicator.GetComponent<ButtonCoin> ();
		PanelCoin panelCoin = currentCoinIndicator.GetComponent<PanelCoin> ();
		if (buttonCoin) {
			buttonCoin.SetCoins (coins);
			buttonCoin.EarnCoins (amount);
		} else if (panelCoin) {
			panelCoin.SetCoins (coins);
			panelCoin.EarnCoins (amount);
		}
	}

	/// <summary>
	/// Unlocks the bird of that id once: marked, listed, justUnlocked set to its index, saved and
	/// announced.
	/// </summary>
	public void UnlockBird (int id) {
		for (int i = 0; i < birds.Length; i++) {
			if (birds[i].id != id) {
				continue;
			}
			if (birds[i].unlocked && unlockedBirds.Contains (birds[i].id)) {
				return;
			}
			birds[i].unlocked = true;
			if (!unlockedBirds.Contains (birds[i].id)) {
				unlockedBirds.Add (birds[i].id);
			}
			justUnlocked = i;
			Save ();
			ShowToast ("You unlocked <b>" + birds[i].name + "</b>!", 0, (sbyte)i);
			return;
		}
	}

	/// <summary>
	/// As each round starts: a bird on trial has one round less, and when its trial ends the player's
	/// own bird (selectedBirdID) comes back.
	/// </summary>
	public void CheckForTrial () {
		for (int i = 0; i < birds.Length; i++) {
			if (birds[i].onTrial <= 0) {
				continue;
			}
			birds[i].onTrial--;
			if (birds[i].onTrial == 0) {
				for (int j = 0; j < birds.Length; j++) {
					if (birds[j].id == selectedBirdID) {
						selectedBirdIndex = j;
					}
				}
				if (leafScript != null) {
					leafScript.SetBird (selectedBirdIndex);
				}
			}
		}
	}

	/// <summary>
	/// Called once as each round ends (Ground.GameOver, or leaving a round for the menu), so the round
	/// is counted here, then the rank is worked out from the saved stats.
	/// </summary>
	public static void CalculateRank () {
		roundCount++;
		roundsToday++;
		firstTimePlaying = false;
		int oldLevel = level;
		// A rank for every 50 best points (all modes), 20 rounds and 5 wins, from 1 to 99.
		level = Mathf.Clamp (1 + (highScore + highScoreTimer + highScoreHazard) / 50 + roundCount / 20 + winCount / 5, 1, 99);
		if (level > oldLevel && Camera.main != null && Camera.main.GetComponent<MainCamera> () != null) {
			Camera.main.GetComponent<MainCamera> ().ShowRankToast ("RANK UP!\nYou are now <b>rank " + level + "</b>.");
		}
		instance.Save ();
	}

	public static bool AppInstalled (string package) {
		return AndroidJavaObject.installedApps.Contains (package);
	}

	public static Color SetAlpha (Color color, float alpha) {
		return new Color (color.r, color.g, color.b, alpha);
	}

	public string GetExternalPath () {
		string path = Path.Combine (Application.persistentDataPath, "Pictures");
		Directory.CreateDirectory (path);
		return path;
	}

	static void ShowToast (string message, int intent = 0, sbyte birdIndex = -1) {
		if (Camera.main != null && Camera.main.GetComponent<MainCamera> () != null) {
			Camera.main.GetComponent<MainCamera> ().ShowToast (message, intent, birdIndex);
		}
	}
	#endregion

	#region CIRCLES
	/// <summary>
	/// A round runs while the bird flies with the in-game panel up; in a match the circles keep coming
	/// after our own fall, for the opponent.
	/// </summary>
	bool RoundRunning () {
		return leafScript != null && leafScript.gameObject.activeInHierarchy && !leafScript.freeze &&
			PanelInGame.instance != null && PanelInGame.instance.UIStatus && (!PanelInGame.gameOver || matchInProgress);
	}

	/// <summary>
	/// The next normal circle comes at currentInterval + additiveInterval of the bird's round time; a
	/// waiting pattern takes its turn additivePatternInterval earlier (Leaf moves both when it asks
	/// for one). The first round has only the tutorial circle.
	/// </summary>
	void SpawnCircles () {
		if (!RoundRunning ()) {
			return;
		}
		float roundTime = leafScript.time;
		if (leafScript.createdCircleCount == 0) {
			additivePatternInterval = 0f;
		}
		if (firstTimePlaying && !matchInProgress) {
			if (leafScript.createdCircleCount == 0) {
				SpawnCircle (0, 0, -1, roundTime, 0f, true);
			}
			return;
		}
		float next = currentInterval + additiveInterval;
		if (patternUnderway > -1 && !patternStarted && roundTime >= next + additivePatternInterval) {
			patternStarted = true;
			additivePatternInterval = 0f;
			StartCoroutine (RunPattern (patternUnderway));
		}
		if (roundTime >= next) {
			// The gap is the bird's createInterval, shorter by a tenth each stage (fixed in a match).
			int stage = matchInProgress ? 1 : leafScript.level;
			currentInterval = roundTime + leafScript.createInterval / (1f + 0.1f * (stage - 1));
			additiveInterval = 0f;
			CreateCircle (false, 0f, 0f);
		}
	}

	/// <summary>
	/// powerUp: a random power-up circle at (x, y) in the world. Otherwise the next normal circle,
	/// which places itself at the top (Circle.SetValues); x and y are not used.
	/// </summary>
	public void CreateCircle (bool powerUp, float x, float y) {
		if (leafScript == null) {
			return;
		}
		if (powerUp) {
			GameObject[] kinds = { leafScript.longCircleInstance, leafScript.shortCircleInstance, leafScript.slowCircleInstance,
				leafScript.fastCircleInstance, leafScript.magnetCircleInstance, leafScript.multiplyCircleInstance, leafScript.bombCircleInstance,
				leafScript.windCircleInstance, leafScript.iceCircleInstance, leafScript.pointCircleInstance, leafScript.shieldCircleInstance };
			GameObject kind = kinds[Random.Range (0, kinds.Length)];
			if (kind != null) {
				Instantiate (kind, new Vector3 (x, y, 0.1f), Quaternion.identity);
			}
			return;
		}
		// In a match both players draw the same circle from its number.
		if (matchInProgress) {
			Random.seed = leafScript.createdCircleCount + 1;
		}
		int type = CircleType (matchInProgress ? 1 : leafScript.level);
		SpawnCircle (type, Random.Range (-85, 86), -1, leafScript.time, 0f, false);
	}

	/// <summary>
	/// Red circles grow more frequent with the stage (more in Hazard mode), guided reds from
	/// stage 4, black timer circles from stage 6, double circles from stage 3, a rare gold one; Free
	/// (calm) mode has no hazards.
	/// </summary>
	static int CircleType (int stage) {
		int roll = Random.Range (0, 100);
		bool calm = gameMode == GameMode.Free;
		int red = calm ? 0 : Mathf.Min (5 + 3 * stage, 35) + (gameMode == GameMode.Hazard ? 15 : 0);
		if (roll < red) {
			return stage >= 4 && roll % 4 == 0 ? 4 : 1;
		}
		if (!calm && stage >= 6 && roll < red + 5) {
			return 5;
		}
		if (roll >= 98) {
			return 2;
		}
		if (stage >= 3 && roll >= 90) {
			return 3;
		}
		return 0;
	}

	/// <summary>
	/// A circle of that type (0 yellow, 1 red, 2 gold, 3 double, 4 guided, 5 black): a pooled one of
	/// the same type when there is one (only 0 and 1 are pooled), else a new one from the bird's
	/// prefabs. posInt is its place across the screen (-100 to 100); a pattern circle keeps its speed.
	/// </summary>
	void SpawnCircle (int type, int posInt, sbyte patternIndex, float timeStamp, float speed, bool first) {
		GameObject circle = null;
		foreach (GameObject pooled in leafScript.circlePool) {
			if (pooled != null && pooled.GetComponent<Circle> ().type == type) {
				circle = pooled;
				break;
			}
		}
		bool fromPool = circle != null;
		if (fromPool) {
			leafScript.circlePool.Remove (circle);
		} else {
			GameObject[] prefabs = { leafScript.yellowCircleInstance, leafScript.redCircleInstance, leafScript.goldCircleInstance,
				leafScript.doubleCircleInstance, leafScript.redGuidedCircleInstance, leafScript.blackCircleInstance };
			circle = (GameObject)Instantiate (prefabs[type], Vector3.up * (yLimit + 15f), Quaternion.identity);
		}
		Circle script = circle.GetComponent<Circle> ();
		script.pooled = false;
		script.type = type;
		script.firstCircle = first;
		script.circleCount = ++leafScript.createdCircleCount;
		script.posInt = posInt;
		script.patternIndex = patternIndex;
		script.timeStamp = timeStamp;
		if (patternIndex > -1) {
			script.speed = speed;
		}
		// A new circle sets itself up in its Start; a pooled one is set up again here.
		if (fromPool) {
			script.SetValues ();
			script.SetColor ();
		}
	}

	/// <summary>
	/// Leaf asks for a pattern (allowed at its stage); it starts in the spawner's next turn.
	/// </summary>
	public void ExecutePattern (int index) {
		patternExecuteScore = leafScript.score;
		// Both players of a match must see the same circles, so there are no patterns in a match.
		if (matchInProgress || patternUnderway > -1) {
			return;
		}
		patternUnderway = index;
		patternStarted = false;
		// Patterns run a tenth faster each stage.
		patternTimeFactor = 1f + 0.1f * (leafScript.level - 1);
	}

	IEnumerator RunPattern (int index) {
		int run = ++patternRun;
		Pattern pattern = patterns[index];
		for (int i = 0; i < pattern.positions.Length; i++) {
			if (pattern.delays != null && i < pattern.delays.Length) {
				yield return new WaitForSeconds (pattern.delays[i] / patternTimeFactor);
			}
			if (run != patternRun || patternUnderway != index || !RoundRunning () || PanelInGame.gameOver) {
				yield break;
			}
			Vector2 point = pattern.positions[i];
			if (pattern.powerUps != null && i < pattern.powerUps.Length && pattern.powerUps[i]) {
				float x = Camera.main.ScreenToWorldPoint (Vector3.right * 0.5f * (point.x + 1f) * Screen.width).x;
				CreateCircle (true, x, yLimit + point.y);
			} else {
				float speed = Mathf.Clamp (leafScript.score / 100f + 1f, 1f, 4f) * patternTimeFactor;
				// A later time stamp starts the circle point.y higher (Circle.SetValues).
				SpawnCircle (0, Mathf.RoundToInt (point.x * 100f), (sbyte)index, leafScript.time + point.y / speed, speed, false);
			}
		}
		patternUnderway = -1;
	}
	#endregion

	#region OBJECTIVES
	static Goal GoalOf (Objective objective) {
		if (objective == null || objective.order < 1 || objective.order > goals.Length) {
			return null;
		}
		return goals[objective.order - 1];
	}

	/// <summary>
	/// Advances the current objective when it counts this event; completing it shows a toast.
	/// </summary>
	public void FireEvent (string eventName, int value) {
		Goal goal = GoalOf (currentObjective);
		if (goal == null || currentObjective.completed || goal.eventName != eventName || value < 0) {
			return;
		}
		if (goal.reach) {
			currentObjective.increment = Mathf.Max (currentObjective.increment, value);
		} else {
			currentObjective.increment += Mathf.Max (value, 1);
		}
		if (currentObjective.increment >= currentObjective.incrementRequirement) {
			currentObjective.completed = true;
			objectiveUnlockedThisRound = true;
			ShowToast ("<b>OBJECTIVE " + currentObjective.order + " COMPLETE!</b>\n<i>" + currentObjective.description + "</i>", 10);
			Save ();
		}
	}

	/// <summary>
	/// At the end of a round: an objective to be done in one round starts over if it was not done.
	/// </summary>
	public void RefreshProgress () {
		Goal goal = GoalOf (currentObjective);
		if (goal != null && goal.inOneRound && !currentObjective.completed) {
			currentObjective.increment = 0;
		}
	}

	/// <summary>
	/// Makes the objective of that order current; past the last one, a finished placeholder.
	/// </summary>
	public void RequestObjective (int order) {
		if (order >= 1 && order <= goals.Length) {
			Goal goal = goals[order - 1];
			currentObjective = new Objective (order, goal.description, false, false, 0, goal.requirement, goal.prize);
		} else {
			currentObjective = new Objective (order, string.Empty, true, true, 0, 0, 0);
		}
		if (saveData != null && !loading) {
			Save ();
		}
	}
	#endregion

	#region ADS AND SIGN-IN
	/// <summary>
	/// Shows a rewarded ad; the reward comes when it was watched to the end (OnAdDisplay).
	/// </summary>
	public void ShowAd (string tag) {
		if (!HZIncentivizedAd.IsAvailable (tag)) {
			HZIncentivizedAd.Fetch (tag);
			ShowToast ("No video is available right now. Please try again later.");
			return;
		}
		HZIncentivizedAd.Show (tag);
	}

	/// <summary>
	/// "Standard" pays coins, "Double" starts double coins, "Rewind" lets the round go on; "Trial" and
	/// "Unlock" pay nothing more (ButtonBonus starts the trial or unlocks the bird itself).
	/// </summary>
	void OnAdDisplay (string state, string tag) {
		if (state == "incentivized_result_complete") {
			if (tag == "Standard") {
				EarnCoin (25);
			} else if (tag == "Double") {
				// Five minutes of double coins.
				doubleCoinTimer = 300;
				if (currentCoinIndicator != null && currentCoinIndicator.GetComponent<ButtonCoin> ()) {
					currentCoinIndicator.GetComponent<ButtonCoin> ().SetTimer ();
				}
				Save ();
			} else if (tag == "Rewind" && leafScript != null) {
				leafScript.panelRewind.GetComponent<PanelRewind> ().SetStatus (false, true);
				Time.timeScale = 1f;
			}
		} else if (state == "hide" || state == "failed") {
			HZIncentivizedAd.Fetch (tag);
		}
	}

	/// <summary>
	/// Signs in, then resumes what asked for it: 1 leaderboards, SignInReason.ACHIEVEMENTS
	/// achievements, 3/4/5 the match types of ButtonMultiplayer, 6 quests, 7 restore from the cloud.
	/// </summary>
	public void SignIn (int reason) {
		Social.localUser.Authenticate ((bool success) => {
			if (!success) {
				ShowToast ("Could not sign in. Please try again later.");
				return;
			}
			GetInvitationCount (0);
			switch (reason) {
			case 1:
				Social.ShowLeaderboardUI ();
				break;
			case SignInReason.ACHIEVEMENTS:
				Social.ShowAchievementsUI ();
				break;
			case 3:
			case 4:
			case 5:
				if (PanelMainMenu.instance) {
					PanelMainMenu.instance.SetForMultiplayer (true);
				}
				if (reason == 3) {
					CreateQuickMatchRTMP ();
				} else if (reason == 4) {
					CreateWithInvitationScreenRTMP ();
				} else {
					AcceptFromInboxRTMP ();
				}
				break;
			case 6:
				if (PanelMainMenu.instance) {
					PanelMainMenu.instance.questsButton.GetComponent<ButtonQuest> ().ViewQuests ();
				}
				break;
			case 7:
				RestoreFromCloud ();
				break;
			}
		});
	}
	#endregion

	#region MATCH
	public void CreateQuickMatchRTMP () {
		RTMPListener.SetState (1);
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame (1, 1, 0, new RTMPListener ());
	}

	public void CreateWithInvitationScreenRTMP () {
		RTMPListener.SetState (1);
		PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen (1, 1, 0, new RTMPListener ());
	}

	public void AcceptFromInboxRTMP () {
		RTMPListener.SetState (1);
		PlayGamesPlatform.Instance.RealTime.AcceptFromInbox (new RTMPListener ());
	}

	/// <summary>
	/// Accepts the first waiting invitation (the one the invitation toast showed).
	/// </summary>
	public void AcceptIncomingInvitation () {
		PlayGamesPlatform.Instance.RealTime.GetAllInvitations ((Invitation[] invitations) => {
			if (invitations.Length == 0) {
				return;
			}
			if (PanelMainMenu.instance) {
				PanelMainMenu.instance.SetForMultiplayer (true);
			}
			RTMPListener.SetState (1);
			PlayGamesPlatform.Instance.RealTime.AcceptInvitation (invitations[0].InvitationId, new RTMPListener ());
		});
	}

	/// <summary>
	/// After delay milliseconds, shows the number of waiting invitations on every InboxCounter; a new
	/// invitation also shows a toast that can accept it.
	/// </summary>
	public void GetInvitationCount (int delay) {
		StartCoroutine (GetInvitationCountAsync (delay));
	}

	IEnumerator GetInvitationCountAsync (int delay) {
		yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (delay / 1000f));
		if (!Social.localUser.authenticated) {
			yield break;
		}
		PlayGamesPlatform.Instance.RealTime.GetAllInvitations ((Invitation[] invitations) => {
			GameObject canvas = GameObject.FindGameObjectWithTag ("Canvas");
			if (canvas != null) {
				foreach (InboxCounter counter in canvas.GetComponentsInChildren<InboxCounter> (true)) {
					counter.SetInvitationCount (invitations.Length);
				}
			}
			if (invitations.Length > invitationCount && !matchInProgress) {
				ShowToast (invitations[0].Inviter.DisplayName.Split (' ')[0] + " invites you to a match!", 4);
			}
			invitationCount = invitations.Length;
		});
	}

	/// <summary>
	/// The room is connected (or both asked for a rematch): the opponent's bird, score and avatars are
	/// set up, our stats go out ('I') and a Classic round starts.
	/// </summary>
	public static void BeginRTMPMatch () {
		matchInProgress = true;
		RTMPListener.SetState (3);
		oppo = RTMPListener.GetOpponentRTMP ();
		lastHeardFromOppo = 0;

		if (currentOpponent == null) {
			currentOpponent = Instantiate (instance.opponent);
		}
		currentOpponentMovement = currentOpponent.GetComponent<OpponentMovement> ();
		currentOpponentMovement.die = false;
		currentOpponent.GetComponent<SpriteRenderer> ().color = Color.white;
		currentOpponentMovement.SetOpponentLeaf (0, 0, 0, false);

		GameObject score = GameObject.FindGameObjectWithTag ("OpponentScore");
		if (score != null) {
			opponentScore = score.GetComponent<TextMeshProUGUI> ();
			opponentScoreRT = score.GetComponent<RectTransform> ();
			opponentScore.text = "0";
		}
		foreach (string avatarTag in new string[] { "MyAvatarMask", "OpponentAvatarMask" }) {
			GameObject avatar = GameObject.FindGameObjectWithTag (avatarTag);
			if (avatar != null) {
				avatar.GetComponent<Avatar> ().rematchTag.SetActive (false);
				avatar.GetComponent<Avatar> ().disconnectedTag.SetActive (false);
			}
		}
		foreach (GameObject wreath in GameObject.FindGameObjectsWithTag ("Wreath")) {
			wreath.GetComponent<Image> ().enabled = false;
		}

		RTMPListener.SendMessage ('I');

		// The round starts as a Classic one from the menu would (ButtonSinglePlayer), or over again.
		if (PanelMainMenu.instance == null || PanelInGame.instance == null) {
			return;
		}
		if (PanelMainMenu.instance.UIStatus) {
			PanelMainMenu.instance.SetStatus (false);
		}
		PanelInGame.instance.Tapped ();
		if (PanelInGame.gameOver) {
			PanelInGame.instance.GameOver (false);
		}
		ButtonSinglePlayer start = PanelMainMenu.instance.singlePlayerButton.GetComponent<ButtonSinglePlayer> ();
		bool flying = start.leaf.activeSelf;
		start.OnClick (0);
		if (flying) {
			start.leaf.GetComponent<Leaf> ().Reset ();
		}
		PanelInGame.instance.SetStatus (true);
	}

	/// <summary>
	/// The opponent's stats from their 'I' message, shown on the opponent profile.
	/// </summary>
	public void SetOpponentStats (int opponentHighScore, int opponentWinCount, int opponentLevel) {
		GameObject canvas = GameObject.FindGameObjectWithTag ("Canvas");
		if (canvas == null) {
			return;
		}
		foreach (OpponentProfile profile in canvas.GetComponentsInChildren<OpponentProfile> (true)) {
			profile.SetStats (opponentHighScore, opponentWinCount, opponentLevel);
		}
	}

	public void BroadcastMyMessage (int index) {
		if (index >= 0 && index < chatLines.Length) {
			ShowChatBubble (true, chatLines[index]);
		}
	}

	public void BroadcastOpponentMessage (string message) {
		ShowChatBubble (false, message);
	}

	void ShowChatBubble (bool mine, string message) {
		GameObject canvas = GameObject.FindGameObjectWithTag ("Canvas");
		if (canvas == null) {
			return;
		}
		foreach (ChatBubble bubble in canvas.GetComponentsInChildren<ChatBubble> (true)) {
			if (bubble.mine == mine) {
				bubble.gameObject.SetActive (true);
				bubble.BroadcastChatMessage (message);
			}
		}
	}

	/// <summary>
	/// The wreath goes on the winner's avatar: ours for 1 (won), the opponent's for 2 (lost).
	/// </summary>
	public void GiveWreath (int result) {
		string winner = result == 1 ? "MyAvatarMask" : "OpponentAvatarMask";
		foreach (GameObject wreath in GameObject.FindGameObjectsWithTag ("Wreath")) {
			wreath.GetComponent<Image> ().enabled = wreath.transform.parent != null && wreath.transform.parent.gameObject.tag == winner;
		}
		// Saved at the end of the frame, so the win RTMPListener counts after this call is in it.
		Save ();
	}

	/// <summary>
	/// Asks for a rematch; it begins when the opponent has asked too. Without a match, a new quick
	/// match is looked for.
	/// </summary>
	public void Rematch () {
		if (!matchInProgress) {
			CreateQuickMatchRTMP ();
			return;
		}
		RTMPListener.SendMessage ('R');
		GameObject mine = GameObject.FindGameObjectWithTag ("MyAvatarMask");
		GameObject theirs = GameObject.FindGameObjectWithTag ("OpponentAvatarMask");
		if (mine != null) {
			mine.GetComponent<Avatar> ().rematchTag.SetActive (true);
		}
		if (theirs != null && theirs.GetComponent<Avatar> ().rematchTag.activeSelf) {
			BeginRTMPMatch ();
			RTMPListener.rematchCount++;
		}
	}

	/// <summary>
	/// Ends the match: the opponent's bird goes and the room is left (until RTMPListener.OnLeftRoom the
	/// game may not quit).
	/// </summary>
	public void DisposeMatch () {
		matchInProgress = false;
		if (currentOpponent != null) {
			Destroy (currentOpponent);
		}
		currentOpponent = null;
		currentOpponentMovement = null;
		if (RTMPListener.rtmpState != 0) {
			dontQuit = true;
			RTMPListener.SetState (-1);
			PlayGamesPlatform.Instance.RealTime.LeaveRoom ();
		}
	}
	#endregion
}
