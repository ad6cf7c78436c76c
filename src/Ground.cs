/*
 * Reacts when a circle leaves this object's 2D trigger from below it, and runs the game-over
 * sequence. OnTriggerExit2D starts OnTriggerExitAsync, which handles the circle by type. A first
 * circle is respawned above the screen with a retry prompt. Types 0 and 3 may call GameOver and
 * are reset in a match or in Timer mode, type 1 dies, and any other type is destroyed.
 * GameOverAsync lets the Leaf decide whether the round ends, then reports statistics, updates the
 * static best scores in DataScript, shows the badge, saves, clears the field and finally hands
 * over to PanelInGame. bestBadgeScaleID keeps the looping badge tween between calls so the next
 * game over can cancel it.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using TMPro;

public class Ground : MonoBehaviour {

	Vector3 orgPos;
	Quaternion orgRot;

	Transform myTransform;
	/// <summary>
	/// Id of the endlessly looping badge scale tween. Every later game over cancels it before
	/// starting a new one.
	/// </summary>
	int bestBadgeScaleID;

	public GameObject circleOfDeath, bestBadge, bestText, leaf;
	int[] roundScores = new int[5];

	DataScript dataScript;
	// Use this for initialization
	void Start () {
		myTransform = transform;
		orgPos = myTransform.position;
		orgRot = myTransform.rotation;

		// Start needs an object tagged DataObject in the scene; without one, GetComponent is
		// called on null and throws.
		dataScript = GameObject.FindGameObjectWithTag ("DataObject").GetComponent<DataScript>();
	}

	/// <summary>
	/// Expects an object array whose first element is a numeric string; int.Parse throws on
	/// anything else.
	/// </summary>
	public void OnBestTweenFinish (object val)
	{
		object[] objs = (object[])val;
		int avg= int.Parse((string)objs[0]);
	}
	/// <summary>
	/// The body has no waiting yield, so it runs to the end inside the StartCoroutine call that
	/// launches it. Circles already marked die are ignored.
	/// </summary>
	IEnumerator OnTriggerExitAsync(Collider2D other)
	{
		if(other.gameObject.tag == "Circle" && !other.gameObject.GetComponent<Circle>().die)
		{
			GameObject thisCircle = other.gameObject;
			Circle thisCircleScript = thisCircle.GetComponent<Circle>();

			// A circle whose center is still above this object when it exits has left upward, so
			// nothing happens.
			if (thisCircle.transform.position.y > myTransform.position.y)
				yield break;

			if (thisCircleScript.type == 0 || thisCircleScript.type == 3)
			{
				// The first circle never ends the game. The prompt changes and the circle is
				// placed at 5.7, half a unit above the 5.2 line, at a random x kept one unit
				// inside both screen edges.
				if (thisCircleScript.firstCircle)
				{
					GameObject directive = GameObject.FindGameObjectWithTag ("Directive");
					directive.GetComponent<TextMeshPro> ().text = "Try <b>again.</b>";
					directive.transform.GetChild (0).localScale = new Vector3 (2.23f, .02218059f, .4436055f);

					thisCircleScript.inWater = false;
					float yLimit = 5.2f;
					// World x of the right screen edge. The range is symmetric around x = 0, so
					// with xLimit 4 the circle lands between -3 and 3.
					float xLimit = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x;
					thisCircle.transform.position = new Vector3 (UnityEngine.Random.Range (1.0f - xLimit, xLimit - 1.0f), yLimit + 0.5f, 0);
					yield break;
				}

				// A finished game, an already caught circle or Timer mode never triggers a game
				// over here; in Timer mode the miss costs time instead.
				if (!PanelInGame.gameOver && !thisCircleScript.caughtByMe && DataScript.gameMode != DataScript.GameMode.Timer)
				{
					GameOver (thisCircle);
				}

				if (DataScript.matchInProgress || DataScript.gameMode == DataScript.GameMode.Timer)
				{
					if (DataScript.gameMode == DataScript.GameMode.Timer) 
					{
						// Takes 3 off the leaf's timer and spawns a marker 1.5 units above the
						// circle.
						leaf.GetComponent<Leaf>().timer -= 3;
						leaf.GetComponent<Leaf>().CreatePlus(-60, thisCircleScript.transform.position + 1.5f * Vector3.up, 1, 1);
					}

					// The circle is reused through Reset only in a match or in Timer mode;
					// otherwise it is left as it is.
					thisCircleScript.Reset ();
				}
			}
			else if(thisCircleScript.type == 1)
			{
				thisCircleScript.Die(false);
			}
			else
				Destroy (thisCircle);
		}
	}

	void OnTriggerExit2D (Collider2D other) 
	{
		StartCoroutine (OnTriggerExitAsync (other));
	}

	/// <summary>
	/// Callable from elsewhere with a null circle, in which case no death marker is placed.
	/// </summary>
	public void GameOver(GameObject circ)
	{
		StartCoroutine (GameOverAsync (circ));
	}

	IEnumerator GameOverAsync(GameObject circ)
	{
		Camera mainCam = Camera.main;
		// Moves the background 75% of the way toward red each time this runs.
		mainCam.GetComponent<Camera> ().backgroundColor = Color.Lerp (mainCam.GetComponent<Camera> ().backgroundColor, Color.red, 0.75f);

		Leaf leafScript = leaf.GetComponent<Leaf> ();
		// The Leaf decides whether the round really ends. On false, the rest of the sequence,
		// including statistics and saving, is skipped, but the red tint applied above stays.
		if (!leafScript.Die())
			yield break;

		bestText.GetComponent<TextMeshProUGUI>().enabled = false;
		bestBadge.GetComponent<UnityEngine.UI.Image>().enabled = false;

		leafScript.ResetPowerUps ();
		leafScript.Shake (1.5f, 0.7f);

		if (circ != null) 
		{
			circleOfDeath.SetActive (true);
			circleOfDeath.transform.position = circ.transform.position;
		}
		Sound.instance.PlayFailureSound ();

		// Stops the previous badge tween, which loops forever, and restores the badge's base scale
		// before any new tween starts.
		LeanTween.cancel (bestBadgeScaleID);
		bestBadge.transform.localScale = new Vector3 (0.75f, 0.7f, 0.65f);

		leafScript.timeScaleTarget = 1;

		DataScript.gameStatus = DataScript.GameStatus.AtGameOverScreen;

		Debug.Log ("<b>GAME OVER</b>\n" +
			leafScript.distanceTravelled + " m travelled!\n" +
			"Survived for " + leafScript.time + " seconds!\n" +
			"Reached a high speed of " + leafScript.highSpeed + " m/s!\n" +
			"Had an average speed of " + (leafScript.distanceTravelled / leafScript.time) + " m/s!\n" +
			"Scored an average of " + (leafScript.score / leafScript.time) + " m/s!");

        DataScript.instance.FireEvent("travel", (int)leafScript.distanceTravelled);
        DataScript.instance.FireEvent("survive", (int)leafScript.time);
        DataScript.instance.FireEvent("highSpeed", (int)leafScript.highSpeed);
        DataScript.instance.FireEvent("averageSpeed", (int)(leafScript.distanceTravelled / leafScript.time));
        DataScript.instance.FireEvent("pointPerSecond", (int)(leafScript.score / leafScript.time));
        // Integer division with the coin count floored at 1. A score of 45 with 4 coins gives 11,
        // and 0 coins gives the score itself.
        DataScript.instance.FireEvent("scorePerCollectedCoins", leafScript.score / Mathf.Max(leafScript.collectedCoins, 1));

        // Buckets the score into tens capped at 50: a score of 37 fires "backToBack30" and a score
        // of 73 fires "backToBack50".
        DataScript.instance.FireEvent("backToBack" + (10 * (Mathf.Min(leafScript.score, 50) / 10)).ToString(), 0);

        int scoreCoinRatio = leafScript.score / (leafScript.collectedCoins == 0 ? 1 : leafScript.collectedCoins);
        DataScript.instance.FireEvent("scoreCoinRatio", scoreCoinRatio);

		bestText.transform.localScale = Vector3.one * 0.85f;

		if (DataScript.gameMode == DataScript.GameMode.Classic)
		{
			// The session and daily checks run one after the other, so when both bests are beaten
			// the daily text and color replace the session ones. With roundsToday at 0, the best
			// is recorded but no badge is shown.
			if (leafScript.score > DataScript.sessionBest) 
			{
				DataScript.sessionBest = leafScript.score;
				if (DataScript.roundsToday > 0) 
				{
					bestText.GetComponent<TextMeshProUGUI> ().enabled = true;
					bestBadge.GetComponent<UnityEngine.UI.Image> ().enabled = true;

					bestText.GetComponent<TextMeshProUGUI> ().text = "<size=25>SESSION</size>\n<b>BEST!</b>";
					bestBadge.GetComponent<UnityEngine.UI.Image> ().color = ColorScript.instance.badgeColors[0];
					bestBadgeScaleID = LeanTween.scale (bestBadge, Vector3.one * 0.75f, 0.75f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (-1).id;
				}
				if (Analytics.gua != null)
					Analytics.gua.sendEventHit ("Stats Ver: " + Analytics.gua.appVersion, "Best Score (Session)", "Best: " + DataScript.sessionBest + " | Round: " + DataScript.roundCount, 1);
			}
			if (leafScript.score > DataScript.dailyBest) 
			{
				DataScript.dailyBest = leafScript.score;
				if (DataScript.roundsToday > 0) 
				{
					bestText.GetComponent<TextMeshProUGUI> ().enabled = true;
					bestBadge.GetComponent<UnityEngine.UI.Image> ().enabled = true;

					bestText.GetComponent<TextMeshProUGUI> ().text = "<size=25>DAILY</size>\n<b>BEST!</b>";
					bestBadge.GetComponent<UnityEngine.UI.Image> ().color = ColorScript.instance.badgeColors[1];
					bestBadgeScaleID = LeanTween.scale (bestBadge, Vector3.one * 0.75f, 0.75f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (-1).id;
				}
				if (Analytics.gua != null)
					Analytics.gua.sendEventHit ("Stats Ver: " + Analytics.gua.appVersion, "Best Score (Daily)", "Best: " + DataScript.dailyBest + " | Round: " + DataScript.roundCount, 1);
			}
		}

		if (Analytics.gua != null) 
		{
			// TotalTime only accumulates while Analytics.gua exists. Whole days are counted in the
			// hours. For example, 3725 s is shown as "01:02:05".
			PlayerPrefs.SetInt ("TotalTime", PlayerPrefs.GetInt ("TotalTime") + Mathf.RoundToInt (leafScript.time));
			TimeSpan timeSpan = TimeSpan.FromSeconds (PlayerPrefs.GetInt ("TotalTime"));
			string timeText = string.Format ("{0:D2}:{1:D2}:{2:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
			Analytics.gua.sendEventHit ("Game Over Ver: " + Analytics.gua.appVersion, "Score (" + DataScript.gameMode.ToString () + ")", "Time: " + timeText + " | Score: " + leafScript.score + " | Best: " + DataScript.highScore + " | Rounds: " + DataScript.roundCount + " | Round Time: " + Mathf.RoundToInt (leafScript.time) + " s", 1);
		}

		// gotBestScore forces entry into all three blocks, but only the block matching the current
		// mode acts. Because these run after the session and daily checks, a new overall best
		// overwrites their badge text and color.
		if (leafScript.score > DataScript.highScore || leafScript.gotBestScore) {
			if (DataScript.gameMode == DataScript.GameMode.Classic) {
				DataScript.highScore = leafScript.score;
				if (Analytics.gua != null)
					Analytics.gua.sendEventHit ("Stats Ver: " + Analytics.gua.appVersion, "Best Score (Overall)", "Best: " + DataScript.highScore + " | Round: " + DataScript.roundCount, 1);

				GameObject infoText = GameObject.FindGameObjectWithTag ("Info");
				if (infoText != null) {
					infoText.GetComponent<Info> ().textSecondary = "Best Score: " + DataScript.highScore;
				}
				bestText.GetComponent<TextMeshProUGUI> ().text = "<size=25>NEW</size>\n<b>BEST!</b>";
				bestBadge.GetComponent<UnityEngine.UI.Image> ().color = ColorScript.instance.badgeColors[2];

				bestText.GetComponent<TextMeshProUGUI> ().enabled = true;
				bestBadge.GetComponent<UnityEngine.UI.Image> ().enabled = true;
				bestBadgeScaleID = LeanTween.scale (bestBadge, Vector3.one * 0.75f, 0.75f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (-1).id;

				if (DataScript.effectsEnabled) {
					GameObject[] confettiSnow = GameObject.FindGameObjectsWithTag ("ConfettiSnow");
					foreach (GameObject confettiSnowInstance in confettiSnow) {
						confettiSnowInstance.GetComponent<ParticleSystem> ().Play ();
						confettiSnowInstance.GetComponent<ParticleSystem> ().enableEmission = true;
						Camera.main.GetComponent<MainCamera> ().particleCam.SetActive (true);
					}
				}
			}
		} 
		if (leafScript.score > DataScript.highScoreTimer || leafScript.gotBestScore) 
		{
			if (DataScript.gameMode == DataScript.GameMode.Timer) 
			{
				// Timer mode keeps its own best; the analytics label is the same as the one used
				// for Classic.
				DataScript.highScoreTimer = leafScript.score;
				if (Analytics.gua != null)
					Analytics.gua.sendEventHit ("Stats Ver: " + Analytics.gua.appVersion, "Best Score (Overall)", "Best: " + DataScript.highScoreTimer + " | Round: " + DataScript.roundCount, 1);

				GameObject infoText = GameObject.FindGameObjectWithTag ("Info");
				if (infoText != null) 
				{
					infoText.GetComponent<Info> ().textSecondary = "Best Score: " + DataScript.highScoreTimer;
				}
				bestText.GetComponent<TextMeshProUGUI> ().text = "<size=25>NEW</size>\n<b>BEST!</b>";
				bestBadge.GetComponent<UnityEngine.UI.Image> ().color = ColorScript.instance.badgeColors[2];

				bestText.GetComponent<TextMeshProUGUI>().enabled = true;
				bestBadge.GetComponent<UnityEngine.UI.Image>().enabled = true;
				bestBadgeScaleID = LeanTween.scale(bestBadge, Vector3.one * 0.75f, 0.75f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1).id;

				if (DataScript.effectsEnabled)
				{
					GameObject[] confettiSnow = GameObject.FindGameObjectsWithTag("ConfettiSnow");
					foreach (GameObject confettiSnowInstance in confettiSnow)
					{
						confettiSnowInstance.GetComponent<ParticleSystem>().Play ();
						confettiSnowInstance.GetComponent<ParticleSystem>().enableEmission = true;
						Camera.main.GetComponent<MainCamera>().particleCam.SetActive (true);
					}
				}
			}
		}
		if (leafScript.score > DataScript.highScoreHazard || leafScript.gotBestScore) 
		{
			if (DataScript.gameMode == DataScript.GameMode.Hazard) 
			{
				DataScript.highScoreHazard = leafScript.score;
				if (Analytics.gua != null)
					Analytics.gua.sendEventHit ("Stats Ver: " + Analytics.gua.appVersion, "Best Score (Overall)", "Best: " + DataScript.highScoreHazard + " | Round: " + DataScript.roundCount, 1);

				GameObject infoText = GameObject.FindGameObjectWithTag ("Info");
				if (infoText != null) 
				{
					infoText.GetComponent<Info> ().textSecondary = "Best Score: " + DataScript.highScoreHazard;
				}
				bestText.GetComponent<TextMeshProUGUI> ().text = "<size=25>NEW</size>\n<b>BEST!</b>";
				bestBadge.GetComponent<UnityEngine.UI.Image> ().color = ColorScript.instance.badgeColors[2];

				bestText.GetComponent<TextMeshProUGUI>().enabled = true;
				bestBadge.GetComponent<UnityEngine.UI.Image>().enabled = true;
				bestBadgeScaleID = LeanTween.scale(bestBadge, Vector3.one * 0.75f, 0.75f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1).id;

				if (DataScript.effectsEnabled)
				{
					GameObject[] confettiSnow = GameObject.FindGameObjectsWithTag("ConfettiSnow");
					foreach (GameObject confettiSnowInstance in confettiSnow)
					{
						confettiSnowInstance.GetComponent<ParticleSystem>().Play ();
						confettiSnowInstance.GetComponent<ParticleSystem>().enableEmission = true;
						Camera.main.GetComponent<MainCamera>().particleCam.SetActive (true);
					}
				}
			}
		}

		// Shows the final score next to the best for the current mode. A mode outside the three
		// cases leaves the text unchanged.
		GameObject scoreObj = GameObject.FindGameObjectWithTag ("ScoreText");

		if (scoreObj != null) 
		{
			scoreObj.GetComponent<TextMeshProUGUI> ().enabled = true;
			switch (DataScript.gameMode) 
			{
			case DataScript.GameMode.Classic:
				scoreObj.GetComponent<TextMeshProUGUI> ().text = "<b>" + leafScript.score + "</b>\n<size=25>TOP " + DataScript.highScore + "</size>";
				break;
			case DataScript.GameMode.Timer:
				scoreObj.GetComponent<TextMeshProUGUI> ().text = "<b>" + leafScript.score + "</b>\n<size=25>TOP " + DataScript.highScoreTimer + "</size>";
				break;
			case DataScript.GameMode.Hazard:
				scoreObj.GetComponent<TextMeshProUGUI> ().text = "<b>" + leafScript.score + "</b>\n<size=25>TOP " + DataScript.highScoreHazard + "</size>";
				break;
			}
		}

		// Called only after all best-score fields above have been written for this round.
		DataScript.CalculateRank ();

		GameObject restartButton = GameObject.Find ("Button Restart");
		if (restartButton != null) 
		{
			// The restart button becomes usable only at this point and is relabelled CONTINUE.
			restartButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
			restartButton.GetComponent<ButtonRestart> ().SetText ("CONTINUE");
		}

		RTMPListener.SendMessage ('F');

		DataScript.instance.RefreshProgress ();

		// Coins are doubled while doubleCoinTimer is positive, so 12 collected coins add 24.
		DataScript.coins += leafScript.collectedCoins * (DataScript.doubleCoinTimer > 0 ? 2 : 1);

		// Saving is skipped while a save or load is already running.
		if (!DataScript.saving && !DataScript.loading)
			DataScript.instance.Save ();

		if (DataScript.instance && DataScript.instance.loggingEnabled)
			Debug.Log ("HIGHSCORE (Classic): " + DataScript.highScore +
				"\nHIGHSCORE (Timer): " + DataScript.highScoreTimer +
				"\nHIGHSCORE (Hazard): " + DataScript.highScoreHazard);

		//gradually remove circles
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Circle");
		foreach (GameObject ball in balls)
		{
			// Outside a match, remaining circles die. In a match they are only marked caughtByMe,
			// which stops them from calling GameOver again in OnTriggerExitAsync.
			if (!DataScript.matchInProgress)
				ball.GetComponent<Circle>().Die (false);
			else
				ball.GetComponent<Circle> ().caughtByMe = true;
		}

		//reset power-up bars
		GameObject[] bars = GameObject.FindGameObjectsWithTag ("PowerUpBar");
		foreach (GameObject bar in bars)
		{
			// A negative time and zero count empty every power-up bar.
			bar.GetComponent<PowerUpBar> ().timeLeft = -1;
			bar.GetComponent<PowerUpBar> ().activePowerUpCount = 0;
		}

		//remove plus texts
		GameObject[] texts = GameObject.FindGameObjectsWithTag("PlusText");
		foreach (GameObject text in texts)
		{
			text.GetComponent<TextMovement> ().type = 0;
		}

		//post scores to leaderboard
		if (Social.localUser.authenticated)
		{
            // When the local user is signed in, the stored bests are reported rather than this
            // round's score. Each callback ignores its result.
            Social.ReportScore(DataScript.highScore, "LEADERBOARD_ID_CLASSIC", (bool success) =>{});
            Social.ReportScore(DataScript.highScoreTimer, "LEADERBOARD_ID_TIMER", (bool success) => { });
            Social.ReportScore(DataScript.highScoreHazard, "LEADERBOARD_ID_HAZARD", (bool success) => { });

            Social.ReportScore(DataScript.bestCombo, "LEADERBOARD_ID_COMBO", (bool success) => { });
        }

		//wait until end of frame before positioning the badge
		yield return new WaitForEndOfFrame();

		// Uses the sizes and scales as they stand at the end of the frame, after the score text
		// was rewritten above.
		if (bestBadge && scoreObj)
		{
			// Places the badge center to the right of the score text: score x, plus scaled score
			// width, plus a 35-unit gap, plus half the scaled badge width. For example, x 0 and
			// width 200 at scale 1, with a badge width of 100 at scale 0.75, give 272.5. The y
			// value is kept.
			bestBadge.GetComponent<RectTransform>().anchoredPosition = new Vector2 (scoreObj.GetComponent<RectTransform>().anchoredPosition.x + 
				scoreObj.transform.localScale.x*scoreObj.GetComponent<RectTransform>().sizeDelta.x + 35 + bestBadge.transform.localScale.x*bestBadge.GetComponent<RectTransform>().sizeDelta.x/2, 
				bestBadge.GetComponent<RectTransform>().anchoredPosition.y);
		}
		// The panel's game-over screen appears 1.25 s later.
		yield return new WaitForSeconds (1.25f);
		PanelInGame.instance.GameOver (true);
	}
}
