/*
 * Circle drives one falling circle. Start finds the object tagged Leaf, caches its components,
 * starts the circle transparent and then lets SetValues pick its speed and spawn point. Each
 * frame, Update moves it down, adjusted by water, by bird abilities and by the leaf's magnet. It
 * also wraps it across the screen edges and counts down the timer of types 4 and 5. Die starts a
 * fade. Once faded, Reset either advances the tutorial, reports the catch in a match, returns
 * types 0 and 1 to the leaf's circlePool, or destroys other types. Types 6 and above run
 * PowerUpCycle instead of falling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class Circle : MonoBehaviour {
	public GameObject myWarning ;
	public int type = 0, posInt;
	public bool die = false;
	public bool pooled = false;
	public float timeStamp;
	public bool inWater = false;
	public bool firstCircle ;
	public int firstCircleType = 1;
	public int circleCount = 0;
	public int life = 2;
	public bool caughtByOpponent = false;
	public bool caughtByMe = false;
	public float lifeTime = 8;
	public sbyte patternIndex = -1;
	public float timeOffset;
	public float speed = 1;
	public GameObject glow;
	public GameObject ice;
	public GameObject myText;
	/// <summary>
	/// Countdown for types 4 and 5, loaded from lifeTime at the end of SetValues and extended by
	/// PumpUp(2).
	/// </summary>
	float myLifeTime;
	/// <summary>
	/// Id of the running PumpUp tween, checked so a second pump is ignored until the first
	/// finishes.
	/// </summary>
	int myPumpTweenID;
	public GameObject leaf;
	Transform leafTransform;
	Leaf leafScript;
	float yLimit;
	/// <summary>
	/// Target scale used by every grow-in tween and restored by Reset.
	/// </summary>
	Vector3 orgSca;
	public Sprite orgSprite;
	Transform myTransform;
	SpriteRenderer mySpriteRenderer;
	int startCount;
	float waterFactor = 1;
	float superhotFactor = 1, timeWarpFactor = 1;

	void Start () {
		leaf = GameObject.FindGameObjectWithTag ("Leaf");
		// Without a Leaf the circle removes itself, and Update's null check covers the frame
		// before destruction.
		if (leaf == null || leaf.GetComponent<Leaf> () == null) {
			Destroy (gameObject);
			return;
		}
		leafScript = leaf.GetComponent<Leaf> ();
		leafTransform = leaf.transform;
		myTransform = transform;
		// The BallBigger ability makes circles 15% larger than the prefab.
		orgSca = DataScript.instance.currentBird.ability == DataScript.Ability.BallBigger && DataScript.birdSpecialties ? myTransform.localScale * 1.15f : myTransform.localScale;
		mySpriteRenderer = GetComponent<SpriteRenderer> ();
		// A negative alpha delays visibility: Update lerps alpha toward 1.2, so the circle stays
		// invisible until the lerp crosses zero.
		mySpriteRenderer.color = new Color (mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, -3);
		SetValues ();
		StartCoroutine (PowerUpCycle ());
		StartCoroutine (SetColorAsync ());
	}

	void Update () {
		if (leaf == null) {
			return;
		}
		// Water slows all movement to 40%.
		waterFactor = inWater ? 0.4f : 1;
		if (die && type < 6) {
			// Dying circles fade toward a negative alpha and swell toward 3.5x; type 5 does both
			// twice as fast.
			mySpriteRenderer.color = Color.Lerp (mySpriteRenderer.color, new Color (mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, -.2f), Time.deltaTime * (type == 5 || type == 6 ? 8 : 4));
			myTransform.localScale = Vector3.Lerp (myTransform.localScale, Vector3.one * 3.5f, Time.deltaTime * (type == 5 || type == 6 ? 4 : 2));
			// Circles with circleCount 0 never reach Reset through this path.
			if (mySpriteRenderer.color.a < .05f && circleCount > 0) {
				Reset ();
			}
		} else {
			// Type 2 fades in three times faster, and caught circles in a match settle at half
			// alpha.
			int spark = type == 2 ? 3 : 1;
			float alpha = caughtByMe ? .5f : 1.2f;
			mySpriteRenderer.color = Color.Lerp (mySpriteRenderer.color, new Color (mySpriteRenderer.color.r, mySpriteRenderer.color.g, mySpriteRenderer.color.b, alpha), Time.deltaTime * 8 * spark);
		}
		// Pooled circles stay parked above the screen and skip all movement and timers.
		if (!pooled) {
			// An iced leaf freezes circle movement, but the type 4/5 countdown below keeps
			// running.
			if (!leafScript.iced) {
				// With LinkedMovement, circles move only while the leaf moves: a leaf velocity of
				// 7 gives factor 2, and a still leaf gives 0.
				superhotFactor = DataScript.instance.currentBird.ability == DataScript.Ability.LinkedMovement && DataScript.birdSpecialties ? Vector3.Magnitude (leafScript.myWorldVelocity) / 3.5f : 1;
				if (DataScript.instance.currentBird.ability == DataScript.Ability.TimeWarp && DataScript.birdSpecialties) {
					// With TimeWarp, circles slow near the leaf: distance 1.5 gives 0.5, and
					// distance 6 gives 2, clamped to 1.5.
					timeWarpFactor = Mathf.Clamp (Vector3.Distance (myTransform.position, leafTransform.position) / 3, .2f, 1.5f);
				}
				// Type 4 does not fall; it homes in on the leaf in the branch further down.
				if (type != 4) {
					myTransform.Translate(-Vector2.up * Time.deltaTime * speed * superhotFactor * timeWarpFactor * waterFactor, Space.World);
				}
				if (inWater) {
					// In water, circles also drift left at half their fall rate.
					myTransform.Translate(-Vector2.right * Time.deltaTime * speed * .5f * superhotFactor * timeWarpFactor * waterFactor, Space.World);
				}
				if (leafScript == null || leafTransform == null)
					return;
				// The magnet pulls collectable types (0, 3, 10+) within 4 units. It pushes other
				// types within 10 units, harder when closer: at distance 2 the push is 2.5 × speed
				// per second.
				if (leafScript.magnet && !caughtByMe && !die) {
					if (type == 0 || type == 3 || type >= 10) {
						if((myTransform.position - leafTransform.position).magnitude < 4) {
							myTransform.Translate((leafTransform.position - myTransform.position).normalized * Time.deltaTime * speed * waterFactor * superhotFactor * timeWarpFactor * Mathf.Pow((myTransform.position - leafTransform.position).magnitude, 0.01f), Space.World);
						}
					} else {
						if((myTransform.position - leafTransform.position).magnitude < 10) {
							myTransform.Translate (5 * (myTransform.position - leafTransform.position).normalized * Time.deltaTime * speed * waterFactor * superhotFactor * timeWarpFactor / (myTransform.position - leafTransform.position).magnitude, Space.World);
						}
					}
					// Translate along a 3D direction can shift z, so z is pinned back to 0.1.
					myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, .1f);
				} else {
					// Type 4 chases the leaf unless the magnet is on and it is within 4 units.
					if (type == 4 && (!leafScript.magnet || (myTransform.position - leafTransform.position).magnitude >= 4)) {
						myTransform.Translate((leafTransform.position - myTransform.position).normalized * Time.deltaTime * speed * waterFactor * superhotFactor * timeWarpFactor * Mathf.Pow((myTransform.position - leafTransform.position).magnitude, 0.01f), Space.World);
						myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, .1f);
					} else {
						// MagnetPower gives a passive pull at half the magnet's strength.
						if (DataScript.instance.currentBird.ability == DataScript.Ability.MagnetPower && DataScript.birdSpecialties) {
							if (type == 0 || type == 3 || type >= 10) {
								if((myTransform.position - leafTransform.position).magnitude < 4) {
									myTransform.Translate(.5f * (leafTransform.position - myTransform.position).normalized * Time.deltaTime * speed * waterFactor * superhotFactor * timeWarpFactor * Mathf.Pow((myTransform.position - leafTransform.position).magnitude, 0.01f), Space.World);
								}
							}
							myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, .1f);
						}
					}
				}
			}
			// Only circles below y 5 are wrapped, so ones spawning above the screen are left
			// alone.
			if (myTransform.position.y < 5) {
				CheckVisibility ();
			}
			if (type == 4 || type == 5) {
				if (!die) {
					sbyte prevCeil = (sbyte)Mathf.CeilToInt (myLifeTime);
					myLifeTime -= Time.deltaTime;
					// A beep plays each time the whole-second ceiling drops: 3.01 to 2.99 takes
					// ceil from 4 to 3. The glow then flashes to 0.8 and fades back to 0.275.
					if (Mathf.CeilToInt (myLifeTime) < prevCeil && myLifeTime > 0) {
						Sound.instance.PlayBeepSound ();
						glow.GetComponent<SpriteRenderer>().color = DataScript.SetAlpha (glow.GetComponent<SpriteRenderer> ().color, .8f);
						LeanTween.cancel (glow);
						LeanTween.alpha (glow, .275f, .95f);
					}
					if (myLifeTime < 0) {
						myText.GetComponent<TextMeshPro> ().text = string.Empty;
						// Expiry goes through Die with explode set, which awards round(lifeTime)
						// points because myLifeTime is now negative.
						Die (true);
					} else {
						if(myText) {
							myText.GetComponent<TextMeshPro> ().text = Mathf.CeilToInt (myLifeTime).ToString ("N0");
						}
					}
				}
			}
			if (type > 5) {
				return;
			}
		}
	}

	public void Ice () {
		StartCoroutine (IceAsync ());
	}

	/// <summary>
	/// Shows the ice overlay fading in from transparent white over 0.75s. It holds 3.5s (6s with
	/// PowerUpTimeLonger), then fades out and deactivates. Ignoring time scale keeps it running
	/// while time is slowed.
	/// </summary>
	IEnumerator IceAsync () {
		if (!ice) {
			yield break;
		}
		ice.SetActive (true);
		LeanTween.cancel (ice);
		ice.GetComponent<SpriteRenderer> ().color = Color.white - Color.black;
		LeanTween.alpha (ice, 1, .75f).setIgnoreTimeScale (true).setOnComplete (()=> {
			LeanTween.alpha (ice, 0, .75f).setDelay(DataScript.instance.currentBird.ability == DataScript.Ability.PowerUpTimeLonger && DataScript.birdSpecialties ? 6 : 3.5f).setIgnoreTimeScale (true).setOnComplete (()=> {
				ice.SetActive (false);
			});
		});
	}

	public void Reset () {
		// Tutorial circles step through firstCircleType 2 and 3 by moving back to the top with a
		// new directive instead of pooling. At 4 they fall through to the normal reset, which ends
		// the tutorial.
		if (firstCircle) {
			firstCircleType++;
			if (firstCircleType <= 3) {
				if (!leaf) {
					leaf = GameObject.FindGameObjectWithTag ("Leaf");
				}
				GameObject directive = GameObject.FindGameObjectWithTag ("Directive");
				Vector3 pos = myTransform.position;
				if (firstCircleType == 2) {
					// The x is re-rolled until it is at least 4 units from the leaf horizontally.
					while (Mathf.Abs (leaf.transform.position.x - pos.x) < 4) {
						pos = new Vector3 (Random.Range (-4f, 4f), 5.25f, 0);
					}
					myTransform.position = pos;
					directive.transform.GetChild (0).localScale = new Vector3 (4.58f, directive.transform.GetChild (0).localScale.y, directive.transform.GetChild (0).localScale.z);
					directive.GetComponent<TextMeshPro> ().text = "Now catch <color=#fff06e><b>this one.</b></color>";
					speed = .7f;
					LeanTween.cancel (gameObject);
					myTransform.localScale = Vector3.zero;
					LeanTween.scale (gameObject, orgSca, .5f).setEase (LeanTweenType.easeOutCubic);
				} else if (firstCircleType == 3) {
					// The third step spawns on the side opposite the leaf, turns red and becomes
					// type 1, the circle to avoid.
					myTransform.position = new Vector3 (leaf.transform.position.x < 0 ? 4 : -4, 5.25f, 0);
					directive.transform.GetChild (0).localScale = new Vector3 (3.43f, directive.transform.GetChild (0).localScale.y, directive.transform.GetChild (0).localScale.z);
					directive.GetComponent<TextMeshPro> ().text = "Avoid <color=#ff4b4b><b>this one.</b></color>";
					GetComponent<SpriteRenderer> ().color = new Color (1, .3f, .3f, 1);
					glow.GetComponent<SpriteRenderer> ().color = new Color (1, .3f, .3f, .275f);
					type = 1;
					speed = 2;
					LeanTween.cancel (gameObject);
					myTransform.localScale = Vector3.zero;
					LeanTween.scale (gameObject, orgSca, .5f).setEase (LeanTweenType.easeOutCubic);
				}
				return;
			}
		}
		patternIndex = -1;
		// In a match, the first Reset reports the catch and leaves the circle at 0.35 alpha. It is
		// pooled only once GetCaughtByOpponent has also fired, which calls Reset again.
		if (DataScript.matchInProgress && !caughtByMe) {
			RTMPListener.SendCaughtMessage (circleCount);
			caughtByMe = true;
			if(!caughtByOpponent) {
				SpriteRenderer spr = GetComponent<SpriteRenderer> ();
				spr.color = new Color (spr.color.r, spr.color.g, spr.color.b, .35f);
				return;
			}
		}
		if (type == 0 && circleCount > 5) {
			if (myTransform.position.y < 4) {
				// The base power-up chance is 1 in 7. PowerUpMore rolls again only when the first
				// roll fails, giving 1/7 + 6/49 ≈ 26.5%.
				if (Random.Range (0, 7) == 0 || (Random.Range (0, 7) == 1 && DataScript.instance.currentBird.ability == DataScript.Ability.PowerUpMore && DataScript.birdSpecialties)) {
					StartCoroutine (CreatePowerUp (myTransform.position));
				}
			}
		}
		yLimit = DataScript.yLimit + .25f;
		// Circles are parked 15 units above the spawn line until reused.
		myTransform.position = Vector3.up * (yLimit + 15);
		// Only types 0 and 1 are recycled; other types are destroyed.
		if (type > 1) {
			Destroy (gameObject);
			return;
		}
		leafScript.circlePool.Add (gameObject);
		pooled = true;
		die = false;
		if (this.firstCircle) {
			GameObject directive = GameObject.FindGameObjectWithTag ("Directive");
			if (directive) {
				Destroy (directive);
			}
			this.firstCircle = false;
			// Finishing the tutorial sets both spawn intervals and restarts the leaf's clock.
			DataScript.additiveInterval = .75f;
			DataScript.currentInterval = .75f;
			GameObject.FindGameObjectWithTag ("TutorialText").GetComponent<TutorialText> ().ShowText ("Catch <b><color=#fff06e>all</color></b> of them.", 1);
			leafScript.time = 0;
			DataScript.firstTimePlaying = false;
		}
		inWater = false;
		if (myText) {
			myText.GetComponent<TextMeshPro> ().sortingOrder = 0;
		}
		GetComponent<Renderer> ().sortingOrder = 0;
		myTransform.localScale = orgSca;
		caughtByMe = false;
		caughtByOpponent = false;
		if (myWarning) {
			LeanTween.cancel (myWarning);
			myWarning.SetActive (false);
		}
	}

	void CheckVisibility () {
		if(!mySpriteRenderer.isVisible) {
			// An off-screen circle past the left edge reappears at the right edge, and vice versa.
			if (myTransform.position.x < Camera.main.ScreenToWorldPoint (Vector3.zero).x) {
				myTransform.position = new Vector3 (Camera.main.ScreenToWorldPoint (Vector3.right * Screen.width).x, myTransform.position.y, myTransform.position.z);
			} else if (myTransform.position.x > Camera.main.ScreenToWorldPoint (Vector3.right * Screen.width).x) {
				myTransform.position = new Vector3 (Camera.main.ScreenToWorldPoint (Vector3.zero).x, myTransform.position.y, myTransform.position.z);
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == "Water") {
			// The warning appears only for uncaught ordinary type 0 circles outside the tutorial
			// and Timer mode. It pops in elastically, then pulses between scale 1 and 0.9.
			if (myWarning != null && !firstCircle && !caughtByMe && type == 0 && DataScript.gameMode != DataScript.GameMode.Timer) {
				myWarning.SetActive (true);
				LeanTween.cancel (myWarning);
				myWarning.transform.localScale = Vector3.zero;
				LeanTween.scale(myWarning,Vector3.one,.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(()=>{
					LeanTween.scale(myWarning,Vector3.one * .9f,.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
				});
				Sound.instance.PlaySound (23);
			}
			// Sorting order 12 draws the circle and its text above the water.
			GetComponent<Renderer> ().sortingOrder = 12;
			if (myText) {
				myText.GetComponent<TextMeshPro> ().sortingOrder = 12;
			}
			inWater = true;
		}
	}
	void OnTriggerExit2D (Collider2D other) {
		if (other.gameObject.tag == "Water") {
			if (myWarning != null && !firstCircle && !caughtByMe && type == 0) {
				myWarning.SetActive (false);
				LeanTween.cancel (myWarning);
				LeanTween.scale (myWarning, Vector3.zero, .5f).setEase (LeanTweenType.easeInCubic);
				Sound.instance.PlaySound (23);
			}
			GetComponent<Renderer> ().sortingOrder = 0;
			if (myText) {
				myText.GetComponent<TextMeshPro> ().sortingOrder = 0;
			}
			inWater = false;
		}
	}

	public void Die (bool explode = false) {
		// Guards against scoring or tweening a circle twice.
		if (die) {
			return;
		}
		if (type == 4 || type == 5) {
			// Timed circles score only when their countdown has expired, for round(lifeTime)
			// points: a lifeTime of 8 gives 8.
			if (myLifeTime < 0) {
				if (PanelInGame.instance.UIStatus && !PanelInGame.gameOver && leafScript) {
					leafScript.score += Mathf.RoundToInt (lifeTime);
					leafScript.CreatePlus (Mathf.RoundToInt (lifeTime), transform.position, Mathf.RoundToInt (lifeTime));
					leafScript.AnimateScoreText (true);
					Sound.instance.PlayPopSound (5);
					leafScript.GainScore (Mathf.RoundToInt (lifeTime), transform.position);
					leafScript.collectedCoins += 1;
				}
			}
		} else if (type == 1) {
			// A red type 1 circle that dies off-screen has been avoided and earns 1 point.
			if (!mySpriteRenderer.isVisible && PanelInGame.instance.UIStatus && !PanelInGame.gameOver && leafScript) {
				leafScript.score += 1;
				leafScript.CreatePlus (1, transform.position + Vector3.up, 1);
				leafScript.AnimateScoreText (true);
				Sound.instance.PlayPopSound (3);
				leafScript.GainScore (1, transform.position + Vector3.up);
				leafScript.collectedCoins += 1;
			}
		}
		caughtByMe = true;
		die = true;
		LeanTween.cancel (gameObject);
		if (myWarning) {
			if (myWarning.activeSelf) {
				LeanTween.scale (myWarning, Vector3.zero, .25f);
			}
		}
		// Types 0 and 1 skip this block and are left to Update's fade, which ends in Reset.
		if (type >= 2) {
			if (glow) {
				LeanTween.cancel (glow);
				LeanTween.alpha (glow, 0, .35f);
			}
			LeanTween.cancel (myTransform.GetChild (1).gameObject);
			if (type == 5) {
				// The explosion is placed one frame's fall below the circle.
				if (leafScript && leafScript.iced) {
					if (explode) {
						leafScript.CreateExplosion (8, myTransform.position - Vector3.up * Time.deltaTime * speed, null);
					}
					gameObject.GetComponent <Circle> ().Reset ();
				} else {
					if (explode) {
						leafScript.CreateExplosion (7, myTransform.position - Vector3.up * Time.deltaTime * speed, null);
					}
					LeanTween.cancel (glow);
					Destroy (gameObject);
				}
			} else {
				// Other types fade and shrink over 0.35s and are then destroyed.
				LeanTween.alpha (myTransform.GetChild (1).gameObject, 0, .35f);
				LeanTween.alpha (gameObject, 0, .35f);
				LeanTween.scale (gameObject, Vector3.zero, .35f).setOnComplete (()=> {
					Destroy (gameObject);
				});
			}
		}
	}

	/// <summary>
	/// Second half of the match handshake: Reset finishes only when both players have caught the
	/// circle, in either order.
	/// </summary>
	public void GetCaughtByOpponent () {
		caughtByOpponent = true;
		if (caughtByMe) {
			Reset ();
		}
	}

	public void Reveal () {
		if (type > 2) {
			GetComponent<SpriteRenderer> ().sprite = orgSprite;
		}
	}

	public void SetColor () {
		StartCoroutine (SetColorAsync ());
	}

	IEnumerator CreatePowerUp (Vector3 powPos) {
		// The delay uses real seconds, and nothing spawns if the round has ended meanwhile.
		yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (.5f));
		if (PanelInGame.instance.UIStatus && !PanelInGame.gameOver) {
			DataScript.instance.CreateCircle (true, powPos.x, powPos.y);
		}
	}

	IEnumerator PowerUpCycle () {
		// Only types 6 and above are power-ups.
		if (type < 6) {
			yield break;
		}
		Sound.instance.PlayPopSound (leafScript.hitCount + 3);
		// The collider stays off for the first 0.85s, so a new power-up can't be caught the moment
		// it appears.
		GetComponent<CircleCollider2D> ().enabled = false;
		LeanTween.moveY(gameObject, myTransform.position.y - .15f, .5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong ();
		if (leafScript) {
			leafScript.CreateExplosion (4, myTransform.position, gameObject);
		}
		yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (.85f));
		LeanTween.scale (gameObject, myTransform.localScale * 1.2f, 1).setEase (LeanTweenType.easeInOutSine).setLoopPingPong ();
		if (!GetComponent<CircleCollider2D>().enabled) {
			GetComponent<CircleCollider2D> ().enabled = true;
		}
		// Unless PowerUpNoFade is active, the power-up blinks after 3.5s and dies 2.5s later,
		// about 6.85s after spawning.
		if (DataScript.instance.currentBird.ability != DataScript.Ability.PowerUpNoFade || !DataScript.birdSpecialties) {
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (3.5f));
			LeanTween.alpha (gameObject, .2f, .35f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong ();
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (2.5f));
			Die ();
		}
	}
		
	IEnumerator SetColorAsync () {
		// Colours come from the current palette; types 2, 5 and 6+ keep their prefab colour.
		if (type == 0) {
			GetComponent<SpriteRenderer> ().color = ColorScript.instance.palettes [ColorScript.instance.index].circleYellow;
		} else if (type == 1 || type == 4) {
			GetComponent<SpriteRenderer> ().color = ColorScript.instance.palettes [ColorScript.instance.index].circleRed;
		} else if (type == 3) {
			GetComponent<SpriteRenderer> ().color = ColorScript.instance.palettes [ColorScript.instance.index].circleYellow;
		}
		yield break;
	}
		
	public void PumpUp (int force = 1) {
		// Force 1 does nothing for pattern circles (patternIndex above -1).
		if ((force == 1 && patternIndex > -1) || LeanTween.isTweening (myPumpTweenID)) {
			return;
		}
		// Captured before speed is zeroed, so the tweens return to the real pre-pump speed.
		float orgSpeed = speed;
		if (force > 0) {
			speed = 0;
		}
		if (force == 2) {
			// Negative speed makes the circle rise: speed goes from 0 to -6 over 1.5s, then back
			// to its original speed in 0.5s.
			myPumpTweenID = LeanTween.value (gameObject, speed, -6, 1.5f).setEase (LeanTweenType.easeOutCubic).setOnUpdate ((float val) => {
				speed = val;
			}).setOnComplete (()=> {
				myPumpTweenID = LeanTween.value (gameObject, speed, orgSpeed, .5f).setEase (LeanTweenType.easeInCubic).setOnUpdate ((float val) => {
					speed = val;
				}).id;
			}).id;
			// A strong pump also adds 5 seconds to an active countdown.
			if (myLifeTime > 0) {
				myLifeTime += 5;
			}
		} else {
			// Force 1 bounces speed from 0 to -orgSpeed in 0.1s and eases back over 1.4s. Force 0
			// skips the zeroing and stalls the circle at 0 before recovering in 0.3s.
			myPumpTweenID = LeanTween.value (gameObject, speed, force == 0 ? 0 : -orgSpeed, .1f).setEase (LeanTweenType.easeOutCubic).setOnUpdate ((float val) => {
				speed = val;
			}).setOnComplete (()=> {
				myPumpTweenID = LeanTween.value (gameObject, speed, orgSpeed, force == 0 ? .3f : 1.4f).setEase (LeanTweenType.easeInCubic).setOnUpdate ((float val) => {
					speed = val;
				}).id;
			}).id;
		}
	}
		
	public void SetValues () {
		float interval = 1.75f;
		if (leafScript != null) {
			interval = 1.75f + (float)leafScript.score / 10;
		}
		if (firstCircle) {
			interval *= .5f;
		}
		if (type > 5) {
			interval = 0;
		}
		yLimit = DataScript.yLimit + .25f;
		Random.seed = circleCount;
		int randPos = Random.Range (-4, 3);
		Random.seed = (int)System.DateTime.Now.Ticks;
		// Pattern circles keep the speed their pattern gave them.
		if (patternIndex == -1) {
			if (leafScript != null) {
				// A score of 150 gives speed 2.5, and any score of 300 or more caps it at 4.
				speed = Mathf.Clamp (leafScript.score/100f + 1, 1, 4);// More points, higher speed. 
			}
			if (type == 1) {// Evil Circle
				speed *= Random.Range (.75f, 1.5f);
			} else if (type == 3) {// Leaf
				speed /= 4f;
			}
			if (DataScript.roundCount < 3) {
				speed *= .75f;
			}
		}
		speed *= DataScript.instance.currentBird.ability == DataScript.Ability.BallSlower && DataScript.birdSpecialties ? .9f : 1;
		// The first tutorial step parks the circle at (4, 3.5) with no fall, bobbing in place.
		if (firstCircle && firstCircleType == 1) {
			if (!leaf) {
				leaf = GameObject.FindGameObjectWithTag ("Leaf");
			}
			myTransform.position = new Vector3 (4, 3.5f, 0);
			GameObject directive = GameObject.FindGameObjectWithTag ("Directive");
			directive.transform.GetChild (0).localScale = new Vector3 (3.9f, directive.transform.GetChild (0).localScale.y, directive.transform.GetChild (0).localScale.z);
			directive.GetComponent<TextMeshPro> ().text = "Catch <color=#fff06e><b>this circle.</b></color>";
			speed = 0;
			LeanTween.cancel (gameObject);
			myTransform.localScale = Vector3.zero;
			LeanTween.scale (gameObject, orgSca, .5f).setEase (LeanTweenType.easeOutCubic);
			LeanTween.moveY (gameObject, myTransform.position.y - .25f, 2).setLoopPingPong ().setEase (LeanTweenType.easeInOutSine);
		}
		if (type < 6) {
			if (DataScript.matchInProgress) {
				// In a match, x comes directly from posInt, so both players see the same spawn
				// point.
				myTransform.position = new Vector3 (posInt / 20f, yLimit + .25f, 0);
			} else if (!firstCircle) {
				int randInt = posInt;
				randInt = firstCircle ? Mathf.Clamp (randInt, -50, 50) : Mathf.Clamp (randInt, -85, 85);
				if (patternIndex == -1) {
					bool tryAgain = false;
					GameObject[] circles = GameObject.FindGameObjectsWithTag ("Circle");
					foreach (GameObject circle in circles) {
						if (!circle.GetComponent<Circle> ().pooled && Mathf.Abs (Mathf.Clamp (circle.GetComponent<Circle> ().posInt, -85, 85) - randInt) < 10 && circle != gameObject) {
							tryAgain = true;
							break;
						}
					}
					// Positions are re-rolled until no active circle is within 10 position units, for at
					// most 100 draws: when the -85..85 range is full, the circle keeps its last draw.
					for (int draws = 0; tryAgain && draws < 100; draws++) {
						tryAgain = false;
						randInt = Random.Range (-85, 85);
						foreach (GameObject circle in circles) {
							if (!circle.GetComponent<Circle> ().pooled && Mathf.Abs (Mathf.Clamp (circle.GetComponent<Circle> ().posInt, -85, 85) - randInt) < 10 && circle != gameObject) {
								tryAgain = true;
								break;
							}
						}
					}
					posInt = randInt;
				}
				if (leafScript == null && leaf != null) {
					leafScript = leaf.GetComponent<Leaf> ();
				}
				// The first created circle's position is divided by 5. Later ones scale by 5 /
				// orthographicSize, so spawns spread to fit wider cameras.
				randInt = leafScript != null && leafScript.createdCircleCount < 1 ? randInt / 5 : Mathf.RoundToInt(randInt * (5f / Camera.main.orthographicSize));
				// Late-spawned circles start as far down as they would have fallen since
				// timeStamp: leaf time 10, timeStamp 9.5 and speed 2 give 1 unit.
				float fallDistance = (leafScript.time - timeStamp) * speed;
				// Screen fraction is 0.005 × (randInt + 100): -100 maps to the left edge and 100
				// to the right, so 40 lands 70% across.
				myTransform.position = new Vector3 (Camera.main.ScreenToWorldPoint (Vector3.right * .005f * (randInt + 100) * Screen.width).x, firstCircle ? yLimit - .4f : (leafScript && leafScript.iced ? yLimit + .75f : yLimit + .25f), 0);
				myTransform.position -= fallDistance * Vector3.up;
			}
		}
		caughtByMe = false;
		caughtByOpponent = false;
		// Circles spawned after game over count as caught, and with no opponent they go straight
		// back to the pool.
		if (PanelInGame.gameOver) {
			caughtByMe = true;
			if (DataScript.currentOpponent == null) {
				Reset ();
			}
		}
		myTransform.localScale = Vector3.one * .01f;
		GetComponent<Renderer> ().sortingOrder = 0;
		if (myText) {
			myText.GetComponent<TextMeshPro> ().sortingOrder = 0;
		}
		LeanTween.scale (gameObject, orgSca, .5f).setEase (LeanTweenType.easeOutCubic);
		myTransform.position = new Vector3 (myTransform.position.x, myTransform.position.y, .1f);
		// Pattern type 5 circles get their lifeTime divided by patternTimeFactor.
		myLifeTime = patternIndex > -1 && type == 5 ? lifeTime / DataScript.patternTimeFactor : lifeTime;
	}
}
