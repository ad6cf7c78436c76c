/*
 * Runs the player bird in the play scene. Update reads one-finger touches on the outer screen
 * quarters to rotate the bird, builds a velocity in the bird's local axes, moves the bird by it,
 * and wraps it across the horizontal edges. Trigger callbacks handle water, circles, explosions,
 * trees and rocks. OnTriggerEnterAsync scores each circle type and combo, then passes the score
 * gained to GainScore, which drives stage-ups, best-score effects and DataScript events. Power-ups
 * are the timeLeft countdowns, which Update and the scoring code read to change speed, size, time
 * scale and points. OnEnable caches what Update needs, and Wipe restores per-round state before
 * Reset starts another round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Fyber;
using System;

/// <summary>
/// Holds all per-round player state. Many members share it through fields rather than arguments, so
/// the order of writes within Update matters.
/// </summary>
public class Leaf : MonoBehaviour
{
    /// <summary>
    /// OnEnable copies the first three entries of each array into the transform caches. Parallax
    /// moves only rows 1 and 2 and leaves row 0 where it is.
    /// </summary>
    public GameObject[] mountainRows, treeRows;
    /// <summary>
    /// Update picks treeSounds[0] or treeSounds[1] at random when the bird brushes a Tree. Rock
    /// contacts use rockSound.
    /// </summary>
    public AudioClip[] treeSounds;
    public AudioClip rockSound, christmasBellSound;
    /// <summary>
    /// Filled once in OnEnable. The size of 3 matches the loop there and the row indices used by
    /// Parallax.
    /// </summary>
    private Transform[] mountainRowTransform = new Transform[3], treeRowTransform = new Transform[3];

    /// <summary>
    /// ScareFish calls Escape on every entry, passing the bird's x, whenever the water-contact
    /// throttle lets it through.
    /// </summary>
    public GameObject[] fishes;
    /// <summary>
    /// Counts OnTriggerStay2D calls while the bird touches water. ScareFish acts only on every 20th
    /// call unless told to bypass the count, and it resets the counter to 0 each time, so the sbyte
    /// never gets near its limit.
    /// </summary>
    private sbyte fishScareTicker;

    /// <summary>
    /// grassParticles plays while the bird skims the band between y -4.1 and -3.2. treeParticles
    /// bursts above a tree the bird touches.
    /// </summary>
    public GameObject grassParticles, treeParticles;
    /// <summary>
    /// DropWaterDrops places drop i at child i % 4 of the bird's first child, so the array may be
    /// longer than four entries.
    /// </summary>
    public GameObject[] waterDrops;
    /// <summary>
    /// panelRewind is opened by Die before a real death and closed by Rewind. Its UIStatus keeps
    /// Die from finishing while it is shown.
    /// </summary>
    public GameObject feathers, inWaterBubbles, ground, panelRewind;
    /// <summary>
    /// Buffer of 40 entries, allocated in Start. SetFeatherColors reads the live feathers into it,
    /// and Die emits 30, so they all fit.
    /// </summary>
    private ParticleSystem.Particle[] m_Particles;
    private Transform grassParticlesTransform;
    /// <summary>
    /// While true, Update zeroes the velocity each frame. OnEnable sets it for the first-play
    /// tutorial, and the completion callback of Straighten clears it.
    /// </summary>
    public bool freeze;
    /// <summary>
    /// Smoothed steering bend, clamped to ±1.75 in Animate. Times 25 this gives joint angles of up
    /// to 43.75 degrees.
    /// </summary>
    private float bendFactor;

    /// <summary>
    /// flapping records which animator state Animate last cross-faded to, so each switch happens
    /// once. dead is set by Die and cleared by Wipe and OnEnable. It stops the point-per-second
    /// bonus and the vertical clamp in Update.
    /// </summary>
    private bool flapping, dead;
    public GameObject explosion, bigExplosion;
    /// <summary>
    /// Cached in OnEnable. FixedUpdate compares its emission flag with the head depth to decide
    /// when to call SwitchBubbles.
    /// </summary>
    private ParticleSystem bubblesPS;

    /// <summary>
    /// Both start at 1 and are set to 1.2 and 1.15 by SetBird and SetBirdForTrial. Speed scales the
    /// translation in Update, and maneuver scales the rotation per frame.
    /// </summary>
    private float myManeuverRating = 1.0f, mySpeedRating = 1.0f;

    /// <summary>
    /// FixedUpdate clears this flag before the physics step, and OnTriggerStay2D sets it again
    /// during the step while the bird overlaps a Water collider. So in Update it means the bird
    /// touched water in the latest physics step.
    /// </summary>
    public bool inWater;
    /// <summary>
    /// True while the Straighten tween runs. It blocks both steering branches in Update.
    /// </summary>
    private bool noInput;
    /// <summary>
    /// Handles to running coroutines, kept so each one can be stopped before it is restarted.
    /// setCurrentScaleX and setCurrentScaleY also act as busy flags: SetCurrentScale starts a new
    /// flip only while the handle is null.
    /// </summary>
    private IEnumerator comboTweet, dropWater, call, setCurrentScaleX, setCurrentScaleY;

    /// <summary>
    /// Each component is kept at +1 or -1. x follows the direction of travel and y is -1 while the
    /// bird is upside down. Animate turns them into 0 or 180 degree rotations of the body, and the
    /// bend in Animate is multiplied by both.
    /// </summary>
    public Vector2 currentScale = Vector2.one;

    public GameObject plusText, tutorialSpeechBubble, speechBubble;
    /// <summary>
    /// Update moves these every frame so the bubble stays above the bird and the arrow stays under
    /// the head.
    /// </summary>
    Transform speechBubbleTransform, speechBubbleArrowTransform;

    public GameObject directive;

    /// <summary>
    /// SetBird and SetBirdForTrial write the same sprites and colors to both sets. Animate places
    /// the clone set on the opposite screen edge whenever the bird is near the wrap line.
    /// </summary>
    public GameObject myBody, myHead, myWing, myTail, myLegs, myEye, myBeakUpper, myBeakLower,
                      myClone, myCloneHead, myCloneWing, myCloneTail, myCloneLegs, myCloneEye, myCloneBeakUpper, myCloneBeakLower, 
                      myCloneHeadJoint, myCloneWingJoint, myCloneTailJoint, myCloneLegsJoint;

    /// <summary>
    /// Hat objects, used only when DataScript.christmas is set. The photo hat is posed by PutHatOn
    /// but never falls.
    /// </summary>
    public GameObject mySantaHat, myCloneSantaHat, mySantaHatPhoto;
    private Transform mySantaHatTransform;
    /// <summary>
    /// Used in two directions. After the hat falls it counts up, and the hat can be caught only
    /// after 0.5 s. While the hat is worn it counts down, and each 10 s worn gives 5 coins before
    /// it is reset to 0.
    /// </summary>
    private float santaHatFallTimer;

    /// <summary>
    /// Clone transforms cached in OnEnable and written by Animate each frame while the clone is
    /// shown.
    /// </summary>
    private Transform myCloneTransform, myCloneHeadJointTransform, myCloneWingJointTransform, myCloneTailJointTransform, myCloneLegsJointTransform;

    public GameObject myShadow, myShield, myCloneShield, myCloneShadow;
    Transform myCloneShadowTransform, myShadowTransform, myBodyTransform;
    public GameObject myHeadJoint, myTailJoint, myLegJoint, myWingJoint;
    Transform myHeadJointTransform, myWingJointTransform, myTailJointTransform, myLegJointTransform;
    /// <summary>
    /// SetBird destroys and replaces this trail with a prefab chosen by the bird's name.
    /// myTrailRenderer always tracks the current instance.
    /// </summary>
    public GameObject myTrail;
    TrailRenderer myTrailRenderer;
    public GameObject splash, bubbles, circleParticles, slowEffect;
    CanvasGroup slowEffectGroup;
    public GameObject windEffectUp, windEffectDown;
    /// <summary>
    /// Update blends between these two colors by (|vx| - 7) / 10, which Color.Lerp clamps. The
    /// streaks start to show above a forward speed of 7 and reach full alpha at 17; for example, vx
    /// = 12 gives t = 0.5 and alpha 0.2.
    /// </summary>
    Color windEffectFullColor = new Color(1f, 1f, 1f, 0.4f), windEffectClearColor = new Color(1f, 1f, 1f, 0f);
    SpriteRenderer windEffectUpSR, windEffectDownSR;

    Animator myBodyAnimator;
    /// <summary>
    /// Cleared in OnEnable and Wipe.
    /// </summary>
    public List<GameObject> circlePool = new List<GameObject>();

    /// <summary>
    /// Per-round statistics, set to 0 by Wipe. distanceTravelled and highSpeed are measured in
    /// velocity units, before the speed multipliers.
    /// </summary>
    public float distanceTravelled, highSpeed, timeUnderwater;
    float currentSpeed;
    public int collectedCoins;
    /// <summary>
    /// Horizontal wrap bound. Start reads it from MainCamera only in scene 1. Crossing ±limitPosX
    /// teleports the bird to the other side, and the clone appears within 1.3 units of either
    /// bound.
    /// </summary>
    public float limitPosX;
    Transform myTransform;
    /// <summary>
    /// myVelocity is in the bird's own axes, because Translate moves in local space by default, so
    /// x is forward speed. myWorldVelocity is the world displacement per second of the last frame.
    /// </summary>
    public Vector2 myVelocity, myWorldVelocity;

    Renderer myRenderer;
    MainCamera mainCameraScript;
    GameObject canvas;
    /// <summary>
    /// Set to 0 in OnEnable and Wipe.
    /// </summary>
    public int createdCircleCount;
    int hits;
    /// <summary>
    /// The AudioSources on the bird, in component order. Index 0 is the flight loop that follows
    /// speed, 1 plays tree and rock one-shots, 2 is the grass loop and 3 plays the bird's call. At
    /// least four sources are required.
    /// </summary>
    AudioSource[] sounds;
    public float createInterval = 1.25f;

    /// <summary>
    /// Counts catches made while the bird keeps steering to the same side. It resets when the side
    /// changes or the touch leaves the outer quarters. Three or more earn Crescent.
    /// </summary>
    int crescentHitCount;
    /// <summary>
    /// The bird's z rotation at the last three normal-circle catches. The three starting values
    /// differ, so Javelin cannot fire before three real catches.
    /// </summary>
    float[] last3HitRot = new float[3] { 1.0f, 2.0f, 3.0f };
    /// <summary>
    /// gotBestScore and gotBestCombo stop the best-score and best-combo celebrations from repeating
    /// within a round or combo. rewindOffered makes Die offer the rewind panel at most once per
    /// round.
    /// </summary>
    public bool gotBestScore, gotBestCombo, rewindOffered;
    /// <summary>
    /// The time scale Update eases toward while the SLOWER power-up (timeLeft12) is active.
    /// Catching that circle sets it to 0.75.
    /// </summary>
    public float timeScaleTarget = 1.0f;
    /// <summary>
    /// Stage from 1 to 10, set by CheckForLevelUp. Mathf.Lerp(0.94444f, 1.5f, level * 0.1f) scales
    /// both movement and rotation: level 1 gives 1.0, level 5 about 1.22 and level 10 gives 1.5.
    /// </summary>
    public int level = 1;

    /// <summary>
    /// Pose captured in OnEnable. Wipe restores all three values, Die restores rotation and scale,
    /// and Update eases the scale back toward orgSca.
    /// </summary>
    Vector3 orgPos;
    Quaternion orgRot;
    Vector3 orgSca;

    /// <summary>
    /// Score label used while DataScript.matchInProgress is set. Each award sets its scale to 1.75,
    /// and Update eases it back to 1.
    /// </summary>
    public GameObject myScore;
    RectTransform myScoreRT;
    /// <summary>
    /// Tween ids of the camera shake, kept so Shake and Reset can cancel a running shake before
    /// starting another.
    /// </summary>
    int shakeTweenId, shakeAmountTweenId;
    public GameObject powerUpBar, powerUpSprite, scoreText, timerText;
    /// <summary>
    /// Score at the end of the previous frame. Update sends one 'S' message whenever the score has
    /// risen since then.
    /// </summary>
    int lastScore;
    public int score;

    public GameObject yellowCircleInstance, redCircleInstance, doubleCircleInstance,
                      redGuidedCircleInstance, blackCircleInstance, goldCircleInstance, longCircleInstance,
                      shortCircleInstance, slowCircleInstance, fastCircleInstance, magnetCircleInstance,
                      multiplyCircleInstance, bombCircleInstance, windCircleInstance, iceCircleInstance, pointCircleInstance, shieldCircleInstance;

    /// <summary>
    /// Current combo length. A catch more than comboWindow seconds after the previous one starts it
    /// over at 1.
    /// </summary>
    public int hitCount;
    /// <summary>
    /// Combo catches made while in water. The comboUnderwater event fires from the second one.
    /// </summary>
    int hitCountUnderwater;
    /// <summary>
    /// Seconds left for each power-up, named by the circle type that grants it. Any negative value
    /// means inactive. Update counts them down, and timeLeft16 drains twice as fast, so its 10 s
    /// grant lasts 5 s, matching the 5 s ice bar.
    /// </summary>
    float timeLeft11 = -1, timeLeft12 = -1, timeLeft13 = -1, timeLeft14 = -1, timeLeft16 = -1, timeLeft21 = -1, timeLeft22 = -1, timeLeft23 = -1;
    /// <summary>
    /// Factor applied to every circle award. This class only reads it.
    /// </summary>
    public int multiplyCounter = 1;

    /// <summary>
    /// 2 while the bird dives (not flapping) and has the DiveDouble ability, otherwise 1. It
    /// doubles circle points and adds the DIVING label in CreatePlus.
    /// </summary>
    int diveFactor = 1;

    /// <summary>
    /// hitTimer counts scaled seconds since the last normal or double catch. comboWindow is 1.1 s,
    /// or 1.65 s with ComboWindowLonger, and SetBird sets it.
    /// </summary>
    float hitTimer, comboWindow = 1.1f;
    /// <summary>
    /// holdTime is the signed steering time: it grows while the right quarter is held, falls below
    /// 0 while the left is held, and is 0 when not steering. totalRotAmount adds up the signed
    /// rotation toward the ±360 loop check.
    /// </summary>
    public float holdTime, totalRotAmount;

    /// <summary>
    /// Records whether the last SetTrail call had a nonzero time. CheckVisibility uses it to switch
    /// the trail back on after a wrap.
    /// </summary>
    bool trailEnabled = true;
    public bool inShop;

    /// <summary>
    /// Eases toward 0.4 in water and back toward 1 out of it. Update multiplies vx by it before
    /// moving and divides it back out afterwards, so water slows the motion without lowering the
    /// stored speed.
    /// </summary>
    float waterFactor = 1f;

    /// <summary>
    /// Steering strength: 0.8 when not steering, easing toward 1.35 times the maneuver bonus while
    /// a side is held. It is capped at 1.5 times that bonus.
    /// </summary>
    float steerFactor = 0.8f;
    /// <summary>
    /// Accumulates scaled time for the point-per-second ability, which checks it every 3 s.
    /// </summary>
    float ppsTimer = 0f;

    RectTransform rTransform;
    /// <summary>
    /// Bird position at the end of the previous Update. World velocity, Parallax and the water tilt
    /// use it, and CheckVisibility resets it after a wrap so the jump is not read as motion.
    /// </summary>
    Vector3 lastPos;
    /// <summary>
    /// Icons indexed by the switch statements in SetPowerUpBarAsync, which map each circle type to
    /// one entry.
    /// </summary>
    public Sprite[] powerUpSprites;

    int redCircleCount, goldCircleCount;
    /// <summary>
    /// magnet and iced are re-derived every frame from timeLeft13 and timeLeft16. shield is set by
    /// the shield ability or circle and is used up by one FAIL or GUIDED circle or big explosion.
    /// theAllSeingEye is set by SeeAll.
    /// </summary>
    public bool magnet, wind, iced, shield, theAllSeingEye;
    public DataScript dataScript;
    /// <summary>
    /// Multiplier for the extra push Update applies while wind is true: 2 units per second times
    /// this value.
    /// </summary>
    public float windFactor;
    /// <summary>
    /// Scaled seconds since enable or reset. CheckVisibility runs only after 0.2 s.
    /// </summary>
    public float time;
    /// <summary>
    /// Whole seconds left in timer mode. OnEnable starts it at 61 and shows 1:01, and the first
    /// tick at 0.7 s brings it to 60. Reset starts at 60 with the first tick after 1 s.
    /// </summary>
    public int timer;
    public Color[] birdColors;
    /// <summary>
    /// Index of the bird whose looks are applied. SetBird skips re-skinning when asked for the same
    /// index.
    /// </summary>
    public int currentColorIndex;

    /// <summary>
    /// When DataScript.christmas is set, stops any fall or slide tweens, zeroes the fall timer,
    /// parents the hat to the head, re-activates both hats and poses the photo hat. Bird id 126
    /// uses its own offset and scale 0.35, while every other id uses 0.31. With immediate the hat
    /// snaps into place; otherwise it tweens there over 0.3 s, which is how Update puts it back
    /// after a catch.
    /// </summary>
    void PutHatOn(bool immediate = false, sbyte id = 0)
    {
        if (!DataScript.christmas)
            return;

        Debug.Log("Putting hat on for bird ID = " + id + "...");

        // Cancelling first stops the DropHat and ResetSantaHat tweens from moving the hat after
        // reparenting, and keeps their completion callbacks from starting the slide loop again.
        LeanTween.cancel(mySantaHat);
        santaHatFallTimer = 0f;

        mySantaHatTransform = mySantaHat.transform;
        // Assigning parent keeps the hat's world position, so the tween below starts from wherever
        // the hat was caught.
        mySantaHatTransform.parent = myHead.transform;

        if (!mySantaHat.activeSelf)
            mySantaHat.SetActive(true);
        if (!myCloneSantaHat.activeSelf)
            myCloneSantaHat.SetActive(true);

        mySantaHatPhoto.transform.localPosition = (id == 126) ?
            new Vector3(-0.016f, 0.541f, -0.1f) : new Vector3(0.046f, 0.413f, -0.1f);
        mySantaHatPhoto.transform.localScale = (id == 126) ? Vector3.one * .35f : Vector3.one * 0.31f;
        
        // Only the snap path copies the pose to the clone hat and sets the final rotation and
        // scale directly. The tween path moves and rotates only the main hat.
        if (immediate)
        {
            mySantaHatTransform.localPosition = (id == 126) ? 
                new Vector3(-0.016f, 0.541f, -0.1f) : new Vector3(0.046f, 0.413f, -0.1f);
            mySantaHatTransform.localScale = (id == 126) ? Vector3.one * .35f : Vector3.one * 0.31f;
            mySantaHatTransform.localEulerAngles = Vector3.forward * 2f;
            myCloneSantaHat.transform.localPosition = mySantaHatTransform.localPosition;
        }
        else
        {
            LeanTween.moveLocal(mySantaHat, (id == 126) ? new Vector3(-0.016f, 0.541f, -0.1f) : new Vector3(0.046f, 0.413f, -0.1f), 0.3f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.rotateLocal(mySantaHat, new Vector3(0f, 0f, 2f), 0.3f).setEase(LeanTweenType.easeOutCubic);
        }
    }

    /// <summary>
    /// Applies the bird at index in DataScript.instance.birds. It always updates currentBird and
    /// the combo window. When index equals currentColorIndex and bypassIndexCheck is false, it only
    /// refreshes the hat. Otherwise it copies the bird's sprites and colors to the eight parts of
    /// both bodies, replaces the trail, and sets the speed and maneuver ratings.
    /// </summary>
    public void SetBird(int index, bool bypassIndexCheck = false)
    {
        DataScript.instance.currentBird = DataScript.instance.birds[index];
        // Must follow the currentBird assignment, because IsAbility reads currentBird to check for
        // ComboWindowLonger.
        comboWindow = IsAbility(DataScript.Ability.ComboWindowLonger) ? 1.65f : 1.1f;

        Debug.Log("Setting Bird...");

        if (currentColorIndex == index && !bypassIndexCheck)
        {
            PutHatOn(true, DataScript.instance.currentBird.id);
            return;
        }
            
        DataScript.Bird bird = DataScript.instance.birds[index];

        // The hat is snapped on before the skin changes, with the new bird's id choosing its
        // offset.
        PutHatOn(true, bird.id);

        myBody.GetComponent<SpriteRenderer>().sprite = bird.bodySprite;
        myHead.GetComponent<SpriteRenderer>().sprite = bird.headSprite;
        myWing.GetComponent<SpriteRenderer>().sprite = bird.wingSprite;
        myTail.GetComponent<SpriteRenderer>().sprite = bird.tailSprite;
        myBeakUpper.GetComponent<SpriteRenderer>().sprite = bird.beakUpperSprite;
        myBeakLower.GetComponent<SpriteRenderer>().sprite = bird.beakLowerSprite;
        myLegs.GetComponent<SpriteRenderer>().sprite = bird.legSprite;
        myEye.GetComponent<SpriteRenderer>().sprite = bird.eyeSprite;

        myClone.GetComponent<SpriteRenderer>().sprite = bird.bodySprite;
        myCloneHead.GetComponent<SpriteRenderer>().sprite = bird.headSprite;
        myCloneWing.GetComponent<SpriteRenderer>().sprite = bird.wingSprite;
        myCloneTail.GetComponent<SpriteRenderer>().sprite = bird.tailSprite;
        myCloneLegs.GetComponent<SpriteRenderer>().sprite = bird.legSprite;
        myCloneEye.GetComponent<SpriteRenderer>().sprite = bird.eyeSprite;
        myCloneBeakUpper.GetComponent<SpriteRenderer>().sprite = bird.beakUpperSprite;
        myCloneBeakLower.GetComponent<SpriteRenderer>().sprite = bird.beakLowerSprite;

        myBody.GetComponent<SpriteRenderer>().color = bird.bodyColor;
        myHead.GetComponent<SpriteRenderer>().color = bird.headColor;
        myWing.GetComponent<SpriteRenderer>().color = bird.wingColor;
        myTail.GetComponent<SpriteRenderer>().color = bird.tailColor;
        // Both beak halves share one color, on the main body and on the clone.
        myBeakUpper.GetComponent<SpriteRenderer>().color = bird.beakColor;
        myBeakLower.GetComponent<SpriteRenderer>().color = bird.beakColor;
        myLegs.GetComponent<SpriteRenderer>().color = bird.legColor;
        myEye.GetComponent<SpriteRenderer>().color = bird.eyeColor;

        myClone.GetComponent<SpriteRenderer>().color = bird.bodyColor;
        myCloneHead.GetComponent<SpriteRenderer>().color = bird.headColor;
        myCloneWing.GetComponent<SpriteRenderer>().color = bird.wingColor;
        myCloneTail.GetComponent<SpriteRenderer>().color = bird.tailColor;
        myCloneLegs.GetComponent<SpriteRenderer>().color = bird.legColor;
        myCloneEye.GetComponent<SpriteRenderer>().color = bird.eyeColor;
        myCloneBeakUpper.GetComponent<SpriteRenderer>().color = bird.beakColor;
        myCloneBeakLower.GetComponent<SpriteRenderer>().color = bird.beakColor;
        
        // Destroy takes effect at the end of the frame, while the field is replaced at once by the
        // new instance below.
        if (myTrail)
            Destroy(myTrail);

        // The trail prefab is chosen by name, so each bird needs a prefab named Trail followed by
        // its name under a Resources/Trails folder.
        myTrail = (GameObject)Instantiate(Resources.Load("Trails/Trail" + bird.name));
        myTrail.transform.SetParent(myBody.transform);
        // Places the trail slightly behind the body's origin, in body-local units.
        myTrail.transform.localPosition = new Vector3(-0.174f, 0.003f, 0);
        myTrailRenderer = myTrail.GetComponent<TrailRenderer>();

        // These ratings are the same for every bird.
        mySpeedRating = 1.2f;
        myManeuverRating = 1.15f;
        currentColorIndex = index;
    }

    /// <summary>
    /// Like SetBird, but looks the bird up by id. On a match it stores the index as
    /// currentColorIndex and DataScript.selectedBirdIndex and sets that bird's onTrial to 2. It
    /// then skins both bodies, replaces the trail, sets the ratings, and finally refreshes
    /// currentBird and the combo window from the selected index. If no id matches, the selection is
    /// left as it was and the skinning uses a new DataScript.Bird.
    /// </summary>
    public void SetBirdForTrial(sbyte id, bool bypassIndexCheck = false)
    {
        DataScript.Bird bird = new DataScript.Bird();

        for (int i = 0; i < DataScript.instance.birds.Length; i++)
        {
            if (DataScript.instance.birds[i].id == id)
            {
                bird = DataScript.instance.birds[i];

                currentColorIndex = i;
                DataScript.selectedBirdIndex = currentColorIndex;
                // OnEnable and Reset give the trial greeting only when onTrial is 1, so a bird set
                // here gets the ordinary greetings.
                DataScript.instance.birds[i].onTrial = 2;

                break;
            }
        }

        PutHatOn(true, bird.id);

        myBody.GetComponent<SpriteRenderer>().sprite = bird.bodySprite;
        myHead.GetComponent<SpriteRenderer>().sprite = bird.headSprite;
        myWing.GetComponent<SpriteRenderer>().sprite = bird.wingSprite;
        myTail.GetComponent<SpriteRenderer>().sprite = bird.tailSprite;
        myBeakUpper.GetComponent<SpriteRenderer>().sprite = bird.beakUpperSprite;
        myBeakLower.GetComponent<SpriteRenderer>().sprite = bird.beakLowerSprite;
        myLegs.GetComponent<SpriteRenderer>().sprite = bird.legSprite;
        myEye.GetComponent<SpriteRenderer>().sprite = bird.eyeSprite;

        myClone.GetComponent<SpriteRenderer>().sprite = bird.bodySprite;
        myCloneHead.GetComponent<SpriteRenderer>().sprite = bird.headSprite;
        myCloneWing.GetComponent<SpriteRenderer>().sprite = bird.wingSprite;
        myCloneTail.GetComponent<SpriteRenderer>().sprite = bird.tailSprite;
        myCloneLegs.GetComponent<SpriteRenderer>().sprite = bird.legSprite;
        myCloneEye.GetComponent<SpriteRenderer>().sprite = bird.eyeSprite;
        myCloneBeakUpper.GetComponent<SpriteRenderer>().sprite = bird.beakUpperSprite;
        myCloneBeakLower.GetComponent<SpriteRenderer>().sprite = bird.beakLowerSprite;

        myBody.GetComponent<SpriteRenderer>().color = bird.bodyColor;
        myHead.GetComponent<SpriteRenderer>().color = bird.headColor;
        myWing.GetComponent<SpriteRenderer>().color = bird.wingColor;
        myTail.GetComponent<SpriteRenderer>().color = bird.tailColor;
        myBeakUpper.GetComponent<SpriteRenderer>().color = bird.beakColor;
        myBeakLower.GetComponent<SpriteRenderer>().color = bird.beakColor;
        myLegs.GetComponent<SpriteRenderer>().color = bird.legColor;
        myEye.GetComponent<SpriteRenderer>().color = bird.eyeColor;

        myClone.GetComponent<SpriteRenderer>().color = bird.bodyColor;
        myCloneHead.GetComponent<SpriteRenderer>().color = bird.headColor;
        myCloneWing.GetComponent<SpriteRenderer>().color = bird.wingColor;
        myCloneTail.GetComponent<SpriteRenderer>().color = bird.tailColor;
        myCloneLegs.GetComponent<SpriteRenderer>().color = bird.legColor;
        myCloneEye.GetComponent<SpriteRenderer>().color = bird.eyeColor;
        myCloneBeakUpper.GetComponent<SpriteRenderer>().color = bird.beakColor;
        myCloneBeakLower.GetComponent<SpriteRenderer>().color = bird.beakColor;

        if (myTrail)
            Destroy(myTrail);

        myTrail = (GameObject)Instantiate(Resources.Load("Trails/Trail" + bird.name));
        myTrail.transform.SetParent(myBody.transform);
        myTrail.transform.localPosition = new Vector3(-0.174f, 0.003f, 0);
        myTrailRenderer = myTrail.GetComponent<TrailRenderer>();

        mySpeedRating = 1.2f;
        myManeuverRating = 1.15f;

        // currentBird is taken from the selected index after the search, and the combo window is
        // computed after it, because IsAbility reads currentBird.
        DataScript.instance.currentBird = DataScript.instance.birds[DataScript.selectedBirdIndex];
        comboWindow = IsAbility(DataScript.Ability.ComboWindowLonger) ? 1.65f : 1.1f;

        Debug.Log("Trying " + DataScript.selectedBirdIndex);
    }

    /// <summary>
    /// Prepares a round when the component is enabled outside scene 0. It keeps the object across
    /// scene loads, caches transforms and components, registers itself with DataScript and
    /// MainCamera, sets up timer mode, records the start pose for Wipe, applies the selected bird
    /// and a shield ability, and queues a greeting. Update, FixedUpdate and Animate all depend on
    /// these caches.
    /// </summary>
    void OnEnable()
    {
        // Scene 0 skips all setup. Update returns early there too, and FixedUpdate returns while
        // its cached joint transform is null.
        if (Application.loadedLevel == 0)
        {
            return;
        }

        // Base vertical limit. CheckForLevelUp raises it by 0.15 per stage, and Update clamps the
        // bird inside it.
        DataScript.yLimit = 5f;

        DontDestroyOnLoad(transform.gameObject);

        DataScript.justUnlocked = -1;

        windEffectUpSR = windEffectUp.GetComponent<SpriteRenderer>();
        windEffectDownSR = windEffectDown.GetComponent<SpriteRenderer>();

        myBodyTransform = myBody.transform;
        myBodyAnimator = myBody.GetComponent<Animator>();

        myHeadJointTransform = myHeadJoint.transform;
        myWingJointTransform = myWingJoint.transform;
        myTailJointTransform = myTailJoint.transform;
        myLegJointTransform = myLegJoint.transform;

        myCloneTransform = myClone.transform;
        myCloneHeadJointTransform = myCloneHeadJoint.transform;
        myCloneWingJointTransform = myCloneWingJoint.transform;
        myCloneTailJointTransform = myCloneTailJoint.transform;
        myCloneLegsJointTransform = myCloneLegsJoint.transform;

        if (DataScript.christmas)
        {
            mySantaHat.SetActive(true);
            mySantaHatTransform = mySantaHat.transform;

            myCloneSantaHat.SetActive(true);
        }

        grassParticlesTransform = grassParticles.transform;

        if (DataScript.effectsEnabled)
        {
            if (!bubbles.activeSelf)
            {
                bubbles.SetActive(true);
            }
        }

        // Only the first three rows are used.
        for (int i = 0; i < 3; i++)
        {
            mountainRowTransform[i] = mountainRows[i].transform;
            treeRowTransform[i] = treeRows[i].transform;
        }

        // Objects tagged Canvas and DataObject must exist here. The canvas becomes the parent of
        // new power-up bars.
        canvas = GameObject.FindGameObjectWithTag("Canvas");
        dataScript = GameObject.FindGameObjectWithTag("DataObject").GetComponent<DataScript>();
        DataScript.leafScript = this;

        Camera.main.GetComponent<MainCamera>().leaf = this.gameObject;

        speechBubbleTransform = speechBubble.transform;
        // Child 1 of the speech bubble is its arrow, which Update keeps under the head.
        speechBubbleArrowTransform = speechBubbleTransform.GetChild(1);

        bubblesPS = bubbles.GetComponent<ParticleSystem>();
        bubblesPS.renderer.sortingLayerName = "ParticleLayer";

        myScoreRT = myScore.GetComponent<RectTransform>();

        myShadowTransform = myShadow.transform;
        myCloneShadowTransform = myCloneShadow.transform;

        time = 0f;
        // Timer mode shows 1:01 at once. CancelInvoke before InvokeRepeating keeps repeated
        // enables from stacking two tickers; the first tick comes after 0.7 s and then every
        // second.
        if (DataScript.gameMode == DataScript.GameMode.Timer)
        {
            timer = 61;
            
            SetTimerText();

            CancelInvoke("SetTimer");
            InvokeRepeating("SetTimer", 0.7f, 1f);
        }
        else
            if(timerText.GetComponent<TMPro.TextMeshProUGUI>().enabled)
                timerText.GetComponent<TMPro.TextMeshProUGUI>().enabled = false;

        createdCircleCount = 0;
        DataScript.additiveInterval = 0f;
        DataScript.currentInterval = 0f;

        // The order of the AudioSource components fixes the roles of sounds[0] to sounds[3] used
        // throughout.
        sounds = GetComponents<AudioSource>();
        myTransform = GetComponent<Transform>();
        circlePool.Clear();

        mainCameraScript = Camera.main.GetComponent<MainCamera>();

        // Recorded before the position is set below, so Wipe returns the bird to the pose it had
        // when enabled, not to the tutorial or origin spot.
        orgPos = myTransform.position;
        orgRot = myTransform.rotation;
        orgSca = myTransform.localScale;
        lastPos = orgPos;

        // Taken from the trail assigned in the inspector. The SetBird call further down replaces
        // both the trail and this reference.
        myTrailRenderer = myTrail.GetComponent<TrailRenderer>();

        if (!DataScript.effectsEnabled)
        {
            myTrail.SetActive(false);
        }

        // First play without a match: the bird is frozen at (0, 0.5) and a tutorial bubble is
        // spawned with a reference back to this script. Straighten's completion later unfreezes
        // it.
        if (!DataScript.matchInProgress && DataScript.firstTimePlaying)
        {
            freeze = true;
            myTransform.position = new Vector3(0f, 0.5f, 0f);
            GameObject tutorialSpeechBubbleInstance = (GameObject)Instantiate(tutorialSpeechBubble);
            tutorialSpeechBubbleInstance.GetComponent<TutorialSpeech>().leafScript = this;
        }
        else
        {
            myTransform.position = Vector3.zero;
        }

        dead = false;
        // Collapses x and y scale to 0 and keeps z. Update's ease toward orgSca then grows the
        // bird in, provided time is not stopped and the game is not over.
        myTransform.localScale = Vector3.zero + Vector3.forward * myTransform.localScale.z;
        slowEffectGroup = slowEffect.GetComponent<CanvasGroup>();

        DataScript.objectiveUnlockedThisRound = false;

        SetBird(DataScript.selectedBirdIndex);

        waterFactor = 1f;
        inWater = false;
        SwitchBubbles(false);

        // The Shield ability starts every round with the shield up and scales it in to 2.1 over
        // 0.7 s.
        if (IsAbility(DataScript.Ability.Shield))
        {
            shield = true;
            myShield.SetActive(true);
            myCloneShield.SetActive(true);
            LeanTween.cancel(myShield);
            LeanTween.scale(myShield, Vector3.one * 2.1f, 0.7f).setEase(LeanTweenType.easeOutCubic);
        }

        // A first meeting gets a one-time greeting and clears the flag. A bird on trial (onTrial
        // == 1) gets one of two lines at random. Any other case waits in WelcomeBackTweet.
        if (DataScript.meetingFirstTime)
        {
            TweetFromMouth(1.0f, "Hey!", "Nice to <b>meet\nyou</b> buddy!");
            DataScript.meetingFirstTime = false;
        }
        else if (DataScript.instance.birds[DataScript.selectedBirdIndex].onTrial == 1)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
                TweetFromMouth(1.0f, "Hey <b>buddy!</b>", "Nice to\n<b>meet you!</b>");
            else
                TweetFromMouth(1.0f, "Hey <b>buddy!</b>", "Hope you\n<b>like me!</b>");
        }
        else
        {
            StartCoroutine(WelcomeBackTweet());
        }
    }

    /// <summary>
    /// After CoroutineUtil.WaitForRealSeconds(1f), picks a greeting from
    /// DataScript.daysSinceLastLaunch. The thresholds are tested from largest to smallest, so the
    /// first match wins: 730, 365, 60 (months shown as days / 30), 14 (weeks as days / 7), 7 and 2
    /// days. Below 2 days it uses one of three short lines at random.
    /// </summary>
    IEnumerator WelcomeBackTweet()
    {
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1f));

        if(DataScript.daysSinceLastLaunch >= 730)
        {
            TweetFromMouth(1.0f, "Hey, It's been\n<b>years!</b>", "Where were\nyou <b>buddy?!</b>");
        }
        else if (DataScript.daysSinceLastLaunch >= 365)
        {
            TweetFromMouth(1.0f, "Hey, It's been\n<b>a year!</b>", "Where were\nyou <b>buddy?!</b>");
        }
        else if(DataScript.daysSinceLastLaunch >= 60)
        {
            TweetFromMouth(1.0f, "It's been\n<b>" + DataScript.daysSinceLastLaunch / 30 + " months!</b>", "I was\n<b>worried about you!</b>");
        }
        else if (DataScript.daysSinceLastLaunch >= 14)
        {
            TweetFromMouth(1.0f, "It's been\n<b>" + (DataScript.daysSinceLastLaunch / 7) + " weeks</b> buddy!", "I was\n<b>worried about you!</b>");
        }
        else if (DataScript.daysSinceLastLaunch >= 7)
        {
            TweetFromMouth(1.0f, "How was\nyour week <b>buddy!</b>", "I <b>missed you!</b>");
        }
        else if(DataScript.daysSinceLastLaunch >= 2)
        {
            TweetFromMouth(1.0f, "<b>Welcome\nback</b> buddy!", string.Empty);
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so this yields 0, 1 or 2,
            // one per case.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    TweetFromMouth(1.0f, "Let's do this\n<b>buddy!</b>", string.Empty);
                    break;
                case 1:
                    TweetFromMouth(1.0f, "<b>Come on</b>\nbuddy!", string.Empty);
                    break;
                case 2:
                    TweetFromMouth(1.0f, "<b>Let's go</b>\nbuddy!", string.Empty);
                    break;
            }
        }
    }

    /// <summary>
    /// Allocates the feather buffer, reads the wrap bound from MainCamera in scene 1, and starts
    /// RandomPowerUp every second after a 2 s delay. RandomPowerUp applies its own ability and mode
    /// checks.
    /// </summary>
    void Start()
    {
        m_Particles = new ParticleSystem.Particle[40];

        if (Application.loadedLevel == 1)
        {
            limitPosX = Camera.main.GetComponent<MainCamera>().limitPosX;
        }

        InvokeRepeating("RandomPowerUp", 2f, 1f);
    }

    /// <summary>
    /// Switches the bubble effect on when the head goes below y -4.1 and off at or above it. Each
    /// branch acts only when the emission state disagrees, so SwitchBubbles and its sound change
    /// run once per crossing. It then clears inWater so OnTriggerStay2D can set it again during
    /// this physics step.
    /// </summary>
    void FixedUpdate()
    {
        // The joint cache is set by OnEnable, which returns early in scene 0, so this guard also
        // keeps FixedUpdate idle there.
        if (!myHeadJointTransform)
        {
            return;
        }

        if (myHeadJointTransform.position.y < -4.1f)
        {
            if (!bubblesPS.enableEmission)
            {
                SwitchBubbles(true);
            }
        }
        else if (myHeadJointTransform.position.y >= -4.1f)
        {
            if (bubblesPS.enableEmission)
            {
                SwitchBubbles(false);
            }
        }

        inWater = false;
    }

    void Update()
    {
        float rotAmount = 0f; //Setting rotAmount to 0 each frame is required even if Time.timeScale is 0.

        if (Application.loadedLevel == 0)
        {
            return;
        }

        // Both use scaled time, so slow motion also stretches combo timing and the
        // point-per-second timer.
        time += Time.deltaTime;
        hitTimer += Time.deltaTime;

        if (score > lastScore)
        {
            RTMPListener.SendMessage('S');
            lastScore = score;
        }

        // Point-per-second ability: every 3 scaled seconds while alive, it gives 1 point when the
        // local clock hour is 17 or later, or 4 or earlier, outside Free mode. Subtracting 3 keeps
        // the leftover time for the next check.
        if (!dead)
        {
            ppsTimer += Time.deltaTime;
            if (ppsTimer > 3f)
            {
                ppsTimer -= 3f;
                if (IsAbility(DataScript.Ability.PointPerSecond))
                {
                    if (System.DateTime.Now.Hour >= 17 || System.DateTime.Now.Hour <= 4)
                    {
                        if (DataScript.gameMode != DataScript.GameMode.Free)
                        {
                            score += 1;
                            GainScore(1, Vector3.zero, true);
                        }
                    }
                }
            }
        }
        
        diveFactor = (!flapping && IsAbility(DataScript.Ability.DiveDouble)) ? 2 : 1;
        // Easing into water (rate 2.5) is slower than easing out (rate 6), so the drag builds
        // gradually and lifts quickly.
        waterFactor = (inWater) ? Mathf.Lerp(waterFactor, 0.4f, Time.deltaTime * 2.5f) : Mathf.Lerp(waterFactor, 1f, Time.deltaTime * 6f);
        // The countdowns pause while the time scale is 0, as during the rewind offer. Otherwise
        // they advance by DataScript.realDeltaTime rather than Time.deltaTime. timeLeft16 uses
        // twice that rate.
        if (Time.timeScale != 0)
        {
            timeLeft11 -= DataScript.realDeltaTime;
            timeLeft12 -= DataScript.realDeltaTime;
            timeLeft13 -= DataScript.realDeltaTime;
            timeLeft14 -= DataScript.realDeltaTime;
            timeLeft16 -= DataScript.realDeltaTime * 2f;
            
            timeLeft21 -= DataScript.realDeltaTime;
            timeLeft22 -= DataScript.realDeltaTime;
            timeLeft23 -= DataScript.realDeltaTime;
        }

        float maneuver = IsAbility(DataScript.Ability.BetterManeuver) ? 1.3f : 1f;
        // Releasing the steer drops the factor straight back to 0.8, while holding eases it up at
        // rate 2.
        steerFactor = (holdTime != 0) ? Mathf.Lerp(steerFactor, 1.35f*maneuver, Time.deltaTime * 2f) : 0.8f;
        // While climbing (head above body) with a hold longer than 0.5 s, the factor is boosted by
        // tan(z) clamped to 0..5. At z = 45 degrees and 60 fps that is about 1 + 10/60, roughly a
        // 17 percent rise per frame, until the cap on the next line stops it.
        if (myHeadJointTransform.position.y > myBodyTransform.position.y && Mathf.Abs(holdTime) > 0.5f)
        {
            steerFactor *= 1f + (Mathf.Clamp(Mathf.Tan(myTransform.eulerAngles.z * Mathf.Deg2Rad), 0f, 5f) * Time.deltaTime * 10f);
        }
        steerFactor = Mathf.Min(steerFactor, 1.5f*maneuver);

        magnet = timeLeft13 > 0f;
        iced = timeLeft16 > 0f;

        // Degrees to turn this frame: maneuver rating times the stage factor times steerFactor
        // times 160 times DataScript.realDeltaTime. Level 1, rating 1.15, steerFactor 0.8 and 1/60
        // s give about 2.45 degrees. It is 0 while the time scale is at or below 0.25, such as
        // during the 0.02 hit pause, or while the camera is paused.
        rotAmount = (Time.timeScale > 0.25f && !mainCameraScript.paused) ? myManeuverRating* Mathf.Lerp(0.94444f, 1.5f, level * 0.1f) * Vector3.forward.z * steerFactor * 160f * DataScript.realDeltaTime : 0;
        // Only a single touch steers, and neither game over nor the Straighten tween allows it.
        if (Input.touchCount == 1 && !PanelInGame.gameOver && !noInput)
        {
            // The right quarter turns the bird clockwise. Switching over from left steering resets
            // holdTime to 0 and ends the Crescent run.
            if (Input.GetTouch(0).position.x > Screen.width * 0.75f)
            {
                if (holdTime < 0)
                {
                    holdTime = 0;
                    crescentHitCount = 0;
                }
                holdTime += Time.deltaTime;
                transform.Rotate(Vector3.forward * -rotAmount);
                
                // The sign is flipped so clockwise turns are recorded as negative, matching the
                // -360 loop check below and the bend sign in Animate.
                rotAmount *= -1;
                totalRotAmount += rotAmount;
                // One full turn in either direction fires the loop event and clears the total.
                // With the Loop ability outside Free mode it also adds 1 point and shows the LOOP
                // label through the -10 code of CreatePlus.
                if (totalRotAmount <= -360f)
                {
                    DataScript.instance.FireEvent("loop", 1);
                    if (IsAbility(DataScript.Ability.Loop) && DataScript.gameMode != DataScript.GameMode.Free)
                    {
                        score += 1;
                        CreatePlus(-10, myTransform.position, 1, 1);
                        Sound.instance.PlayPopSound(1);
                        GainScore(1, Vector3.zero, true);
                    }
                    totalRotAmount = 0;
                }
            }
            else if (Input.GetTouch(0).position.x < Screen.width * 0.25f && !noInput)
            {
                if (holdTime > 0)
                {
                    holdTime = 0;
                    crescentHitCount = 0;
                }
                holdTime -= Time.deltaTime;
                transform.Rotate(Vector3.forward * rotAmount);
                
                totalRotAmount += rotAmount;
                if (totalRotAmount >= 360f)
                {
                    DataScript.instance.FireEvent("loop", 1);
                    if (IsAbility(DataScript.Ability.Loop) && DataScript.gameMode != DataScript.GameMode.Free)
                    {
                        score += 1;
                        CreatePlus(-10, myTransform.position, 1, 1);
                        Sound.instance.PlayPopSound(1);
                        GainScore(1, Vector3.zero, true);
                    }
                    totalRotAmount = 0;
                }
            }
            else
            {
                // A new touch in the middle half outside a match opens tutorial step 5, but only
                // when a PanelTutorial object exists and no Touch-tagged object is present.
                if (Input.GetTouch(0).phase == TouchPhase.Began && !DataScript.matchInProgress)
                {
                    GameObject touch = GameObject.FindGameObjectWithTag("Touch");
                    GameObject panel = GameObject.FindGameObjectWithTag("PanelTutorial");
                    if (!touch && panel)
                        panel.GetComponent<PanelTutorial>().Show(5);
                }

                // A middle-half touch counts as not steering.
                crescentHitCount = 0;
                holdTime = 0;
            }
        }
        else
        {
            crescentHitCount = 0;
            holdTime = 0;
        }

        // Eases the match score label back to normal size after each award pops it to 1.75.
        myScoreRT.localScale = Vector3.Lerp(myScoreRT.localScale, Vector3.one, Time.deltaTime * 8f);
        float myRotZ = myTransform.eulerAngles.z;
        if (Time.timeScale != 0)
        {
            if (!inWater)
            {
                // Forward thrust from pitch: cos(z + 90 degrees) equals -sin(z), so a nose-down
                // bird at z = 270 gains 12 per second (20 with MoreAcceleration) and a nose-up
                // bird at z = 90 loses the same.
                float vecMagnitude = Mathf.Cos(myRotZ * Mathf.Deg2Rad + Mathf.PI / 2) * Time.deltaTime * ((IsAbility(DataScript.Ability.MoreAcceleration)) ? 20f : 12f);
                // With the new controls and above y 1.5, a step that would flip the sign of vx
                // instead pins it at ±1, so the bird stalls rather than flying backwards.
                if (DataScript.newControls && Mathf.Sign(myVelocity.x + vecMagnitude) != Mathf.Sign(myVelocity.x) && myTransform.position.y > 1.5f)
                {
                    if (myVelocity.x < 0f)
                        myVelocity.x = -1f;
                    else if (myVelocity.x > 0f)
                        myVelocity.x = 1f;
                }
                else
                {
                    myVelocity.x += vecMagnitude;
                    // Very light drag: each frame vx moves 5 percent per second toward 0.
                    myVelocity.x = Mathf.Lerp(myVelocity.x, 0f, Time.deltaTime * 0.05f);
                }

                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // A new touch while steering makes SetCurrentScale check the facing, so
                        // the mirror flip follows the new direction.
                        if (holdTime != 0)
                        {
                            SetCurrentScale();
                        }
                    }
                }

                // Auto-levelling with the new controls, above y 1.5, when not steering and when
                // |vx| is below 1.1. It turns by tan(z) clamped to ±3, times 100 per second,
                // toward the nearer horizontal. At z = 30 degrees that is about 57.7 degrees per
                // second back toward 0, and near 150 degrees it turns toward 180. The amount is
                // also taken off rotAmount and totalRotAmount so the bend and the loop check
                // ignore it.
                if (DataScript.newControls)
                {
                    if (myTransform.position.y > 1.5f && holdTime == 0 && Mathf.Abs(myVelocity.x) < 1.1f)
                    {
                        float levelOutAmount = (Mathf.Clamp(Mathf.Tan(myRotZ * Mathf.Deg2Rad), -3f, 3f)) * Time.deltaTime * 100f;
                        myTransform.Rotate(levelOutAmount * Vector3.back);
                        rotAmount -= levelOutAmount;
                        totalRotAmount -= levelOutAmount;
                    }
                }
            }
        }
        
        // Temporary water drag on movement. The division after Parallax restores the stored speed.
        myVelocity.x *= waterFactor;

        // Vertical drive exists only between y -5 and 2.35. It is 1.75 times cos(z) while |vx| is
        // below 4 and 0.25 times cos(z) at higher speeds, doubled by FlyHigh; for example, level
        // flight at low speed gives 1.75. Outside that band it decays toward 0.
        if (myTransform.position.y < 2.35)
        {
            if (myTransform.position.y > -5f)
            {
                if (Mathf.Abs(myVelocity.x) < 4f)
                {
                    myVelocity.y = 1.75f * Mathf.Sin(myRotZ * Mathf.Deg2Rad + Mathf.PI / 2) *
                        ((IsAbility(DataScript.Ability.FlyHigh)) ? 2 : 1);
                }
                else
                {
                    myVelocity.y = (0.25f) * Mathf.Sin(myRotZ * Mathf.Deg2Rad + Mathf.PI / 2) *
                        ((IsAbility(DataScript.Ability.FlyHigh)) ? 2 : 1);
                }
            }
            else
            {
                myVelocity.y = Mathf.Lerp(myVelocity.y, 0f, Time.deltaTime * 2f);
            }
        }
        else
        {
            myVelocity.y = Mathf.Lerp(myVelocity.y, 0f, Time.deltaTime * 2f);
        }

        if (PanelInGame.gameOver)
        {
            myVelocity = Vector2.Lerp(myVelocity, Vector2.zero, Time.deltaTime * 5f);
        }

        if (freeze)
        {
            myVelocity = Vector2.zero;
        }

        // The BAD EYE power-up (timeLeft22) speeds movement up by 30 percent.
        float speedFactor = timeLeft22 > 0f ? 1.3f : 1f;
        // Moves in local space. The factor is the speed rating times the stage factor, times 1.5
        // with Faster and 1.3 under BAD EYE; level 1 with rating 1.2 and no bonuses moves 1.2
        // times the velocity per second.
        myTransform.Translate(myVelocity * speedFactor * mySpeedRating * Mathf.Lerp(0.94444f, 1.5f, level * 0.1f)* ((IsAbility(DataScript.Ability.Faster)) ? 1.5f : 1f) * Time.deltaTime);

        if (!PanelInGame.gameOver)
        {
            // The statistics use the velocity magnitude after water drag but before the speed
            // multipliers and wind, so they are in velocity units rather than world units.
            float translation = Mathf.Sqrt((myVelocity.x * myVelocity.x) + (myVelocity.y * myVelocity.y));
            distanceTravelled += translation * Time.deltaTime;
            currentSpeed = translation;
            highSpeed = (currentSpeed > (highSpeed)) ? currentSpeed : highSpeed;
            if (inWater)
            {
                timeUnderwater += Time.deltaTime;
            }
        }

        if (wind)
        {
            // Wind pushes along the bird's local x axis, at 2 units per second times windFactor.
            myTransform.Translate(Vector2.right * Time.deltaTime * 2f * windFactor);
        }

        // Pitch is the square root of speed and volume is speed^1.5 / 8, clamped to 0.1..1, forced
        // to 0.025 in water, then scaled by 0.05. For example, speed 4 gives pitch 2 and volume 1,
        // which becomes 0.05.
        float pitch = Mathf.Pow(myVelocity.sqrMagnitude, 0.25f);

        float volume = Mathf.Pow(myVelocity.sqrMagnitude, 0.75f) / 8;
        if (volume > 1f)
        {
            volume = 1f;
        }
        else if (volume < 0.1f)
        {
            volume = 0.1f;
        }

        if (inWater)
            volume = 0.025f;

        volume *= 0.05f;

        if (pitch < 0.1f)
        {
            pitch = 0.1f;
        }

        // Multiplying by the time scale lowers the flight sound during slow motion and the hit
        // pause.
        sounds[0].pitch = pitch * Time.timeScale;
        if (!PanelInGame.gameOver)
        {
            sounds[0].volume = Mathf.Lerp(sounds[0].volume, volume, Time.deltaTime * 10f);
        }
        else
        {
            sounds[0].volume = Mathf.Lerp(sounds[0].volume, 0f, Time.deltaTime * 2f);
        }

        // In the grass band (y between -4.1 and -3.2) the grass particles follow the bird's x, and
        // the loop fades in toward 0.25. The burst starts only when the grass sound is not already
        // playing, tilted by the world x speed and tinted with the palette's grass color plus a
        // little white.
        if (myTransform.position.y < -3.2f && myTransform.position.y > -4.1f)
        {
            sounds[2].volume = Mathf.Lerp(sounds[2].volume, 0.25f, Time.deltaTime * 2f);
            grassParticlesTransform.position = new Vector3(myTransform.position.x, grassParticlesTransform.position.y, grassParticlesTransform.position.z);
            if (!sounds[2].isPlaying)
            {
                grassParticlesTransform.eulerAngles = new Vector3(-90f - (myWorldVelocity.x * 5f), 90f, 0f);
                grassParticles.particleSystem.startColor = ColorScript.instance.palettes[ColorScript.instance.index].grass + Color.white * 0.085f;
                grassParticles.particleSystem.Play();
                sounds[2].Play();
            }
        }
        else
        {
            if (grassParticles.particleSystem.isPlaying)
                grassParticles.particleSystem.Stop();
            // The fade target is below 0, so the eased volume drops under the 0.01 stop threshold
            // in finite time instead of only approaching it.
            sounds[2].volume = Mathf.Lerp(sounds[2].volume, -0.1f, Time.deltaTime * 2f);
            if (sounds[2].volume < 0.01f)
            {
                if (sounds[2].isPlaying)
                {
                    sounds[2].Stop();
                }
            }
        }

        // The wrap and trail check waits 0.2 s into the round.
        if (time > 0.2f)
        {
            CheckVisibility();
        }

        // Time-scale easing, skipped while time is stopped or paused. In order of precedence: the
        // SLOWER target, 0.92 with TimeSlower, 0.75 in water with SlowerUnderwater, otherwise 1.
        // At 60 fps a rate of 20 times realDeltaTime closes about a third of the gap each frame,
        // so the 0.02 hit pause wears off within a few frames.
        if (Time.timeScale != 0 && !mainCameraScript.paused)
        {
            if (timeLeft12 > 0)
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, timeScaleTarget, 20f * DataScript.realDeltaTime);
            }
            else if (IsAbility(DataScript.Ability.TimeSlower))
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 0.92f, 20f * DataScript.realDeltaTime);
            }
            else if (inWater && IsAbility(DataScript.Ability.SlowerUnderwater))
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 0.75f, 20f * DataScript.realDeltaTime);
            }
            
            else
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 20f * DataScript.realDeltaTime);
            }

            if (!PanelInGame.gameOver)
            {
                // With neither LONGER (timeLeft11) nor EVIL EYE (timeLeft21) active, the scale
                // eases to orgSca, or 1.2 times orgSca with Bigger. Otherwise the timer with more
                // time left wins: LONGER grows the bird to 1.25 times and EVIL EYE shrinks it to
                // 1/1.2, about 0.83 times. If both are equal, neither branch runs.
                if (timeLeft11 < 0 && timeLeft21 < 0)
                {
                    if (IsAbility(DataScript.Ability.Bigger))
                    {
                        myTransform.localScale = Vector3.Lerp(myTransform.localScale, orgSca * 1.2f, 5f * DataScript.realDeltaTime);
                    }
                    else
                    {
                        myTransform.localScale = Vector3.Lerp(myTransform.localScale, orgSca, 5f * DataScript.realDeltaTime);
                    }
                }
                else
                {
                    if (timeLeft11 > timeLeft21)
                    {
                        myTransform.localScale = Vector3.Lerp(myTransform.localScale, new Vector3(orgSca.x * 1.25f, orgSca.y * 1.25f, orgSca.z), 3f * DataScript.realDeltaTime);
                    }
                    else if (timeLeft21 > timeLeft11)
                    {
                        myTransform.localScale = Vector3.Lerp(myTransform.localScale, new Vector3(orgSca.x / 1.2f, orgSca.y / 1.2f, orgSca.z), 3f * DataScript.realDeltaTime);
                    }
                }
            }
        }

        // Measured from the actual displacement, so wind, teleports and the vertical clamp of the
        // last frame are all included.
        myWorldVelocity = (myTransform.position - lastPos) / Time.deltaTime;

        // In water the bird tilts by 10 degrees per unit of horizontal travel this frame, and the
        // bend gets a smaller share of it.
        if (inWater)
        {
            var deltaPos = (myTransform.position - lastPos);
            myTransform.Rotate(new Vector3(0, 0, deltaPos.x * 10f)); // set the rotation (this gives the tilt effect)
            rotAmount += deltaPos.x * 3f;
        }

        // Parallax reads position minus lastPos, so it must run before lastPos is overwritten.
        Parallax();
        lastPos = myTransform.position;

        myVelocity.x /= waterFactor;

        // While steering, any nonzero |vx| below 1 is raised to 1 in its own direction, so turning
        // never leaves the bird nearly still. A value of exactly 0 stays 0.
        if (Mathf.Abs(holdTime) > 0f)
        {
            if (myVelocity.x > 0f && myVelocity.x < 1f)
                myVelocity.x = 1f;
            else if (myVelocity.x < 0f && myVelocity.x > -1f)
                myVelocity.x = -1f;
        }

        Animate(rotAmount);

        // Both wind streaks share one color.
        windEffectUpSR.color = Color.Lerp(windEffectClearColor, windEffectFullColor, (Mathf.Abs(myVelocity.x) - 7f)/10f);
        windEffectDownSR.color = windEffectUpSR.color;

        if(DataScript.christmas)
        {
            // A detached hat counts the fall timer up. Touching it within 1 unit after 0.5 s puts
            // it back on, and a catch above y -3.5 outside Free mode also scores an AIR CATCH
            // point.
            if(mySantaHatTransform.parent == null)
            {
                santaHatFallTimer += Time.deltaTime;
                if (Vector3.Distance(mySantaHatTransform.position, myTransform.position) < 1f && santaHatFallTimer > 0.5f)
                {
                    if(mySantaHatTransform.position.y > -3.5f && DataScript.gameMode != DataScript.GameMode.Free)
                    {
                        score += 1;
                        CreatePlus(-20, myTransform.position, 1, 1);
                        Sound.instance.PlaySound(32);
                        GainScore(1, Vector3.zero, true);
                    }
                    PutHatOn(false, DataScript.instance.currentBird.id);
                }
            }
            else
            {
                // While worn, the scale is enforced every frame, since the hat's world scale would
                // otherwise follow the body's. The timer counts down, and every 10 s worn, with a
                // score above 0, outside the first play, before game over and outside Free mode,
                // it grants 5 coins.
                mySantaHatTransform.localScale = DataScript.instance.currentBird.id == 126 ? Vector3.one * 0.35f : Vector3.one * 0.31f;

                santaHatFallTimer -= Time.deltaTime;
                if (santaHatFallTimer < -10f && score > 0 && !DataScript.firstTimePlaying && !PanelInGame.gameOver && DataScript.gameMode != DataScript.GameMode.Free)
                {
                    collectedCoins += 5;
                    Sound.instance.PlaySound(32);
                    AddNewLog("Hat Bonus! <b>+5 Coins</b>");
                    santaHatFallTimer = 0f;
                }
            }
        }

        // The bubble sits 0.75 times the bird's x scale above it, up to twice as high when the
        // bird points straight up or down; scale 1 at z = 90 gives 1.5 units.
        speechBubbleTransform.position = new Vector3(myHeadJointTransform.position.x, myTransform.position.y + 0.75f * myTransform.localScale.x * (1f + Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * myTransform.eulerAngles.z))), 0f);

        // The arrow tracks the head in world x, but its local y is fixed at 0.11 under the bubble.
        Vector3 speechBubbleArrowPos = speechBubbleArrowTransform.position;
        speechBubbleArrowPos.x = myHead.transform.position.x;
        speechBubbleArrowTransform.position = speechBubbleArrowPos;

        speechBubbleArrowPos = speechBubbleArrowTransform.localPosition;
        speechBubbleArrowPos.y = 0.11f;
        speechBubbleArrowTransform.localPosition = speechBubbleArrowPos;
        
        // The shadow keeps a fixed 10 degree world tilt. Its width is the sine of the bird's
        // angular distance from 100 or 280 degrees, whichever is nearer, so it is full when the
        // bird is horizontal and shrinks to 0.2 of the body width when it is near vertical.
        myShadowTransform.eulerAngles = Vector3.forward * 10f;
        float shadowWidthFactor = Mathf.Sin(Mathf.Deg2Rad * Mathf.Min(Mathf.Abs(myTransform.eulerAngles.z - 280f), Mathf.Abs(myTransform.eulerAngles.z - 100f)));

        myShadowTransform.localScale = new Vector3(myBodyTransform.localScale.x * (0.2f + 0.8f * shadowWidthFactor), 1f, 1f);

        // Soft vertical bounds while alive, between -yLimit + 0.1 and yLimit - 1.5; with yLimit 5
        // that is -4.9 to 3.5. The position is eased back at rate 10 rather than snapped.
        if (!dead)
        {
            if(myTransform.position.y < -DataScript.yLimit + 0.1f || myTransform.position.y > DataScript.yLimit - 1.5f)
                myTransform.position = Vector3.Lerp(myTransform.position, new Vector3(myTransform.position.x,
                    Mathf.Clamp(myTransform.position.y, -DataScript.yLimit + 0.1f, DataScript.yLimit - 1.5f),
                    myTransform.position.z), Time.deltaTime * 10f);
        }
    }

    /// <summary>
    /// Poses the jointed body from steering and speed, mirrors the pose onto the clone near the
    /// wrap edges, turns currentScale into the body's flip rotation, and switches between the Flap
    /// and Dive animations by speed. rotAmount is not read here.
    /// </summary>
    void Animate(float rotAmount)
    {
        // Bend target is -holdTime times 3, times the currentScale signs, so the bend bends the
        // same way on screen after a mirror flip. Holding right for 0.5 s with normal facing aims
        // at -1.5, before the ±1.75 clamp.
        bendFactor = Mathf.Lerp(bendFactor, -holdTime * 3f * currentScale.x * currentScale.y, Time.deltaTime * 10f);
        bendFactor = Mathf.Clamp(bendFactor, -1.75f, 1.75f);

        float rotAmountBend = bendFactor * 25f;

        myHeadJointTransform.localEulerAngles = Vector3.forward * rotAmountBend;
        myTailJointTransform.localEulerAngles = -Vector3.forward * rotAmountBend;
        // Legs swing with forward speed plus 2.5 times the bend, clamped to ±45 degrees.
        myLegJointTransform.localEulerAngles = -Vector3.forward * Mathf.Clamp(myVelocity.x * 4f + rotAmountBend * 2.5f, -45f, 45f);

        myHeadJointTransform.localPosition = new Vector3(-0.25f - Mathf.Abs(bendFactor) * 0.05f, 0f, 0f);

        // The clone is shown while the bird is within 1.3 units of either wrap bound. It is placed
        // 2 times limitPosX away on the other side, so with limitPosX 8 and x 7.5 it sits at -8.5.
        if (Mathf.Abs(Mathf.Abs(myTransform.position.x) - limitPosX) < 1.3f)
        {
            float cloneXPos = (myTransform.position.x > 0) ? myTransform.position.x - (limitPosX * 2) : myTransform.position.x + (limitPosX * 2);
            
            if (!myClone.activeSelf)
            {
                myClone.SetActive(true);
            }

            // sync clone transform with my transform
            myCloneTransform.position = new Vector3(cloneXPos, myBodyTransform.position.y, myTransform.position.z);
            myCloneTransform.rotation = myBodyTransform.rotation; 
            myCloneTransform.localScale = myBodyTransform.localScale;
            // sync clone joints with mine
            myCloneHeadJointTransform.localPosition = myHeadJointTransform.parent.localPosition;
            myCloneHeadJointTransform.localRotation = myHeadJointTransform.parent.localRotation;
            myCloneWingJointTransform.localPosition = myWingJointTransform.localPosition;
            myCloneWingJointTransform.localRotation = myWingJointTransform.localRotation;
            myCloneTailJointTransform.localPosition = myTailJointTransform.parent.localPosition;
            myCloneTailJointTransform.localRotation = myTailJointTransform.parent.localRotation;
            myCloneLegsJointTransform.localPosition = myLegJointTransform.parent.localPosition;
            myCloneLegsJointTransform.localRotation = myLegJointTransform.parent.localRotation;
            // add bending
            myCloneHeadJointTransform.localEulerAngles += Vector3.forward * rotAmountBend;
            myCloneTailJointTransform.localEulerAngles += -Vector3.forward * rotAmountBend;
            myCloneLegsJointTransform.localEulerAngles += -Vector3.forward * Mathf.Clamp(myVelocity.x * 4f + rotAmountBend * 2.5f, -45f, 45f);
            myCloneHeadJointTransform.localPosition -= new Vector3(Mathf.Abs(bendFactor) * 0.05f, 0f, 0f);
            myCloneShadowTransform.eulerAngles = Vector3.forward * 10f;
            myCloneShadowTransform.localScale = myShadowTransform.localScale;
            // santa hat 
            if (DataScript.christmas)
            {
                // The clone's hat is hidden while the real hat is detached and shown again when it
                // is worn.
                if (mySantaHatTransform.parent == null && myCloneSantaHat.activeSelf)
                    myCloneSantaHat.SetActive(false);
                else if (mySantaHatTransform.parent != null && !myCloneSantaHat.activeSelf)
                    myCloneSantaHat.SetActive(true);
            }
        }
        else // hide clone
        {
            if (myClone.activeSelf)
            {
                myClone.SetActive(false);
            }
        }

        // When not steering the facing is re-checked every frame. While steering it is checked
        // only when a touch begins, in Update.
        if (Mathf.Abs(holdTime) == 0f)
        {
            SetCurrentScale();
        }

        // currentScale.x = -1 turns the body 180 degrees around Y (mirrored) and currentScale.y =
        // -1 turns it 180 degrees around X (upside down). The Slerp at rate 7 makes the flip
        // visible.
        Quaternion newScaleRot = Quaternion.identity;
        newScaleRot.eulerAngles = new Vector3(90f * (1f - currentScale.y),
            90f * (1f - currentScale.x),
            0f);

        myBodyTransform.localRotation = Quaternion.Slerp(myBodyTransform.localRotation, newScaleRot, Time.deltaTime * 7f);

        float absMyVelocity = Mathf.Abs(myVelocity.x);
        // Dive from |vx| of 8 unless frozen, Flap below 8. The flapping flag keeps each cross-fade
        // and eye coroutine from restarting every frame.
        if (absMyVelocity >= 8f && !freeze && flapping)
        {
            flapping = false;
            myBodyAnimator.CrossFade("Dive", 0.25f);
            StartCoroutine(Squint(false));
        }
        else if (absMyVelocity < 8f && !flapping)
        {
            flapping = true;
            myBodyAnimator.CrossFade("Flap", 0.25f);
            StartCoroutine(Blink(false));
        }

        // Flap speed falls as speed rises: 4 / |vx| while steering and 7.5 / |vx| otherwise,
        // capped at 2.75. For example, |vx| = 5 without steering gives 1.5, and |vx| = 0 gives the
        // cap.
        myBodyAnimator.speed = flapping ? Mathf.Min(2.75f, (Mathf.Abs(holdTime) > 0f) ? 4f/absMyVelocity : 7.5f/absMyVelocity) : 1f;
    }

    /// <summary>
    /// Tweens the bird over 0.4 s to the nearer horizontal heading: 0 when z is below 90 or above
    /// 270 degrees, otherwise 180. Input is blocked during the tween. Completion unfreezes the bird
    /// and gives it a small forward speed of 0.02.
    /// </summary>
    public void Straighten()
    {
        GameObject birdObject = this.gameObject;
        Vector3 targetEuler;
        if (myTransform.eulerAngles.z < 90f || myTransform.eulerAngles.z > 270f)
            targetEuler = Vector3.zero;
        else
            targetEuler = Vector3.forward * 180f;
        LeanTween.rotate(birdObject, targetEuler, 0.4f).setOnStart(() =>
        {
            noInput = true;
        }).setOnComplete(() =>
        {
            noInput = false;
            freeze = false;
            myVelocity.x = 0.02f;
        }).setEase(LeanTweenType.easeOutCubic);
    }

    /// <summary>
    /// Moves the background rows against the bird's motion. Row 1's offset shifts by -0.01 per unit
    /// of x travel and +0.015 per unit of y, clamped to ±0.5 and ±0.1. Row i gets i times that
    /// offset, and tree rows get half of its x part only. A first step of +1 in x from rest puts
    /// mountain rows at -0.01 and -0.02 and tree rows at -0.005 and -0.01.
    /// </summary>
    void Parallax()
    {
        Vector3 moveAmountTotal = myTransform.position - lastPos;
        Vector3 moveAmountSingle = Vector3.zero;

        moveAmountSingle.x = Mathf.Clamp(mountainRowTransform[1].localPosition.x - moveAmountTotal.x * 0.01f, -0.5f, 0.5f);
        moveAmountSingle.y = Mathf.Clamp(mountainRowTransform[1].localPosition.y + moveAmountTotal.y * 0.015f, -0.1f, 0.1f);

        for (int i = 1; i < 3; i++)
        {
            mountainRowTransform[i].localPosition = moveAmountSingle * i;
            treeRowTransform[i].localPosition = (Vector3.right * moveAmountSingle.x * i)/2f;
        }
    }

    /// <summary>
    /// Blink loop driven by tween callbacks. Closing waits 1, 2 or 3 seconds (int Random.Range) and
    /// shrinks the eye to 0.05 over 0.08 s. Opening tweens it back to 0.2 and restarts the closing
    /// wait. Each call first cancels every tween on the eye, which is how a Squint or new Blink
    /// takes over.
    /// </summary>
    IEnumerator Blink(bool opening)
    {
        LeanTween.cancel(myEye);
        if (opening)
        {
            LeanTween.scaleY(myEye, 0.2f, 0.08f).setOnComplete(() =>
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(Blink(false));
                }
            });
        }
        else
        {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(UnityEngine.Random.Range(1, 4)));

            LeanTween.scaleY(myEye, 0.05f, 0.08f).setOnComplete(() =>
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(Blink(true));
                }
            });
        }

        yield return null;
    }

    /// <summary>
    /// Squint loop while diving: the eye alternates between 0.05 and 0.07 every 0.15 s until a
    /// Blink cancels its tweens.
    /// </summary>
    IEnumerator Squint(bool opening)
    {
        LeanTween.cancel(myEye);
        if (opening)
        {
            LeanTween.scaleY(myEye, 0.07f, 0.15f).setOnComplete(() =>
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(Squint(false));
                }
            });
        }
        else
        {
            LeanTween.scaleY(myEye, 0.05f, 0.15f).setOnComplete(() =>
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(Squint(true));
                }
            });
        }

        yield return null;
    }

    /// <summary>
    /// Sets the trail width from visibility and wraps the bird across the screen edges. Visibility
    /// is the distance from the nearer wrap bound, clamped to 0..1, times |cos x · cos y| of the
    /// body rotation, so the trail thins just before a wrap and vanishes halfway through a mirror
    /// flip.
    /// </summary>
    void CheckVisibility()
    {
        var visibility = Mathf.Clamp(Mathf.Abs(Mathf.Abs(myTransform.position.x) - limitPosX), 0f, 1f)
            * Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad * myBodyTransform.localEulerAngles.x) * Mathf.Cos(Mathf.Deg2Rad * myBodyTransform.localEulerAngles.y));
        // Switches a disabled trail back on out of water, for example after a wrap.
        if (!trailEnabled && !inWater)
        {
            // Start width is 0.8 times visibility, and end width is visibility times the squared
            // world speed over 150; at full visibility and world speed 10 that is 0.667.
            SetTrail(0.3f, visibility * 0.8f, visibility * myWorldVelocity.sqrMagnitude / 150f);
        }

        // Crossing either bound puts the bird on the opposite bound, fires the teleport event,
        // pumps circles with TeleportPump, and copies the shield's state to the clone.
        if (myTransform.position.x < -limitPosX)
        {
            myTransform.position = new Vector3(limitPosX, myTransform.position.y, myTransform.position.z);
            DataScript.instance.FireEvent("teleport", 0);
            if (IsAbility(DataScript.Ability.TeleportPump))
                PumpBallsUp(true);
            if (myShield.activeSelf != myCloneShield.activeSelf)
                myCloneShield.SetActive(myShield.activeSelf);
        }
        else if (myTransform.position.x > limitPosX)
        {
            myTransform.position = new Vector3(-limitPosX, myTransform.position.y, myTransform.position.z);
            DataScript.instance.FireEvent("teleport", 0);
            if (IsAbility(DataScript.Ability.TeleportPump))
                PumpBallsUp(true);
            if (myShield.activeSelf != myCloneShield.activeSelf)
                myCloneShield.SetActive(myShield.activeSelf);
        }
        else
        {
            SetTrail(0.3f, visibility * 0.8f, visibility * myWorldVelocity.sqrMagnitude / 150f);
            return;
        }

        // After a wrap the trail is cut and lastPos moved to the new spot, so neither the trail
        // nor the velocity and parallax readings stretch across the screen.
        SetTrail(0f, 0f, 0f);
        lastPos = myTransform.position;
    }

    /// <summary>
    /// Starts a new round. It calls Wipe, collapses the scale for the grow-in, changes the palette
    /// and picks a greeting. It then stops any camera shake, resets the camera size and yLimit to
    /// 5, sets the shield from the ability, restarts the timer in timer mode, and may show the
    /// current objective.
    /// </summary>
    public void Reset()
    {
        Wipe();

        myTransform.localScale = Vector3.zero + Vector3.forward * myTransform.localScale.z;
        ColorScript.instance.ChangeColor(false, -1);

        if(DataScript.meetingFirstTime)
        {
            TweetFromMouth(1, "Hey <b>buddy!</b>", "Nice to\n<b>meet you!</b>");
            DataScript.meetingFirstTime = false;
        }
        else if (DataScript.instance.birds[DataScript.selectedBirdIndex].onTrial == 1)
        {
            TweetFromMouth(1, "<b>Hello</b> buddy!", "Nice to\n<b>meet you!</b>");
        }
        else if (UnityEngine.Random.Range(0, 3) == 0)
        {
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    TweetFromMouth(1.0f, "Let's do this\n<b>buddy!</b>", string.Empty);
                    break;
                case 1:
                    TweetFromMouth(1.0f, "<b>Come on</b>\nbuddy!", string.Empty);
                    break;
                case 2:
                    TweetFromMouth(1.0f, "<b>Let's go</b>\nbuddy!", string.Empty);
                    break;
            }
        }

        // Cancels the shake by id and zeroes the camera angles, so no leftover tilt starts the
        // round.
        LeanTween.cancel(shakeTweenId);
        LeanTween.cancel(shakeAmountTweenId);
        Camera.main.transform.eulerAngles = Vector3.zero;

        Camera.main.GetComponent<MainCamera>().TweenSize(5f);
        DataScript.yLimit = 5f;

        if (IsAbility(DataScript.Ability.Shield))
        {
            shield = true;
            myShield.SetActive(true);
            myCloneShield.SetActive(true);
            LeanTween.cancel(myShield);
            LeanTween.scale(myShield, Vector3.one * 2.1f, 0.7f).setEase(LeanTweenType.easeOutCubic);
        }
        else
        {
            // Without the ability, any shield left over from the previous round is hidden.
            if(myShield.activeSelf || myCloneShield.activeSelf)
            {
                myShield.SetActive(false);
                myCloneShield.SetActive(false);
            }
        }

        time = 0f;
        if (DataScript.gameMode == DataScript.GameMode.Timer)
        {
            // Starts at 60 with the first tick after 1 s. CancelInvoke keeps a second ticker from
            // being added.
            timer = 60;

            CancelInvoke("SetTimer");
            InvokeRepeating("SetTimer", 1f, 1f);

            SetTimerText();
        }
        else
            if (timerText.GetComponent<TMPro.TextMeshProUGUI>().enabled)
                timerText.GetComponent<TMPro.TextMeshProUGUI>().enabled = false;

        // When (roundCount + 1) is a multiple of 4 (roundCount 3, 7, 11, ...) and the objective is
        // not done, shows its progress capped at the requirement, so 12 out of 10 reads (10/10).
        if (DataScript.instance.currentObjective != null &&
            (DataScript.roundCount + 1) % 4 == 0 &&
            !DataScript.instance.currentObjective.completed)
        {
            Camera.main.GetComponent<MainCamera>().ShowToast("<b>OBJECTIVE " +
                                                            DataScript.instance.currentObjective.order +
                                                            "</b>\n<i>" +
                                                            DataScript.instance.currentObjective.description + " (" + 
                                                            Mathf.Min(DataScript.instance.currentObjective.increment, DataScript.instance.currentObjective.incrementRequirement) + "/" + 
                                                            DataScript.instance.currentObjective.incrementRequirement + ")</i>", 10, -1);
        }
    }

    /// <summary>
    /// Restores per-round state: pose, flags, statistics, power-up timers, score and interval
    /// counters. It also removes circles, ends power-up bars, hides the share camera and confetti,
    /// and fades out the slow overlay.
    /// </summary>
    public void Wipe()
    {
        // The flip coroutines are stopped and their handles cleared first, since SetCurrentScale
        // starts new flips only while the handles are null.
        if(setCurrentScaleX != null)
        {
            StopCoroutine(setCurrentScaleX);
            setCurrentScaleX = null;
        }

        if (setCurrentScaleY != null)
        {
            StopCoroutine(setCurrentScaleY);
            setCurrentScaleY = null;
        }

        myTransform.position = orgPos;
        myTransform.rotation = orgRot;
        myTransform.localScale = orgSca;
        dead = false;
        // Die disables the body collider, so it has to be turned back on here.
        myBody.GetComponent<PolygonCollider2D>().enabled = true;
        DataScript.objectiveUnlockedThisRound = false;
        DataScript.sharedThisRound = false;
        noInput = false;
        currentScale = Vector2.one;
        DataScript.patternUnderway = -1;
        inWater = false;
        SwitchBubbles(false);
        waterFactor = 1f;

        rewindOffered = false;

        DataScript.justUnlocked = -1;
        DataScript.instance.CheckForTrial();

        circlePool.Clear();
        createdCircleCount = 0;
        hits = 0;
        distanceTravelled = 0f;
        timeUnderwater = 0f;
        currentSpeed = 0f;
        highSpeed = 0f;
        collectedCoins = 0;
        lastPos = orgPos;
        // A tiny forward speed sets the facing and the Flap choice without visible movement.
        myVelocity = Vector2.right * 0.02f;
        // Undoes Die's frozen time and any slow motion left over.
        Time.timeScale = 1f;
        timeLeft11 = -1f;
        timeLeft12 = -1f;
        timeLeft13 = -1f;
        timeLeft14 = -1f;
        timeLeft16 = -1f;
        timeLeft21 = -1f;
        timeLeft22 = -1f;
        timeLeft23 = -1f;
        wind = false;
        gotBestScore = false;
        gotBestCombo = false;
        theAllSeingEye = false;
        hitCount = 0;
        hitCountUnderwater = 0;
        hitTimer = 0f;
        SetTrail(0f, 0f, 0f);
        score = 0;
        lastScore = 0;
        level = 1;
        scoreText.GetComponent<TMPro.TextMeshProUGUI>().text = string.Empty;
        scoreText.GetComponent<TMPro.TextMeshProUGUI>().enabled = false;
        myScore.GetComponent<TMPro.TextMeshProUGUI>().text = string.Empty;
        DataScript.additiveInterval = 0f;
        DataScript.currentInterval = 0f;

        shield = false;
        LeanTween.cancel(myShield);
        myShield.transform.localScale = Vector3.zero;

        GameObject[] allBalls = GameObject.FindGameObjectsWithTag("Circle");
        foreach (GameObject ball in allBalls)
        {
            Destroy(ball);
        }

        GameObject[] powerUps = GameObject.FindGameObjectsWithTag("PowerUpBar");
        foreach (GameObject powerUpBarInstance in powerUps)
        {
            // Ends every bar by giving it a negative time and no active count.
            powerUpBarInstance.GetComponent<PowerUpBar>().timeLeft = -1f;
            powerUpBarInstance.GetComponent<PowerUpBar>().activePowerUpCount = 0;
        }

        GameObject sharePhoto = GameObject.Find("ShareCamera");
        if (sharePhoto != null)
            sharePhoto.SetActive(false);

        if (DataScript.effectsEnabled)
        {
            GameObject[] confettis = GameObject.FindGameObjectsWithTag("ConfettiSnow");
            foreach (GameObject confetti in confettis)
            {
                confetti.GetComponent<ParticleSystem>().enableEmission = false;
                // The particle camera is turned off inside the loop, once per confetti system
                // found.
                Camera.main.GetComponent<MainCamera>().particleCam.SetActive(false);
            }
        }

        LeanTween.cancel(slowEffect);
        // Fades the overlay out over 0.5 s regardless of time scale, then hides its canvas and
        // stops the slow sound.
        LeanTween.value(slowEffect, slowEffectGroup.alpha, 0, 0.5f).setOnUpdate((float val) =>
        {
            slowEffectGroup.alpha = val;
        }).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            slowEffect.GetComponent<Canvas>().enabled = false;
            Sound.sounds[25].Stop();
        });
    }

    /// <summary>
    /// When effects are off, only turns the renderer off. Otherwise the trail time is 0 after game
    /// over and scales with speed below 5, so trailTime 0.3 at |vx| 2.5 gives 0.15. Widths change
    /// only when one of them is positive, so a call like SetTrail(0.3f, 0, 0) keeps the previous
    /// widths. trailEnabled follows whether the final trailTime is 0.
    /// </summary>
    public void SetTrail(float trailTime, float trailStartWidth = 0, float trailEndWidth = 0)
    {
        if (!DataScript.effectsEnabled)
        {
            if (myTrailRenderer.enabled)
            {
                myTrailRenderer.enabled = false;
            }

            return;
        }

        if (PanelInGame.gameOver)
        {
            trailTime = 0f;
        }
        myTrailRenderer.time = (Mathf.Abs(myVelocity.x) < 5f) ? trailTime * Mathf.Abs(myVelocity.x) / 5f : trailTime;

        if (trailStartWidth > 0f || trailEndWidth > 0f)
        {
            myTrailRenderer.startWidth = trailStartWidth;
            myTrailRenderer.endWidth = trailEndWidth;
        }

        if (trailTime == 0f)
        {
            trailEnabled = false;
        }
        else
        {
            trailEnabled = true;
        }
    }

    IEnumerator OnTriggerExitAsync(Collider2D other)
    {
        if (other.gameObject.tag == "Water" && inWater)
        {
            inWater = false;
            SetTrail(0.3f, 0, 0);
            CreateSplash(false);
            Sound.instance.PlaySplashSound(false, Mathf.Abs(myVelocity.x));
            ScareFish(true);
            Call();
            DropWaterDrops();
        }

        yield break;
    }

    /// <summary>
    /// Plays the Call state at once, with no cross-fade, interrupting Flap or Dive.
    /// </summary>
    public void Call()
    {
        myBodyAnimator.GetComponent<Animator>().Play("Call");
    }

    /// <summary>
    /// Two-step death. Below level 2 the rewind counts as already offered. The first death at level
    /// 2 or above stops time, opens the rewind panel and returns false. While that panel is
    /// showing, later calls also return false. Otherwise time resumes and the bird really dies:
    /// explosions, hat drop, 30 feathers, collider off, gameOver set, and true is returned.
    /// </summary>
    public bool Die()
    {
        if (level < 2)
        {
            rewindOffered = true;
        }

        if (!rewindOffered)
        {
            Time.timeScale = 0f;
            panelRewind.GetComponent<PanelRewind>().SetStatus(true, false);
            rewindOffered = true;
            Sound.instance.PlaySound(19);
            return false;
        }
        else
        {
            if (panelRewind.GetComponent<PanelRewind>().UIStatus)
            {
                return false;
            }

            Time.timeScale = 1f;
        }

        CreateExplosion(3, myTransform.position, null, 1);
        CreateExplosion(4, myTransform.position, null, 1);

        DropHat(true);
        feathers.transform.position = myTransform.position;
        feathers.GetComponent<ParticleSystem>().startSpeed = 8f;
        feathers.GetComponent<ParticleSystem>().Emit(30);
        
        SetTrail(0f, 0, 0);
        dead = true;
        PanelInGame.gameOver = true;
        // Parks the body far above the play area, at (5, 1000), so it is out of view and clear of
        // triggers until Wipe restores orgPos.
        myTransform.position = Vector3.up * 1000f + Vector3.right * 5f;
        myBody.GetComponent<PolygonCollider2D>().enabled = false;
        myTransform.rotation = orgRot;
        myTransform.localScale = orgSca;

        // Runs right after Emit so the 30 new feathers are among the particles recolored.
        StartCoroutine(SetFeatherColors());

        return true;
    }

    /// <summary>
    /// With watchAd, asks DataScript to show the Rewind ad. Otherwise it closes the panel and
    /// resumes time.
    /// </summary>
    public void Rewind(bool watchAd)
    {
        if(watchAd)
        {
            DataScript.instance.ShowAd("Rewind");
        }
        else
        {
            panelRewind.GetComponent<PanelRewind>().SetStatus(false, true);
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Recolors the live feathers. After a best score the hue steps 0.2 per particle from a fixed
    /// yellow-green, cycling through five hues. Otherwise each feather takes a random color from
    /// the bird's hairColors with each channel shifted by up to ±0.15, at alpha 1.
    /// </summary>
    IEnumerator SetFeatherColors()
    {
        int numParticlesAlive = feathers.GetComponent<ParticleSystem>().GetParticles(m_Particles);
        HSBColor hsb = HSBColor.FromColor(new Color(0.84f, 1, 0.40f, 1));
        for (int i = 0; i < numParticlesAlive; i++)
        {
            if (gotBestScore)
            {
                hsb.h = (hsb.h + 0.2f) % 1f;
                m_Particles[i].color = hsb.ToColor();
            }
            else
            {
                Color pColor = DataScript.instance.birds[DataScript.selectedBirdIndex].hairColors[UnityEngine.Random.Range(0, DataScript.instance.birds[DataScript.selectedBirdIndex].hairColors.Length)];
                m_Particles[i].color = new Color(pColor.r + UnityEngine.Random.Range(-0.15f, 0.15f),
                    pColor.g + UnityEngine.Random.Range(-0.15f, 0.15f),
                    pColor.b + UnityEngine.Random.Range(-0.15f, 0.15f));
            }
        }
        feathers.GetComponent<ParticleSystem>().SetParticles(m_Particles, numParticlesAlive);
        yield return null;
    }

    /// <summary>
    /// Handles every trigger contact except water entry. In order: BigExplosion hits, circle
    /// catches by Circle.type, then tree and rock bumps. All score gained since entry is passed to
    /// GainScore at the end. The branches that yield break return before that; the BombOrDeath path
    /// restarts this method with the circle retyped as a bomb, and that run reports its own gain.
    /// </summary>
    IEnumerator OnTriggerEnterAsync(Collider2D other)
    {
        Call();

        int scoreInitial = score;
        Vector3 collisionPos = other.gameObject.transform.position;

        // A big explosion pauses time at 0.02. A shield absorbs it: the shield shrinks away and
        // the explosion is reset through its Circle component. Without a shield the round ends
        // through Ground.
        if (other.gameObject.tag == "BigExplosion" && !PanelInGame.gameOver)
        {
            Time.timeScale = 0.02f;
            if (shield)
            {
                shield = false;

                LeanTween.cancel(myShield);
                LeanTween.scale(myShield, Vector3.zero, 0.25f).setOnComplete(() =>
                    {
                        myShield.SetActive(false);
                        myCloneShield.SetActive(false);
                    });

                CreateExplosion(8, other.gameObject.transform.position, null, 1);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else
                ground.GetComponent<Ground>().GameOver(other.gameObject);
        }

        // Circles that are already dying or already caught by this bird are ignored.
        if (other.gameObject.tag == "Circle" && !other.gameObject.GetComponent<Circle>().die && !other.gameObject.GetComponent<Circle>().caughtByMe)
        {
            // Each catch tints the camera background 60 percent toward the circle's color.
            Camera.main.GetComponent<Camera>().backgroundColor = Color.Lerp(Camera.main.GetComponent<Camera>().backgroundColor, other.gameObject.GetComponent<SpriteRenderer>().color, 0.6f);

            GameObject thisCircle = other.gameObject;
            Circle thisCircleScript = thisCircle.GetComponent<Circle>();

            CreateCircleRemainings(thisCircle.transform.position, other.gameObject);
            Shake(0.5f, 0.3f);
            // Brief hit pause. Update eases the time scale back over the next frames.
            Time.timeScale = 0.02f;

            if (thisCircleScript.type == 0 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: NORMAL
            {
                collectedCoins += 1;
                DataScript.instance.FireEvent("collect", 1);

                // A catch more than comboWindow after the last one starts the combo over. With 1.1
                // s, catches at 0, 0.8 and 1.5 s count 1, 2, 3, and a catch at 3.0 s restarts at
                // 1.
                if (hitTimer > comboWindow)
                {
                    gotBestCombo = false;
                    hitCount = 0;
                    hitCountUnderwater = 0;
                }

                hitTimer = 0;
                hitCount++;

                CreateExplosion(1, thisCircle.transform.position, other.gameObject, 1);
                if (iced)
                    Sound.instance.PlayIceSound();
                // The shake grows by 0.1 per combo step.
                Shake(0.75f + 0.1f * hitCount, 0.2f);

                // From the third catch, the pending combo tweet is replaced, so only the last
                // catch's tweet fires once the window closes. The background hue shifts by a
                // random 0.2 to 0.8, cut to a tenth on stages 2 and 4, and saturation is capped at
                // 0.7.
                if (hitCount > 2)
                {
                    if (comboTweet != null)
                    {
                        StopCoroutine(comboTweet);
                    }
                    comboTweet = TweetAfterCombo(hitCount);
                    StartCoroutine(comboTweet);

                    float levelFac = (level == 2 || level == 4) ? 0.1f : 1f;

                    HSBColor hsb = HSBColor.FromColor(Camera.main.GetComponent<Camera>().backgroundColor);
                    hsb.h = (hsb.h + UnityEngine.Random.Range(0.2f, 0.8f) * levelFac) % 1f;
                    hsb.b += 0.15f * levelFac;
                    hsb.s = Mathf.Min(hsb.s + 0.15f * levelFac, 0.7f);

                    Camera.main.GetComponent<Camera>().backgroundColor = hsb.ToColor();
                }

                if (inWater)
                {
                    hitCountUnderwater += 1;
                    if(hitCountUnderwater > 1)
                        DataScript.instance.FireEvent("comboUnderwater", hitCountUnderwater);
                }

                if (hitCount > 1)
                {
                    DataScript.instance.FireEvent("combo", hitCount);
                    DataScript.instance.FireEvent("comboPoint", (hitCount - 1) * multiplyCounter);
                }

                // Kamikaze: fast and pointing almost straight down or up. That means vx above 12
                // with z within 20 degrees of 270, or vx below -12 with z within 20 degrees of 90.
                if ((myVelocity.x > 12f && (Mathf.Abs(myTransform.eulerAngles.z - 270f) < 20f)) || (myVelocity.x < -12f && (Mathf.Abs(myTransform.eulerAngles.z - 90f) < 20f)))
                {
                    AddNewLog("Kamikaze! <b>+1</b>");
                    DataScript.instance.FireEvent("kamikaze", 1);
                    score += 1;
                }
                // Catches below y -4.76 earn Just In Time, exactly the fifth combo catch earns
                // Quintuple, and catches above y 3 earn Cloud High.
                if (other.gameObject.transform.position.y < -4.76f)
                {
                    AddNewLog("Just In Time! <b>+1</b>");
                    DataScript.instance.FireEvent("justInTime", 1);
                    score += 1;
                }
                if (hitCount == 5)
                {
                    AddNewLog("Quintuple Hit! <b>+5</b>");
                    DataScript.instance.FireEvent("quintuple", 1);
                    score += 5;
                }
                if (myTransform.position.y > 3f)
                {
                    AddNewLog("Cloud High! <b>+1</b>");
                    DataScript.instance.FireEvent("cloudHigh", 1);
                    score += 1;
                }

                // Javelin needs three catches in a row at exactly the same z, with no rotation
                // between them, and |vx / (Time.deltaTime × 13)| above 30. At 60 fps that means
                // |vx| above about 6.5.
                last3HitRot[0] = last3HitRot[1];
                last3HitRot[1] = last3HitRot[2];
                last3HitRot[2] = myTransform.eulerAngles.z;
                if (last3HitRot[0] == last3HitRot[1] &&
                    last3HitRot[1] == last3HitRot[2] &&
                    Mathf.Abs(myVelocity.x / (Time.deltaTime * 13f)) > 30f)
                {
                    AddNewLog("Javelin! <b>+5</b>");
                    DataScript.instance.FireEvent("javelin", 1);
                    score += 5;
                }

                // Crescent counts catches made while holding the same steering side. From the
                // third one on, every catch earns 5.
                crescentHitCount++;
                if (crescentHitCount >= 3)
                {
                    AddNewLog("Crescent! <b>+5</b>");
                    DataScript.instance.FireEvent("crescent", 1);
                    score += 5;
                }

                int tempCount = hitCount;
                if (tempCount > 3)
                {
                    tempCount = 3;
                }
                Sound.instance.PlayPopSound(hitCount);

                // Base points are hitCount × multiplyCounter × diveFactor, so a third combo catch
                // with a multiplier of 2 while diving with DiveDouble gives 12.
                score += hitCount * multiplyCounter * diveFactor;
                if (DataScript.matchInProgress)
                {
                    myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                    myScoreRT = myScore.GetComponent<RectTransform>();
                    myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                }

                CreatePlus(hitCount * multiplyCounter * diveFactor, other.gameObject.transform.position, hitCount, multiplyCounter * diveFactor);
                // A new best combo shows its log line once per combo, skipped when a Best Combo
                // log is already on screen or gotBestCombo is set. It is also skipped on the first
                // play and for a combo of 1. The stored best is updated either way.
                if (hitCount > DataScript.bestCombo)
                {
                    if (hitCount > 1 && !DataScript.firstTimePlaying)
                    {
                        bool alreadyHasText = false;
                        GameObject[] logArray = GameObject.FindGameObjectsWithTag("PlusText");
                        foreach (GameObject log in logArray)
                        {
                            if (log.GetComponent<TextMovement>().type == 1)
                            {
                                if (log.GetComponent<TMPro.TextMeshPro>().text == "<b>Best</b> Combo!")
                                {
                                    alreadyHasText = true;
                                }
                            }
                        }

                        if (!alreadyHasText)
                        {
                            if (!gotBestCombo)
                            {
                                AddNewLog("<b>Best</b> Combo!");
                            }
                        }

                        DataScript.instance.FireEvent("bestCombo", 0);
                    }
                    gotBestCombo = true;
                    DataScript.bestCombo = hitCount;
                }

                redCircleCount++;
                other.gameObject.GetComponent<Circle>().Reset();

                // Play Games events are reported only for an authenticated user.
                if (Social.localUser.authenticated)
                    PlayGamesPlatform.Instance.Events.IncrementEvent("PLAY_GAMES_EVENT_ID_1", 1);
            }
            else if (thisCircleScript.type == 1 && !other.gameObject.GetComponent<Circle>().die && !PanelInGame.gameOver) // Circle Type: FAIL
            {
                // Tutorial FAIL circle: instead of ending the round, it sets a retry message and
                // respawns the circle at a random x at least 1 unit inside the screen, at y 5.7.
                // The circle then grows from 0.01 to 1.8.
                if (thisCircleScript.firstCircle)
                {
                    GameObject directive = GameObject.FindGameObjectWithTag("Directive");
                    directive.GetComponent<TMPro.TextMeshPro>().text = "Try again.\n<b><color=#ff4b4b>Avoid.</color></b>";
                    directive.transform.GetChild(0).localScale = new Vector3(2.3f, directive.transform.GetChild(0).localScale.y, directive.transform.GetChild(0).localScale.z);
                    if (thisCircleScript.inWater)
                        thisCircleScript.inWater = false;
                    float xLimit = Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x;
                    float yLimit = 5.2f;

                    Sound.instance.PlayFailureSound();
                    CreateExplosion(6, thisCircle.transform.position, null, 1);
                    LeanTween.cancel(thisCircle);
                    thisCircle.transform.localScale = Vector3.one * 0.01f;
                    thisCircle.transform.position = new Vector3(UnityEngine.Random.Range(1f - xLimit, xLimit - 1f), yLimit + 0.5f, 0f);
                    LeanTween.scale(thisCircle, (Vector3.one * 1.8f), 0.5f).setEase(LeanTweenType.easeOutCubic);
                    yield break;
                }
                else if(iced || shield)
                {
                    if(!iced && shield)
                    {
                        shield = false;

                        LeanTween.cancel(myShield);
                        LeanTween.scale(myShield, Vector3.zero, 0.25f).setOnComplete(() =>
                            {
                                myShield.SetActive(false);
                                myCloneShield.SetActive(false);
                            });
                    }
                    
                    if (iced)
                    {
                        Sound.instance.PlayIceSound();
                        score += 5 * multiplyCounter;
                        CreatePlus(5 * multiplyCounter, other.gameObject.transform.position, 5, multiplyCounter);
                    }

                    CreateExplosion(8, other.gameObject.transform.position, null, 1);
                    Sound.instance.PlayPopSound(hitCount);
                    other.gameObject.GetComponent<Circle>().Reset();
                }
                else
                {
                    // With BombOrDeath, half the time the deadly circle is retyped as a bomb and
                    // processed again by a fresh run of this method.
                    if (IsAbility(DataScript.Ability.BombOrDeath) && UnityEngine.Random.Range(0, 2) == 0)
                    {
                        thisCircleScript.type = 15;
                        StartCoroutine(OnTriggerEnterAsync(other));
                        yield break;
                    }
                    else
                    {
                        CreateExplosion(6, thisCircle.transform.position, null, 1);
                        ground.GetComponent<Ground>().GameOver(other.gameObject);
                        other.gameObject.GetComponent<Circle>().Reset();
                    }
                }
            }
            else if (thisCircleScript.type == 2 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: GOLD
            {
                Sound.instance.PlaySound(7);

                score += 25 * multiplyCounter * diveFactor;
                Camera.main.GetComponent<Camera>().backgroundColor = Color.Lerp(Camera.main.GetComponent<Camera>().backgroundColor, ColorScript.instance.GetCircleColor(), 0.5f);
                if (DataScript.matchInProgress)
                {
                    myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                    myScoreRT = myScore.GetComponent<RectTransform>();
                    myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                }
                CreatePlus(25 * multiplyCounter * diveFactor, other.gameObject.transform.position, 25, multiplyCounter * diveFactor);
                goldCircleCount++;
                other.gameObject.GetComponent<Circle>().Reset();

                if (Social.localUser.authenticated)
                    PlayGamesPlatform.Instance.Events.IncrementEvent("PLAY_GAMES_EVENT_ID_2", 1);
            }
            else if (thisCircleScript.type == 3 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: DOUBLE
            {
                // DOUBLE circles lose one life per touch, or two while LONGER is active. At 0 or
                // below they score like a normal catch with an extra burst. Otherwise they only
                // pop, grow to 1.8 and turn yellow.
                thisCircleScript.life--;
                if (timeLeft11 > 0)
                {
                    thisCircleScript.life--;
                }

                thisCircleScript.myText.GetComponent<TMPro.TextMeshPro>().text = thisCircleScript.life.ToString();

                if (thisCircleScript.life <= 0)
                {
                    collectedCoins += 1;
                    DataScript.instance.FireEvent("collect", 1);

                    if (hitTimer > comboWindow)
                    {
                        gotBestCombo = false;
                        hitCount = 0;
                        hitCountUnderwater = 0;
                    }

                    hitTimer = 0;
                    hitCount++;

                    CreateExplosion(0, thisCircle.transform.position, other.gameObject, 1);
                    CreateExplosion(1, thisCircle.transform.position, other.gameObject, 1);
                    if (iced)
                        Sound.instance.PlayIceSound();
                    Shake(0.75f + 0.1f * hitCount, 0.2f);

                    if (hitCount > 2)
                    {
                        if (comboTweet != null)
                        {
                            StopCoroutine(comboTweet);
                        }
                        comboTweet = TweetAfterCombo(hitCount);
                        StartCoroutine(comboTweet);
                    }

                    if (inWater)
                    {
                        hitCountUnderwater += 1;
                        if (hitCountUnderwater > 1)
                            DataScript.instance.FireEvent("comboUnderwater", hitCountUnderwater);
                    }

                    if (hitCount > 1)
                    {
                        DataScript.instance.FireEvent("combo", hitCount);
                        DataScript.instance.FireEvent("comboPoint", (hitCount - 1) * multiplyCounter * diveFactor);
                    }

                    if ((myVelocity.x > 12f && (Mathf.Abs(myTransform.eulerAngles.z - 270f) < 20f)) || (myVelocity.x < -12f && (Mathf.Abs(myTransform.eulerAngles.z - 90f) < 20f)))
                    {
                        AddNewLog("Kamikaze! <b>+1</b>");
                        DataScript.instance.FireEvent("kamikaze", 1);
                        score += 1;
                    }
                    if (other.gameObject.transform.position.y < -4.76f)
                    {
                        AddNewLog("Just In Time! <b>+1</b>");
                        DataScript.instance.FireEvent("justInTime", 1);
                        score += 1;
                    }
                    if (hitCount == 5)
                    {
                        AddNewLog("Quintuple Hit! <b>+5</b>");
                        DataScript.instance.FireEvent("quintuple", 1);
                        score += 5;
                    }
                    if (myTransform.position.y > 3f)
                    {
                        AddNewLog("Cloud High! <b>+1</b>");
                        DataScript.instance.FireEvent("cloudHigh", 1);
                        score += 1;
                    }

                    last3HitRot[0] = last3HitRot[1];
                    last3HitRot[1] = last3HitRot[2];
                    last3HitRot[2] = myTransform.eulerAngles.z;
                    if (last3HitRot[0] == last3HitRot[1] &&
                        last3HitRot[1] == last3HitRot[2] &&
                        Mathf.Abs(myVelocity.x / (Time.deltaTime * 13f)) > 30f)
                    {
                        AddNewLog("Javelin! <b>+5</b>");
                        DataScript.instance.FireEvent("javelin", 1);
                        score += 5;
                    }

                    crescentHitCount++;
                    if (crescentHitCount >= 3)
                    {
                        AddNewLog("Crescent! <b>+5</b>");
                        DataScript.instance.FireEvent("crescent", 1);
                        score += 5;
                    }

                    int tempCount = hitCount;
                    if (tempCount > 3)
                    {
                        tempCount = 3;
                    }
                    Sound.instance.PlayPopSound(hitCount);

                    score += hitCount * multiplyCounter * diveFactor;
                    if (DataScript.matchInProgress)
                    {
                        myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                        myScoreRT = myScore.GetComponent<RectTransform>();
                        myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                    }

                    CreatePlus(hitCount * multiplyCounter * diveFactor, other.gameObject.transform.position, hitCount, multiplyCounter * diveFactor);
                    if (hitCount > DataScript.bestCombo)
                    {
                        if (hitCount > 1 && !DataScript.firstTimePlaying)
                        {
                            bool alreadyHasText = false;
                            GameObject[] logArray = GameObject.FindGameObjectsWithTag("PlusText");
                            foreach (GameObject log in logArray)
                            {
                                if (log.GetComponent<TextMovement>().type == 1)
                                {
                                    if (log.GetComponent<TMPro.TextMeshPro>().text == "<b>Best</b> Combo!")
                                    {
                                        alreadyHasText = true;
                                    }
                                }
                            }

                            if (!alreadyHasText)
                            {
                                if (!gotBestCombo)
                                {
                                    AddNewLog("<b>Best</b> Combo!");
                                }
                            }

                            DataScript.instance.FireEvent("bestCombo", 0);
                        }
                        gotBestCombo = true;
                        DataScript.bestCombo = hitCount;
                    }

                    other.gameObject.GetComponent<Circle>().Reset();
                }
                else
                {
                    LeanTween.scale(other.gameObject, (Vector3.one * 1.8f), 0.25f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.color(other.gameObject, ColorScript.instance.palettes[ColorScript.instance.index].circleYellow, 0.25f);
                    Shake(0.75f + 0.1f * hitCount, 0.2f);
                    Sound.instance.PlayPopSound(hitCount);
                }
            }
            else if (thisCircleScript.type == 4 && !other.gameObject.GetComponent<Circle>().die && !PanelInGame.gameOver) // Circle Type: GUIDED
            {
                // GUIDED circles follow the same ice and shield rules as FAIL circles, but have no
                // tutorial case.
                if (iced || shield)
                {
                    if (!iced && shield)
                    {
                        shield = false;

                        LeanTween.cancel(myShield);
                        LeanTween.scale(myShield, Vector3.zero, 0.25f).setOnComplete(() =>
                            {
                                myShield.SetActive(false);
                                myCloneShield.SetActive(false);
                            });
                    }

                    if (iced)
                    {
                        Sound.instance.PlayIceSound();
                        score += 5 * multiplyCounter;
                        CreatePlus(5 * multiplyCounter, other.gameObject.transform.position, 5, multiplyCounter);
                    }

                    Sound.instance.PlayPopSound(hitCount);
                    CreateExplosion(8, other.gameObject.transform.position, null, 1);
                    other.gameObject.GetComponent<Circle>().Reset();
                }
                else
                {
                    if (IsAbility(DataScript.Ability.BombOrDeath) && UnityEngine.Random.Range(0, 2) == 0)
                    {
                        thisCircleScript.type = 15;
                        StartCoroutine(OnTriggerEnterAsync(other));
                        yield break;
                    }
                    else
                    {
                        ground.GetComponent<Ground>().GameOver(other.gameObject);
                        other.gameObject.GetComponent<Circle>().Reset();
                    }
                }
            }
            else if (thisCircleScript.type == 5) // Circle Type: BLACKER
            {
                // BLACKER circles give no points. They only burst and show DEFUSED through the -30
                // code of CreatePlus.
                CreateExplosion(8, other.gameObject.transform.position, null, 1);
                Sound.instance.PlayPopSound(7);
                CreatePlus(-30, thisCircle.transform.position, 1, 1);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 11 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: LONGER
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                DataScript.instance.FireEvent("powerUpLong", 1);
                Sound.instance.PlaySound(20);
                SetPowerUpBar(11, TextPosOnScreen(other.gameObject.transform.position));
                // Each timed power-up lasts 10 s, or 15 s with PowerUpTimeLonger.
                timeLeft11 = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 12 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: SLOWER
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                DataScript.instance.FireEvent("powerUpSlow", 1);
                // SLOWER also brings up the overlay. It fades in over 1 s, holds 8 s, then fades
                // out over 1 s, all regardless of time scale, and the slow sound stops when it
                // hides.
                timeScaleTarget = 0.75f;
                Sound.instance.PlaySound(20);
                SetPowerUpBar(12, TextPosOnScreen(other.gameObject.transform.position));
                timeLeft12 = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);

                LeanTween.cancel(slowEffect);
                slowEffect.GetComponent<Canvas>().enabled = true;
                Sound.sounds[25].Play();

                LeanTween.value(slowEffect, slowEffectGroup.alpha, 1, 1f).setOnUpdate((float val) =>
                {
                    slowEffectGroup.alpha = val;
                }).setIgnoreTimeScale(true).setOnComplete(() =>
                {
                    LeanTween.value(slowEffect, slowEffectGroup.alpha, 0, 1f).setDelay(8f).setOnUpdate((float val) =>
                    {
                        slowEffectGroup.alpha = val;
                    }).setIgnoreTimeScale(true).setOnComplete(() =>
                    {
                        slowEffect.GetComponent<Canvas>().enabled = false;
                        Sound.sounds[25].Stop();
                    });
                });

                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 13 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: MAGNET
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                DataScript.instance.FireEvent("powerUpMagnet", 1);
                Sound.instance.PlaySound(20);
                SetPowerUpBar(13, TextPosOnScreen(other.gameObject.transform.position));
                timeLeft13 = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 14 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: MULTIPLY
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                DataScript.instance.FireEvent("powerUpMultiply", 1);
                Sound.instance.PlaySound(20);
                SetPowerUpBar(14, TextPosOnScreen(other.gameObject.transform.position));
                timeLeft14 = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 15 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: BOMB
            {
                DataScript.instance.FireEvent("powerUpBomb", 1);
                CreateExplosion(0, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(1, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(2, thisCircle.transform.position, other.gameObject, 1);
                Shake(1.5f, 1f);
                Sound.instance.PlaySound(20);

                // Bomb sweep. Each unpooled normal circle below y 5.26 pays the multiplier, each
                // gold circle below 5.25 pays 25 times it, and every other unpooled circle is
                // destroyed. At multiplier 1, three normal and two gold give 3 + 50, and clearing
                // more than four adds Breathing Room for 54.
                GameObject[] balls = GameObject.FindGameObjectsWithTag("Circle");
                int destroyCount = 0;
                Camera.main.GetComponent<Camera>().backgroundColor = Color.Lerp(Camera.main.GetComponent<Camera>().backgroundColor, ColorScript.instance.GetCircleColor(), 1f);
                foreach (GameObject ball in balls)
                {
                    if (ball.GetComponent<Circle>().type == 0)
                    {
                        if (ball.gameObject.transform.position.y < 5.26f && !ball.GetComponent<Circle>().pooled)
                        {
                            score += multiplyCounter;
                            if (DataScript.matchInProgress)
                            {
                                myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                                myScoreRT = myScore.GetComponent<RectTransform>();
                                myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                            }
                            CreatePlus(multiplyCounter, ball.transform.position, 1, multiplyCounter);
                            destroyCount++;
                            redCircleCount++;
                            ball.GetComponent<Circle>().Reset();
                            continue;
                        }
                    }
                    if (ball.GetComponent<Circle>().type == 2)
                    {
                        if (ball.gameObject.transform.position.y < 5.25f)
                        {
                            Sound.instance.PlaySound(20);
                            score += 25 * multiplyCounter;
                            if (DataScript.matchInProgress)
                            {
                                myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                                myScoreRT = myScore.GetComponent<RectTransform>();
                                myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                            }
                            CreatePlus(25 * multiplyCounter, ball.transform.position, 25, multiplyCounter);
                            destroyCount++;
                            goldCircleCount++;
                            ball.GetComponent<Circle>().Reset();
                            continue;
                        }
                    }
                    if (!ball.GetComponent<Circle>().pooled)
                        Destroy(ball);
                }

                if (destroyCount > 4)
                {
                    AddNewLog("Breathing Room! <b>+1</b>");
                    DataScript.instance.FireEvent("breathingRoom", 1);
                    score += 1;
                }

                SetPowerUpBar(15, TextPosOnScreen(other.gameObject.transform.position));
                if (!other.gameObject.GetComponent<Circle>().pooled)
                {
                    other.gameObject.GetComponent<Circle>().Reset();
                }
            }
            else if (thisCircleScript.type == 16 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: ICE
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                DataScript.instance.FireEvent("powerUpIce", 1);
                Sound.instance.PlaySound(20);
                SetPowerUpBar(16, TextPosOnScreen(other.gameObject.transform.position));
                timeLeft16 = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                // ICE freezes every circle on screen at the moment of the catch.
                GameObject[] balls = GameObject.FindGameObjectsWithTag("Circle");
                foreach (GameObject ball in balls)
                {
                    ball.GetComponent<Circle>().Ice();
                }
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 17 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: 10-POINT
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                DataScript.instance.FireEvent("powerUp10Point", 1);
                score += 10 * multiplyCounter * diveFactor;
                if (DataScript.matchInProgress)
                {
                    myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                    myScoreRT = myScore.GetComponent<RectTransform>();
                    myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                }
                CreatePlus(10 * multiplyCounter * diveFactor, other.gameObject.transform.position, 10, multiplyCounter*diveFactor);
                Sound.instance.PlaySound(20);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 18 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: SHIELD
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                DataScript.instance.FireEvent("powerUpShield", 1);
                shield = true;
                myShield.SetActive(true);
                myCloneShield.SetActive(true);
                LeanTween.cancel(myShield);
                LeanTween.scale(myShield, Vector3.one * 2.1f, 0.7f).setEase(LeanTweenType.easeOutCubic);
                SetPowerUpBar(18, TextPosOnScreen(other.gameObject.transform.position));

                Sound.instance.PlaySound(20);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 21 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: EVIL EYE
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                if (Social.localUser.authenticated)
                    PlayGamesPlatform.Instance.Events.IncrementEvent("PLAY_GAMES_EVENT_ID_3", 1);

                Sound.instance.PlaySound(20);
                SetPowerUpBar(21, TextPosOnScreen(other.gameObject.transform.position));
                timeLeft21 = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 22 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: BAD EYE
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                if (Social.localUser.authenticated)
                    PlayGamesPlatform.Instance.Events.IncrementEvent("PLAY_GAMES_EVENT_ID_4", 1);

                Sound.instance.PlaySound(20);
                SetPowerUpBar(22, TextPosOnScreen(other.gameObject.transform.position));
                timeLeft22 = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                other.gameObject.GetComponent<Circle>().Reset();
            }
            else if (thisCircleScript.type == 23 && !other.gameObject.GetComponent<Circle>().die) // Circle Type: EAGLE EYE
            {
                CreateExplosion(3, thisCircle.transform.position, other.gameObject, 1);
                CreateExplosion(4, thisCircle.transform.position, other.gameObject, 1);
                if (Social.localUser.authenticated)
                    PlayGamesPlatform.Instance.Events.IncrementEvent("PLAY_GAMES_EVENT_ID_5", 1);

                Sound.instance.PlaySound(20);
                SetPowerUpBar(23, TextPosOnScreen(other.gameObject.transform.position));
                timeLeft23 = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                // EAGLE EYE reveals all circles through SeeAll.
                SeeAll();
                other.gameObject.GetComponent<Circle>().Reset();
            }
        }

        // Counts everything added to score in this contact, including the bonus lines.
        int scoreGained = score - scoreInitial;
        GainScore(scoreGained, collisionPos);

        // Tree wobble: swings of 1.5, 1 and 0.5 times the world x speed, each 0.25 s, settle to 0
        // and then to an endless ±2.5 degree sway. It comes with a random tree sound and a burst
        // of leaves above the trunk.
        if (other.gameObject.name == "Tree")
        {
            LeanTween.cancel(other.gameObject);
            other.gameObject.transform.eulerAngles = Vector3.zero;
            LeanTween.rotate(other.gameObject, Vector3.back * myWorldVelocity.x * 1.5f, 0.25f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
            {
                LeanTween.rotate(other.gameObject, Vector3.forward * myWorldVelocity.x * 1f, 0.25f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                    LeanTween.rotate(other.gameObject, Vector3.back * myWorldVelocity.x * 0.5f, 0.25f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                    {
                        LeanTween.rotate(other.gameObject, Vector3.zero, 0.25f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                        {
                            LeanTween.rotate(other.gameObject, Vector3.back * 2.5f, 0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                            {
                                LeanTween.rotate(other.gameObject, Vector3.forward * 2.5f, 1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
                            });
                        });
                    });
                });
            });

            sounds[1].pitch = UnityEngine.Random.Range(0.75f, 1.5f);
            sounds[1].volume = 0.1f;
            // Random.Range(0, 2) picks treeSounds[0] or treeSounds[1].
            sounds[1].PlayOneShot(treeSounds[UnityEngine.Random.Range(0, 2)]);

            treeParticles.particleSystem.startColor = ColorScript.instance.palettes[ColorScript.instance.index].treeBody;
            treeParticles.transform.position = other.gameObject.transform.position + Vector3.up * 0.95f;
            treeParticles.particleSystem.Play();
        }
        if (other.gameObject.tag == "Rock")
        {
            // A rock reacts only when it is on the bird's side of center, or when no clone is
            // showing. It slides 0.15 × world x speed and spins for 1.75 s. If it ends off screen,
            // it is moved just past the opposite bound and rolled 2 units back in while spinning
            // 180 degrees.
            if(other.gameObject.transform.position.x * myTransform.position.x >= 0 || !myClone.activeSelf)
            {
                LeanTween.cancel(other.gameObject);
                LeanTween.rotate(other.gameObject, Vector3.forward * (other.gameObject.transform.eulerAngles.z - myWorldVelocity.x * 80f), 1.75f).setEase(LeanTweenType.easeOutCubic);
                LeanTween.moveX(other.gameObject, other.gameObject.transform.position.x + myWorldVelocity.x * 0.15f, 1.75f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
                {
                    if(!other.gameObject.renderer.isVisible)
                    {
                        LeanTween.cancel(other.gameObject);
                        other.gameObject.transform.position = new Vector3(other.gameObject.transform.position.x > 0 ? -limitPosX - 1f : limitPosX + 1f, other.gameObject.transform.position.y, other.gameObject.transform.position.z);
                        other.gameObject.transform.eulerAngles = Vector3.zero;
                        LeanTween.moveX(other.gameObject, other.gameObject.transform.position.x > 0 ? limitPosX - 2f : -limitPosX + 2f, 3f).setEase(LeanTweenType.easeOutCubic);
                        LeanTween.rotate(other.gameObject, other.gameObject.transform.position.x > 0 ? Vector3.back * 180f : Vector3.forward * 180f, 3f).setEase(LeanTweenType.easeOutCubic);
                    }
                });

                sounds[1].pitch = UnityEngine.Random.Range(0.75f, 1.5f);
                sounds[1].volume = 0.2f;
                sounds[1].PlayOneShot(rockSound);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Applies a score gain that has already been added to score. A collisionPos of Vector3.zero
    /// means the bird's own position. It checks stage-ups first, fires the score events and
    /// animates the score text, then updates the stored best score of the current mode.
    /// </summary>
    public void GainScore(int scoreGained, Vector3 collisionPos, bool pointPerSecond = false)
    {
        if (collisionPos == Vector3.zero)
            collisionPos = myTransform.position;

        // CheckForLevelUp treats score - scoreGained as the previous score, so score must already
        // include the gain.
        CheckForLevelUp(scoreGained);

        // Fires "scoreAirborne" only when out of the water, with the gained amount.
        if (!inWater)
            DataScript.instance.FireEvent("scoreAirborne", scoreGained);

        if (scoreGained > 0)
        {
            DataScript.instance.FireEvent("score", scoreGained);
            if (inWater)
                DataScript.instance.FireEvent("scoreUnderwater", scoreGained);

            // Outside a match, point-per-second gains get the smaller pop.
            if (!DataScript.matchInProgress)
                AnimateScoreText(!pointPerSecond);
        }

        //Best Score Listener
        if (DataScript.gameMode == DataScript.GameMode.Classic)
        {
            // The best-score celebration needs a stored best above 0 and a round number other than
            // 0, and runs at most once per round through gotBestScore. A score of 1 never triggers
            // it. The stored best is updated every time it is beaten, celebrated or not.
            if (score > DataScript.highScore)
            {
                if (DataScript.highScore > 0 && DataScript.roundCount != 0)
                {
                    if (score != 1 && !gotBestScore)
                    {
                        Sound.instance.PlaySuccessSound();
                        AddNewLog("<b>Best</b> Score!");
                        mainCameraScript.FastHueShift();
                        FireBestScoreConfetti(collisionPos);
                    }
                    gotBestScore = true;
                    DataScript.instance.FireEvent("bestScore", 0);
                }

                // Reaching 50 in classic mode for the first time unlocks timer mode. Reaching 50 in
                // timer mode unlocks hazard mode below.
                if (score >= 50 && DataScript.highScore < 50)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("You unlocked <b>Timer Mode!</b>", 20);
                }
                DataScript.highScore = score;
            }
        }
        else if (DataScript.gameMode == DataScript.GameMode.Timer)
        {
            if (score > DataScript.highScoreTimer)
            {
                if (DataScript.highScoreTimer > 0 && DataScript.roundCount != 0)
                {
                    if (score != 1 && !gotBestScore)
                    {
                        Sound.instance.PlaySuccessSound();
                        AddNewLog("<b>Best</b> Score!");
                        mainCameraScript.FastHueShift();
                        FireBestScoreConfetti(collisionPos);
                    }
                    gotBestScore = true;
                    DataScript.instance.FireEvent("bestScore", 0);
                }

                if (score >= 50 && DataScript.highScoreTimer < 50)
                {
                    Camera.main.GetComponent<MainCamera>().ShowToast("You unlocked <b>Hazard Mode!</b>", 21);
                }
                DataScript.highScoreTimer = score;
            }
        }
        else if (DataScript.gameMode == DataScript.GameMode.Hazard)
        {
            if (score > DataScript.highScoreHazard)
            {
                if (DataScript.highScoreHazard > 0 && DataScript.roundCount != 0)
                {
                    if (score != 1 && !gotBestScore)
                    {
                        Sound.instance.PlaySuccessSound();
                        AddNewLog("<b>Best</b> Score!");
                        mainCameraScript.FastHueShift();
                        FireBestScoreConfetti(collisionPos);
                    }
                    gotBestScore = true;
                    DataScript.instance.FireEvent("bestScore", 0);
                }
                DataScript.highScoreHazard = score;
            }
        }
    }

    /// <summary>
    /// Water entry, only when not already in water: fires scoreAirborne with -1, cuts the trail,
    /// splashes, plays the entry sound and scares every fish at once. Every other contact goes to
    /// OnTriggerEnterAsync.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Water" && !inWater)
        {
            DataScript.instance.FireEvent("scoreAirborne", -1);
            SetTrail(0, 0, 0);
            CreateSplash(true);
            Sound.instance.PlaySplashSound(true, Mathf.Abs(myVelocity.x));
            ScareFish(true);
        }
        else
            StartCoroutine(OnTriggerEnterAsync(other));
    }

    /// <summary>
    /// Re-asserts inWater on every physics step of water contact, which FixedUpdate clears. The
    /// fish scare is throttled here.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Water")
        {
            inWater = true;
            ScareFish();
        }
    }

    /// <summary>
    /// Leaving water restores a short trail, splashes, plays the exit sound and restarts the
    /// water-drop shower, stopping any shower still running.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Water")
        {
            SetTrail(0.3f, 0, 0);
            CreateSplash(false);
            Sound.instance.PlaySplashSound(false, Mathf.Abs(myVelocity.x));
            if (dropWater != null)
            {
                StopCoroutine(dropWater);
            }
            dropWater = DropWaterDrops();
            StartCoroutine(dropWater);
        }
    }

    /// <summary>
    /// Before adding a bar, refreshes an existing bar of the same kind: 10 s, or 5 s for ice, times
    /// 1.5 with PowerUpTimeLonger, and no new bar is made. The opposing pairs 11/21 (size) and
    /// 12/22 (speed) end each other's bar by setting its time to -0.1. It then shows a floating
    /// icon 0.5 above pos. Types 15, 17 and 18 never get a bar.
    /// </summary>
    IEnumerator SetPowerUpBarAsync(int type, Vector3 pos)
    {
        GameObject[] powerUps = GameObject.FindGameObjectsWithTag("PowerUpBar");
        bool noNeedForBar = false;
        foreach (GameObject powerUpBarInstance in powerUps)
        {
            PowerUpBar powerUpBarScript = powerUpBarInstance.GetComponent<PowerUpBar>();
            if (type == 11)
            {
                if (powerUpBarScript.powerUpKind == 11)
                {
                    noNeedForBar = true;
                    powerUpBarScript.timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                }
                else if (powerUpBarScript.powerUpKind == 21)
                {
                    powerUpBarScript.timeLeft = -0.1f;
                }
            }
            else if (type == 21)
            {
                if (powerUpBarScript.powerUpKind == 21)
                {
                    noNeedForBar = true;
                    powerUpBarScript.timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                }
                else if (powerUpBarScript.powerUpKind == 11)
                {
                    powerUpBarScript.timeLeft = -0.1f;
                }
            }
            else if (type == 12)
            {
                if (powerUpBarScript.powerUpKind == 12)
                {
                    noNeedForBar = true;
                    powerUpBarScript.timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                }
                else if (powerUpBarScript.powerUpKind == 22)
                {
                    powerUpBarScript.timeLeft = -0.1f;
                }
            }
            else if (type == 22)
            {
                if (powerUpBarScript.powerUpKind == 22)
                {
                    noNeedForBar = true;
                    powerUpBarScript.timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                }
                else if (powerUpBarScript.powerUpKind == 12)
                {
                    powerUpBarScript.timeLeft = -0.1f;
                }
            }
            else if (type == 13) 
            {
                if (powerUpBarScript.powerUpKind == 13)
                {
                    noNeedForBar = true;
                    powerUpBarScript.timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                }
            }
            else if (type == 14)
            {
                if (powerUpBarScript.powerUpKind == 14)
                {
                    noNeedForBar = true;
                    powerUpBarScript.timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                    // Refreshing a MULTIPLY bar also re-applies its multiplier.
                    powerUpBarScript.SetMultiplyCounter();
                }
            }
            else if (type == 16)
            {
                if (powerUpBarScript.powerUpKind == 16)
                {
                    noNeedForBar = true;
                    powerUpBarScript.timeLeft = 5f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                }
            }
            else if (type == 23)
            {
                if (powerUpBarScript.powerUpKind == 23)
                {
                    noNeedForBar = true;
                    powerUpBarScript.timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f);
                }
            }
        }

        GameObject powerUpSpriteInstance = CreatePowerUpSprite(new Vector3(pos.x, pos.y + 0.5f, pos.z));
        switch (type)
        {
            case 11: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[4]; break;
            case 12: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[5]; break;
            case 13: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[3]; break;
            case 14: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[2]; break;
            case 15: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[7]; break;
            case 16: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[13]; break;
            case 18: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[14]; break;
            case 21: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[6]; break;
            case 22: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[1]; break;
            case 23: powerUpSpriteInstance.GetComponent<SpriteRenderer>().sprite = powerUpSprites[8]; break;
        }
        
        if (type != 15 && type != 17 && type != 18 && !noNeedForBar)
        {
            GameObject barInstance = (GameObject)Instantiate(powerUpBar);

            switch (type)
            {
                case 11: barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[4]); barInstance.GetComponent<PowerUpBar>().timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f); break;
                case 12: barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[5]); barInstance.GetComponent<PowerUpBar>().timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f); break;
                case 13: barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[3]); barInstance.GetComponent<PowerUpBar>().timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f); break;
                case 14: barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[2]); barInstance.GetComponent<PowerUpBar>().timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f); break;
                case 16: barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[13]); barInstance.GetComponent<PowerUpBar>().timeLeft = 5f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f); break;
                case 21: barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[6]); barInstance.GetComponent<PowerUpBar>().timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f); break;
                case 22: barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[1]); barInstance.GetComponent<PowerUpBar>().timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f); break;
                case 23: barInstance.GetComponent<PowerUpBar>().LoadPowerUpTexture(powerUpSprites[8]); barInstance.GetComponent<PowerUpBar>().timeLeft = 10f * ((IsAbility(DataScript.Ability.PowerUpTimeLonger)) ? 1.5f : 1f); break;
            }

            // New bars stack right to left: with n bars found, x = 329 - (n - 1) × 50, so n = 2
            // gives 279.
            barInstance.GetComponent<PowerUpBar>().activePowerUpCount = CheckPowerUpCount();
            barInstance.GetComponent<PowerUpBar>().powerUpKind = type;
            barInstance.transform.SetParent(canvas.transform, false);
            barInstance.GetComponent<RectTransform>().anchoredPosition = new Vector2(329 - ((CheckPowerUpCount() - 1) * 50), -200);
        }

        yield return null;
    }

    void SetPowerUpBar(int type, Vector3 pos)
    {
        StartCoroutine(SetPowerUpBarAsync(type, pos));
    }

    /// <summary>
    /// Adds a line to the on-screen log. Existing log lines move down one step, and the new line
    /// starts at 3 percent of the screen width and 77.5 percent of its height, pushed 2.25 lower
    /// when any power-up bar is showing.
    /// </summary>
    IEnumerator AddNewLogAsync(string log)
    {
        GameObject[] texts = GameObject.FindGameObjectsWithTag("PlusText");
        foreach (GameObject text in texts)
        {
            if (text.GetComponent<TextMovement>().type == 1)
            {
                text.GetComponent<TextMovement>().offset += 1;
            }
        }

        float offset = 0f;
        if (GameObject.FindGameObjectsWithTag("PowerUpBar").Length > 0)
        {
            offset = 2.25f;
        }
        Sound.instance.PlayLogPop();

        Vector3 targetPos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.03f, Screen.height * 0.775f));
        targetPos = new Vector3(targetPos.x, targetPos.y, 0f);

        GameObject newLogInstance = CreateText(1, targetPos);
        newLogInstance.GetComponent<TMPro.TextMeshPro>().text = log;
        newLogInstance.GetComponent<TMPro.TextMeshPro>().fontSize = 5;
        newLogInstance.GetComponent<TMPro.TextMeshPro>().color = ColorScript.vanilla;
        newLogInstance.GetComponent<TMPro.TextMeshPro>().alignment = TMPro.TextAlignmentOptions.Left;
        newLogInstance.GetComponent<TMPro.TextContainer>().anchorPosition = TMPro.TextContainerAnchors.Left;
        newLogInstance.GetComponent<TextMovement>().type = 1;
        newLogInstance.GetComponent<TextMovement>().offset = offset;

        yield return null;
    }

    public void AddNewLog(string log)
    {
        StartCoroutine(AddNewLogAsync(log));
    }

    /// <summary>
    /// Keeps floating text inside the screen. Past the left or right margin it is pulled 1 unit
    /// inside. Past the top it is pulled down to 1.5 below the top, and below the bottom margin it
    /// is set 0.5 above the bottom.
    /// </summary>
    Vector3 TextPosOnScreen(Vector3 pos)
    {
        Vector3 newPos = pos;

        if (newPos.x > (Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x - 1f))
            newPos = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.right * Screen.width).x - 1f, newPos.y, newPos.z);
        if (newPos.x < Camera.main.ScreenToWorldPoint(Vector3.zero).x + 1f)
            newPos = new Vector3(Camera.main.ScreenToWorldPoint(Vector3.zero).x + 1f, newPos.y, newPos.z);
        if (newPos.y > Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height).y - 1f)
            newPos = new Vector3(newPos.x, Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height).y - 1.5f, newPos.z);
        if (newPos.y < Camera.main.ScreenToWorldPoint(Vector3.zero).y + 1f)
            newPos = new Vector3(newPos.x, Camera.main.ScreenToWorldPoint(Vector3.zero).y + 0.5f, newPos.z);

        return newPos;
    }

    /// <summary>
    /// Shows a floating score label. Combos of 2 or more tint it toward yellow: blue is 1 - 0.1 ×
    /// combo, or 0.4 once combo × multiplier exceeds 6, so combo 3 at ×1 gives (1, 0.95, 0.7). Font
    /// size grows by 0.75 per combo step. Negative pts values pick special labels instead of a
    /// number.
    /// </summary>
    public void CreatePlus(int pts, Vector3 pos, int comboCount = 1, int multiplier = 1)
    {
        GameObject textInstance = CreateText(0, TextPosOnScreen(pos));
        if (comboCount >= 2)
        {
            textInstance.GetComponent<TMPro.TextMeshPro>().color = new Color(1, 0.95f, (comboCount * multiplier > 6) ? 0.4f : 1f - comboCount * 0.1f);
        }
        else
        {
            textInstance.GetComponent<TMPro.TextMeshPro>().color = ColorScript.vanilla;
        }
        textInstance.GetComponent<TMPro.TextMeshPro>().alignment = TMPro.TextAlignmentOptions.Center;
        textInstance.GetComponent<TMPro.TextMeshPro>().fontSize = 8 + (0.75f * comboCount);

        if(pts == -10 && IsAbility(DataScript.Ability.Loop))
        {
            textInstance.GetComponent<TMPro.TextMeshPro>().text = "+1\n<size=3.5>LOOP</size>";
        }
        else if(pts == -20)
        {
            textInstance.GetComponent<TMPro.TextMeshPro>().text = "+1\n<size=3.5>AIR CATCH</size>";
        }
        else if (pts == -30)
        {
            textInstance.GetComponent<TMPro.TextMeshPro>().text = "<size=4>DEFUSED!</size>";
        }
        else if (pts < -40 && pts >= -50)
        {
            // Codes -41 to -50 show +(|pts| - 40) × 5 seconds and call SetTimer. A stage-up in
            // timer mode adds 6 to timer and passes -41, so the tick taken by SetTimer leaves a
            // net +5, matching the label.
            textInstance.GetComponent<TMPro.TextMeshPro>().color = ColorScript.green;
            textInstance.GetComponent<TMPro.TextMeshPro>().text = "<b>+" + ((Mathf.Abs(pts) - 40) * 5) + "\n<size=3.5>SECONDS</size></b>";
            SetTimer();
        }
        else if (pts == -60)
        {
            textInstance.GetComponent<TMPro.TextMeshPro>().color = Color.red;
            textInstance.GetComponent<TMPro.TextMeshPro>().text = "<b>-3\n<size=3.5>SECONDS</size></b>";
            // The -60 code only refreshes the timer text; it does not change timer.
            SetTimerText();
        }
        else if(diveFactor == 2)
        {
            textInstance.GetComponent<TMPro.TextMeshPro>().text = "+" + pts + "\n<size=3.5>DIVING</size>";
        }
        else
        {
            textInstance.GetComponent<TMPro.TextMeshPro>().text = "+" + pts;
        }
    }

    /// <summary>
    /// Returns a text object for a floating label, reusing the first pooled entry in
    /// DataScript.instance.textPool before instantiating plusText. A new stage banner (type 3)
    /// first shrinks away any other live banner. Score labels (type 0) within 2 units of another
    /// label are spread out by offsets of 2, pushing earlier score labels at or above them further
    /// up, or the new one up otherwise.
    /// </summary>
    GameObject CreateText(int type, Vector3 pos)
    {
        GameObject myTextInstance = null;
        bool useFromPool = false;

        GameObject[] texts = GameObject.FindGameObjectsWithTag("PlusText");
        foreach (GameObject text in texts)
        {
            if (type == 3 && text.GetComponent<TextMovement>().type == 3 && !text.GetComponent<TextMovement>().pooled)
            {
                text.GetComponent<TextMovement>().MinimizeFast();
            }
        }

        foreach (GameObject text in DataScript.instance.textPool)
        {
            if(text.GetComponent<TextMovement>())
            {
                if (text.GetComponent<TextMovement>().pooled)
                {
                    useFromPool = true;
                    text.GetComponent<TextMovement>().pooled = false;
                    text.GetComponent<TextMovement>().StartFromPool(type, pos);
                    text.GetComponent<TextMovement>().orgPos = pos;
                    myTextInstance = text;
                    break;
                }
            }
        }
        
        if (!useFromPool)
        {
            myTextInstance = (GameObject)Instantiate(plusText, pos, Quaternion.identity);
        }

        if (type == 0)
        {
            myTextInstance.GetComponent<TMPro.TextContainer>().anchorPosition = TMPro.TextContainerAnchors.Bottom;

            GameObject[] plusTexts = GameObject.FindGameObjectsWithTag("PlusText");
            foreach (GameObject plus in plusTexts)
            {
                if (plus.transform.position != myTextInstance.transform.position)
                {
                    if (Vector3.Distance(plus.transform.position, myTextInstance.transform.position) < 2f)
                    {
                        if (plus.transform.position.y >= myTextInstance.transform.position.y)
                        {
                            if (plus.GetComponent<TextMovement>().type == 0)
                            {
                                plus.GetComponent<TextMovement>().offset += 2f;
                            }
                            else
                            {
                                myTextInstance.GetComponent<TextMovement>().offset += 2f;
                            }
                        }
                        else
                        {
                            myTextInstance.GetComponent<TextMovement>().offset += 2f;
                        }
                    }
                }
            }
        }
        myTextInstance.GetComponent<TMPro.TextMeshPro>().alignment = TMPro.TextAlignmentOptions.Center;
        myTextInstance.GetComponent<TextMovement>().type = type;
        myTextInstance.GetComponent<TMPro.TextMeshPro>().lineSpacing = 0;

        return myTextInstance;
    }

    /// <summary>
    /// Returns a floating icon, taking the first pooled entry of
    /// DataScript.instance.powerUpSpritePool before instantiating a new one. Reused entries restart
    /// as TextMovement type 2.
    /// </summary>
    GameObject CreatePowerUpSprite(Vector3 pos)
    {
        GameObject mySpriteInstance = null;
        bool useFromPool = false;

        foreach (GameObject pooledSprite in DataScript.instance.powerUpSpritePool)
        {
            if (pooledSprite.GetComponent<TextMovement>().pooled)
            {
                useFromPool = true;
                pooledSprite.GetComponent<TextMovement>().pooled = false;
                pooledSprite.GetComponent<TextMovement>().StartFromPool(2, pos);
                pooledSprite.GetComponent<TextMovement>().orgPos = pos;
                mySpriteInstance = pooledSprite;
                break;
            }
        }

        if (!useFromPool)
        {
            mySpriteInstance = (GameObject)Instantiate(powerUpSprite, pos, Quaternion.identity);
        }

        return mySpriteInstance;
    }

    /// <summary>
    /// Fires splashWater on entry, then, with effects on, plays a splash at the water line. It
    /// reuses any splash system not playing or makes one under Particle Effects. Particle count is
    /// 2.5 × |vx| capped at 100 and speed is 0.75 × |vx|, so |vx| 10 gives 25 particles at speed
    /// 7.5. Entry also releases bubbles at y -5.
    /// </summary>
    public void CreateSplash(bool entered)
    {
        if (entered)
            DataScript.instance.FireEvent("splashWater", 0);

        if (!DataScript.effectsEnabled)
        {
            return;
        }

        GameObject mySplash = null;

        GameObject[] waterSplashes = GameObject.FindGameObjectsWithTag("WaterSplash");

        float xVelocity = myVelocity.x * Mathf.Cos(Mathf.Deg2Rad * myTransform.eulerAngles.z);
        bool isAvailable = false;
        foreach (GameObject water in waterSplashes)
        {
            if (!water.GetComponent<ParticleSystem>().isPlaying)
            {
                isAvailable = true;
                mySplash = water;
                break;
            }
        }
        if (!isAvailable)
        {
            mySplash = (GameObject)Instantiate(splash);
            mySplash.transform.parent = GameObject.Find("Particle Effects").transform;
        }

        // Offsets the splash by up to 0.7 units from the bird, depending on its angle modulo 180.
        float xPos = Mathf.Cos(Mathf.Deg2Rad * (myTransform.eulerAngles.z % 180)) * 0.7f;
        mySplash.GetComponent<ParticleSystem>().Stop();
        mySplash.transform.position = new Vector3(myTransform.position.x - xPos, -4.1f, 0);
        mySplash.transform.eulerAngles = new Vector3(270 + (xVelocity * 5f), 90, 0);
        mySplash.GetComponent<ParticleSystem>().maxParticles = Mathf.Min(100, Mathf.RoundToInt(2.5f * Mathf.Abs(myVelocity.x)));
        mySplash.GetComponent<ParticleSystem>().startSpeed = Mathf.Abs(myVelocity.x) * 0.75f;
        mySplash.GetComponent<ParticleSystem>().Play();

        if (entered)
        {
            inWaterBubbles.transform.rotation = myTransform.rotation;
            inWaterBubbles.transform.position = new Vector3(myTransform.position.x - xPos, -5, 0);
            inWaterBubbles.GetComponent<ParticleSystem>().Play();
        }
    }

    /// <summary>
    /// Bursts the caught circle into particles along the bird's heading, or straight up for a
    /// circle in water. FAIL and GUIDED circles and disabled effects get none. Speed is 1 + 1.25 ×
    /// (0.3 or 1.35) × |vx|, so |vx| 8 out of water gives 14.5.
    /// </summary>
    public void CreateCircleRemainings(Vector3 pos, GameObject theCircle)
    {
        if (!DataScript.effectsEnabled || theCircle.GetComponent<Circle>().type == 1 || theCircle.GetComponent<Circle>().type == 4)
        {
            return;
        }

        GameObject myCircleParticle = null;

        GameObject[] circleParticles = GameObject.FindGameObjectsWithTag("CircleParticles");

        float xVelocity = myVelocity.x * Mathf.Cos(Mathf.Deg2Rad * myTransform.eulerAngles.z);
        float yVelocity = myVelocity.x * Mathf.Sin(Mathf.Deg2Rad * myTransform.eulerAngles.z);

        // The atan2 of the velocity split by z gives z itself when vx is positive and z + 180 when
        // negative, so the burst follows the direction of travel.
        float angle = Mathf.Atan2(yVelocity, xVelocity) / Mathf.PI * 180f;

        bool isAvailable = false;
        foreach (GameObject circle in circleParticles)
        {
            if (!circle.GetComponent<ParticleSystem>().isPlaying)
            {
                isAvailable = true;
                myCircleParticle = circle;
                break;
            }
        }
        if (!isAvailable)
        {
            myCircleParticle = (GameObject)Instantiate(this.circleParticles, pos, Quaternion.identity);
            myCircleParticle.transform.parent = GameObject.Find("Particle Effects").transform;
        }

        ParticleSystem circleParticlesPS = myCircleParticle.GetComponent<ParticleSystem>();
        circleParticlesPS.renderer.sortingLayerName = "ParticleLayer";
        circleParticlesPS.Stop();
        myCircleParticle.transform.position = pos;
        myCircleParticle.transform.eulerAngles = (theCircle.GetComponent<Circle>().inWater) ? new Vector3(90f, 90f, 0f) : new Vector3(-angle, 90f, 0f);
        circleParticlesPS.startSpeed = 1f + ((theCircle.GetComponent<Circle>().inWater) ? Mathf.Abs(myVelocity.x) * 0.3f : Mathf.Abs(myVelocity.x) * 1.35f) * 1.25f;
        circleParticlesPS.Play();
    }

    /// <summary>
    /// Plays a pooled flash. Any explosion above y 10 counts as free, because every completion
    /// parks it at y 25. Types 0 and 3 use the Explosion pool and all others the BigExplosion pool.
    /// Among the big types only 7 enables its CircleCollider2D, so only it can reach the
    /// BigExplosion branch of OnTriggerEnterAsync.
    /// </summary>
    public void CreateExplosion(int type, Vector3 pos, GameObject theCircle, int radius = 1)
    {
        GameObject myExplosion = null;

        GameObject[] explosions = new GameObject[0];
        switch (type)
        {
            case 0:
            case 3: explosions = GameObject.FindGameObjectsWithTag("Explosion"); break;
            case 1:
            case 2:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9: explosions = GameObject.FindGameObjectsWithTag("BigExplosion"); break;
        }

        bool isAvailable = false;
        foreach (GameObject explosion in explosions)
        {
            if (explosion.transform.position.y > 10f)
            {
                isAvailable = true;
                myExplosion = explosion;
                break;
            }
        }
        if (!isAvailable)
        {
            switch (type)
            {
                case 0:
                case 3: myExplosion = (GameObject)Instantiate(explosion, pos, Quaternion.identity); break;
                case 1:
                case 2:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9: myExplosion = (GameObject)Instantiate(bigExplosion, pos, Quaternion.identity); break;
            }
        }
        
        LeanTween.cancel(myExplosion);
        myExplosion.transform.position = pos;
        switch (type)
        {
            case 0: myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].circleYellow;
                myExplosion.transform.localScale = Vector3.one * 1.5f;
                // Combo flashes grow by 20 percent per current combo step.
                LeanTween.scale(myExplosion, Vector3.one * 7f * (1f + hitCount * 0.2f), 0.4f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 1: myExplosion.GetComponent<CircleCollider2D>().enabled = false;
                myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].circleYellow;
                myExplosion.transform.localScale = Vector3.one * 0.5f;
                LeanTween.scale(myExplosion, Vector3.one * 3f * (1f + hitCount * 0.2f), 0.4f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.35f).setDelay(0.05f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
                {
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 2: myExplosion.GetComponent<CircleCollider2D>().enabled = false;
                myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].circleYellow;
                myExplosion.transform.localScale = Vector3.one * 1.5f;
                LeanTween.scale(myExplosion, Vector3.one * 30f, 0.4f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    myExplosion.transform.localScale = Vector3.zero;
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 3: myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.vanilla;
                myExplosion.transform.localScale = Vector3.one * 1.5f;
                LeanTween.scale(myExplosion, Vector3.one * 7f, 0.4f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    myExplosion.transform.localScale = Vector3.zero;
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 4: myExplosion.GetComponent<CircleCollider2D>().enabled = false;
                myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.vanilla;
                myExplosion.transform.localScale = Vector3.one * 0.5f;
                LeanTween.scale(myExplosion, Vector3.one * 2f, 0.4f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    myExplosion.transform.localScale = Vector3.zero;
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 5: myExplosion.GetComponent<CircleCollider2D>().enabled = false;
                myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.vanilla - Color.black * 0.25f;
                myExplosion.transform.localScale = Vector3.one * 1.5f;
                LeanTween.scale(myExplosion, Vector3.one * 30f, 0.75f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.75f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    myExplosion.transform.localScale = Vector3.zero;
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 6: myExplosion.GetComponent<CircleCollider2D>().enabled = false;
                myExplosion.GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].circleRed;
                myExplosion.transform.localScale = Vector3.one * 1.5f;
                LeanTween.scale(myExplosion, Vector3.one * 7f * (1f + hitCount * 0.2f), 0.4f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 7: myExplosion.GetComponent<CircleCollider2D>().enabled = true;
                myExplosion.GetComponent<SpriteRenderer>().color = new Color32(20,20,20,255);
                myExplosion.transform.localScale = Vector3.one * 1.5f;
                LeanTween.scale(myExplosion, Vector3.one * 4f, 0.5f).setEase(LeanTweenType.easeOutCubic);
                LeanTween.alpha(myExplosion, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
                {
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 8: myExplosion.GetComponent<CircleCollider2D>().enabled = false;
                myExplosion.GetComponent<SpriteRenderer>().color = new Color32(110, 255, 110, 255);
                myExplosion.transform.localScale = Vector3.one * 1.5f;
                LeanTween.scale(myExplosion, Vector3.one * 4f, 0.4f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    myExplosion.transform.localScale = Vector3.zero;
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                break;
            case 9: myExplosion.GetComponent<CircleCollider2D>().enabled = false;
                myExplosion.GetComponent<SpriteRenderer>().color = new Color32(255, 249, 235, 255);
                myExplosion.transform.localScale = Vector3.one * 1.5f;
                // Rage blast of the given radius. It sweeps circles within (1 + 0.1 × radius) × 6
                // × 0.583 of the bird with the same payouts as the bomb; radius 5 reaches about
                // 5.25 units.
                LeanTween.scale(myExplosion, Vector3.one * 6f * (1f + radius * 0.1f), 0.4f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.alpha(myExplosion, 0f, 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    myExplosion.transform.localScale = Vector3.zero;
                    myExplosion.transform.position = Vector3.up * 25f;
                });
                GameObject[] balls = GameObject.FindGameObjectsWithTag("Circle");
                foreach (GameObject ball in balls)
                {
                    if (Vector3.Distance(ball.transform.position, myTransform.position) < (1f + radius * 0.1f) * 6f * 0.583f)
                    {
                        if (ball.GetComponent<Circle>().type == 0)
                        {
                            if (ball.gameObject.transform.position.y < 5.26f && !ball.GetComponent<Circle>().pooled)
                            {
                                score += multiplyCounter;
                                if (DataScript.matchInProgress)
                                {
                                    myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                                    myScoreRT = myScore.GetComponent<RectTransform>();
                                    myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                                }
                                CreatePlus(multiplyCounter, ball.transform.position, 1, multiplyCounter);
                                redCircleCount++;
                                ball.GetComponent<Circle>().Reset();
                                continue;
                            }
                        }
                        if (ball.GetComponent<Circle>().type == 2)
                        {
                            if (ball.gameObject.transform.position.y < 5.25f)
                            {
                                Sound.instance.PlaySound(20);
                                score += 25 * multiplyCounter;
                                if (DataScript.matchInProgress)
                                {
                                    myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                                    myScoreRT = myScore.GetComponent<RectTransform>();
                                    myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                                }
                                CreatePlus(25 * multiplyCounter, ball.transform.position, 25, multiplyCounter);
                                goldCircleCount++;
                                ball.GetComponent<Circle>().Reset();
                                continue;
                            }
                        }

                        if (!ball.GetComponent<Circle>().pooled)
                            Destroy(ball);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Called every second by InvokeRepeating in timer mode, and by CreatePlus for time bonuses. On
    /// the first call it pops the hidden timer into view unless paused. It then counts down: at 0
    /// it stops the ticker and ends the round, and in the last 5 seconds it beeps and flashes red.
    /// </summary>
    private void SetTimer()
    {
        if (DataScript.gameMode != DataScript.GameMode.Timer || PanelInGame.gameOver)
            return;

        if (!timerText.GetComponent<TMPro.TextMeshProUGUI>().enabled && !Camera.main.GetComponent<MainCamera>().paused)
        {
            LeanTween.cancel(timerText);
            timerText.GetComponent<TMPro.TextMeshProUGUI>().color = ColorScript.vanilla;
            timerText.transform.localScale = Vector3.zero;
            LeanTween.scale(timerText, Vector3.one, 0.75f).setEase(LeanTweenType.easeOutElastic);
            Sound.instance.PlayLogPop();
            timerText.GetComponent<TMPro.TextMeshProUGUI>().enabled = true;
        }

        timer--;
        SetTimerText();
        if (timer <= 0)
        {
            // Reset to 61 so the next enable starts from the same value.
            timer = 61;

            CancelInvoke("SetTimer");
            ground.GetComponent<Ground>().GameOver(null);
        }
        else if(timer <= 5)
        {
            Sound.instance.PlayBeepSound();

            LeanTween.cancel(timerText);
            timerText.GetComponent<TMPro.TextMeshProUGUI>().color = Color.red;
            LeanTween.value(timerText, timerText.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 1f).setOnUpdate((Color val) =>
                {
                    timerText.GetComponent<TMPro.TextMeshProUGUI>().color = val;
                });
        }
        else
        {
            timerText.GetComponent<TMPro.TextMeshProUGUI>().color = ColorScript.vanilla;
        }
    }

    /// <summary>
    /// Formats timer as minutes:seconds with two-digit seconds: 65 reads 1:05 and 9 reads 0:09. A
    /// timer at or below 0 shows 0:00.
    /// </summary>
    private void SetTimerText()
    {
        timerText.GetComponent<TMPro.TextMeshProUGUI>().text = "<b><size=16>Time Left</size></b>\n" + timer / 60 + ":" + (timer % 60 < 10 ? "0" + ((timer <= 0) ? 0 : timer % 60) : string.Empty + timer % 60);
    }

    /// <summary>
    /// With effects on, moves the bubbles back under the bird and starts or stops their emission
    /// and the bubble sound together.
    /// </summary>
    void SwitchBubbles(bool status)
    {
        if (!DataScript.effectsEnabled)
            return;

        bubbles.transform.localPosition = Vector3.zero;

        if (status)
        {
            bubblesPS.enableEmission = true;
            bubblesPS.Play();
            Sound.instance.SwitchBubbleSound(true);
        }
        else
        {
            bubblesPS.Stop();
            bubblesPS.enableEmission = false;
            Sound.instance.SwitchBubbleSound(false);
        }
    }

    /// <summary>
    /// Shows the score and pops it to 1.5 (or 1.15 when full is false) over 0.05 s at full alpha,
    /// then eases back to size 1 and alpha 0.75. Any earlier pop is cancelled first, so rapid gains
    /// restart it cleanly.
    /// </summary>
    public void AnimateScoreText(bool full = true)
    {
        scoreText.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
        if (!scoreText.GetComponent<TMPro.TextMeshProUGUI>().enabled)
            scoreText.GetComponent<TMPro.TextMeshProUGUI>().enabled = true;

        LeanTween.cancel(scoreText);
        scoreText.transform.localScale = Vector3.one;
        scoreText.GetComponent<TMPro.TextMeshProUGUI>().color = new Color32(255, 249, 235, 255);
        LeanTween.scale(scoreText, ((full) ? 1.5f : 1.15f) * Vector3.one, 0.05f).setEase(LeanTweenType.linear).setOnComplete(ReverseAnimateScoreText);
        LeanTween.value(scoreText, scoreText.GetComponent<TMPro.TextMeshProUGUI>().color, DataScript.SetAlpha(scoreText.GetComponent<TMPro.TextMeshProUGUI>().color, 1f), 0.05f).setOnUpdate((Color val) =>
        {
            scoreText.GetComponent<TMPro.TextMeshProUGUI>().color = val;
        }).setOnComplete(ReverseAnimateScoreText);
    }

    void ReverseAnimateScoreText()
    {
        LeanTween.scale(scoreText, Vector3.one, 0.46f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.value(scoreText, scoreText.GetComponent<TMPro.TextMeshProUGUI>().color, DataScript.SetAlpha(scoreText.GetComponent<TMPro.TextMeshProUGUI>().color, 0.75f), 0.5f).setOnUpdate((Color val) =>
            {
                scoreText.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            }).setEase(LeanTweenType.easeOutCubic);
    }

    /// <summary>
    /// With effects on, plays the first object tagged BestScoreConfetti at pos, in front at z -5,
    /// if one exists.
    /// </summary>
    void FireBestScoreConfetti(Vector3 pos)
    {
        if (DataScript.effectsEnabled)
        {
            GameObject confetti = GameObject.FindGameObjectWithTag("BestScoreConfetti");
            if (confetti != null)
            {
                confetti.transform.position = new Vector3(pos.x, pos.y, -5f);
                confetti.GetComponent<ParticleSystem>().Play();
            }
        }
    }

    /// <summary>
    /// Runs every second. With RandomPowerUp it has a 1 in 10 chance to spawn a power-up circle in
    /// Free mode while the in-game UI is up and the round is running, at x within ±6.5 and y from
    /// -3.5 to 3.
    /// </summary>
    void RandomPowerUp()
    {
        if (!IsAbility(DataScript.Ability.RandomPowerUp) || UnityEngine.Random.Range(0, 10) != 0)
            return;

        if (PanelInGame.instance.UIStatus && !PanelInGame.gameOver && DataScript.gameMode == DataScript.GameMode.Free)
        {
            DataScript.instance.CreateCircle(true, UnityEngine.Random.Range(-6.5f, 6.5f), UnityEngine.Random.Range(-3.5f, 3f));
        }
    }

    /// <summary>
    /// Started on each catch from the third in a combo and restarted by the next catch, so it
    /// finishes only comboWindow + 0.1 scaled seconds after the last one. It plays the end-of-combo
    /// sound (capped at level 8), then either a Rage blast with a random curse line or a praise
    /// line for the combo length.
    /// </summary>
    IEnumerator TweetAfterCombo(int comboHitCount)
    {
        yield return new WaitForSeconds(comboWindow + 0.1f);
        Sound.instance.PlayEndComboSound(Mathf.Min(comboHitCount, 8));
        if (IsAbility(DataScript.Ability.Rage))
        {
            CreateExplosion(3, myTransform.position, null, 1);
            // The Rage blast radius is the combo length, so longer combos clear a wider area.
            CreateExplosion(9, myTransform.position, null, comboHitCount);
            int rageIndex = UnityEngine.Random.Range(9, 12);
            switch (rageIndex)
            {
                case 9: speechBubble.GetComponent<SpeechBubble>().Tweet(0, "<b>#$@*$!</b>"); break;
                case 10: speechBubble.GetComponent<SpeechBubble>().Tweet(0, "<b>@*?&#$!</b>"); break;
                case 11: speechBubble.GetComponent<SpeechBubble>().Tweet(0, "<b>$?@*&#*#@!</b>"); break;
            }
            // rageIndex 9 to 11 also sets the rage sound's pitch to 0.9 to 1.1.
            Sound.sounds[33].pitch = rageIndex * 0.1f;
            Sound.instance.PlaySound(33);
            Call();
        }
        else
        {
            switch (comboHitCount)
            {
                case 3: TweetFromMouth(0, "<b>NICE!</b>"); break;
                case 4: TweetFromMouth(0, "<b>GREAT!</b>"); break;
                case 5: TweetFromMouth(0, "<b>WONDERFUL!</b>"); break;
                case 6: TweetFromMouth(0, "<b>AWESOME!</b>"); break;
                case 7: TweetFromMouth(0, "<b>WOO-HOO!</b>"); break;
                default: TweetFromMouth(0, "<b>AMAZING!</b>"); break;
            }
        }
        Shake(0.5f, 0.3f);
    }

    /// <summary>
    /// Shows the speech bubble after delay and restarts the call-sound coroutine, so overlapping
    /// tweets play only one call.
    /// </summary>
    public void TweetFromMouth(float delay, string tweetString, string tweetString2 = "")
    {
        if(call != null)
        {
            StopCoroutine(call);
        }

        call = WaitAndCall(delay);
        StartCoroutine(call);

        speechBubble.GetComponent<SpeechBubble>().Tweet(delay, tweetString, tweetString2);
    }

    /// <summary>
    /// Plays the selected bird's own call after delay scaled seconds, with a random pitch from 0.8
    /// to 1.5 and volume from 0.4 to 0.6, and starts the Call animation.
    /// </summary>
    IEnumerator WaitAndCall(float delay)
    {
        yield return new WaitForSeconds(delay);
        sounds[3].pitch = UnityEngine.Random.Range(0.8f, 1.5f);
        sounds[3].volume = UnityEngine.Random.Range(0.4f, 0.6f);
        sounds[3].PlayOneShot(DataScript.instance.birds[DataScript.selectedBirdIndex].sound);
        Call();
    }

    /// <summary>
    /// Sets the all-seeing flag and reveals every circle present at that moment.
    /// </summary>
    void SeeAll()
    {
        theAllSeingEye = true;

        GameObject[] allBalls = GameObject.FindGameObjectsWithTag("Circle");
        foreach (GameObject ball in allBalls)
        {
            ball.GetComponent<Circle>().Reveal();
        }
    }

    /// <summary>
    /// Ends all timed power-ups and bars without touching score or pose.
    /// </summary>
    public void ResetPowerUps()
    {
        
        timeLeft11 = -1;
        timeLeft12 = -1;
        timeLeft13 = -1;
        timeLeft14 = -1;
        timeLeft16 = -1;
        timeLeft21 = -1;
        timeLeft22 = -1;
        timeLeft23 = -1;
        wind = false;

        GameObject[] powerUps = GameObject.FindGameObjectsWithTag("PowerUpBar");
        foreach (GameObject powerUpBarInstance in powerUps)
        {
            powerUpBarInstance.GetComponent<PowerUpBar>().timeLeft = -1f;
            powerUpBarInstance.GetComponent<PowerUpBar>().activePowerUpCount = 0;
        }
    }

    /// <summary>
    /// Camera shake: a looping easeShake tilt around the camera's right axis whose amplitude
    /// another tween lowers from shakeAmount to 0 over shakeTime. The looping tween keeps running
    /// at zero amplitude until the next Shake or Reset cancels it by id.
    /// </summary>
    public void Shake(float shakeAmount, float shakeTime)
    {
        float shakeSpeed = 0.15f;

        LeanTween.cancel(shakeTweenId);
        LeanTween.cancel(shakeAmountTweenId);
        Camera.main.transform.eulerAngles = Vector3.zero;
        LTDescr shakeTween = LeanTween.rotateAroundLocal(Camera.main.gameObject, Vector3.right, shakeAmount, shakeSpeed).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(-1);
        shakeTweenId = shakeTween.id;
        shakeAmountTweenId = LeanTween.value(Camera.main.gameObject, shakeAmount, 0f, shakeTime).setOnUpdate((float val) =>
        {
            shakeTween.setTo(Vector3.right * val);
        }).setEase(LeanTweenType.easeOutQuad).id;
    }

    /// <summary>
    /// Sends every fish fleeing from the bird's x. Continuous water contact only does so on every
    /// 20th call.
    /// </summary>
    void ScareFish(bool byPassTicker = false)
    {
        if (!byPassTicker)
        {
            fishScareTicker++;
            if (fishScareTicker < 20)
            {
                return;
            }
        }
        fishScareTicker = 0;
        foreach (GameObject fish in fishes)
        {
            fish.GetComponent<Fish>().Escape(myTransform.position.x);
        }
    }

    /// <summary>
    /// Sheds drops after leaving water, one every 0.02 × (i + 3) seconds through
    /// CoroutineUtil.WaitForRealSeconds. Each drop falls to y -5 over (y + 5) × 0.12 s, so a drop
    /// at y -3 takes 0.24 s; it drifts with the world x speed and fades. Drops due after the bird
    /// is back in water are skipped.
    /// </summary>
    IEnumerator DropWaterDrops()
    {
        for (sbyte i = 0; i < waterDrops.Length; ++i)
        {
            if (!inWater)
            {
                LeanTween.cancel(waterDrops[i]);
                // Lightens the water color by half of white. Adding Color.black raises alpha by 1,
                // so the drop starts fully opaque before it fades.
                waterDrops[i].GetComponent<SpriteRenderer>().color = ColorScript.instance.palettes[ColorScript.instance.index].water + Color.white / 2 + Color.black;
                waterDrops[i].transform.position = transform.GetChild(0).GetChild(i % 4).position;
                waterDrops[i].transform.localScale = Vector3.zero;
                LeanTween.move(waterDrops[i], new Vector3(waterDrops[i].transform.position.x + myWorldVelocity.x * 0.7f * ((waterDrops[i].transform.position.y + 5f) * 0.12f), -5f, 0f), (waterDrops[i].transform.position.y + 5f) * 0.12f);
                LeanTween.alpha(waterDrops[i], 0f, (waterDrops[i].transform.position.y + 5f) * 0.1f);
                LeanTween.scale(waterDrops[i], (Vector3.one * 0.45f), 0.1f);
            }
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.02f * (i + 3)));
        }
    }

    /// <summary>
    /// Sets the stage from score thresholds crossed by this gain, testing the highest first, so a
    /// jump from 45 to 105 goes straight to stage 4. Passing 10 unlocks bird 102 and passing 150
    /// unlocks bird 122. Without a crossing it only runs a pattern once score is more than 20 past
    /// DataScript.patternExecuteScore. A stage-up runs a pattern, changes the palette, shows the
    /// STAGE banner, adds time in timer mode, clears or flashes the screen, enlarges the view and
    /// pumps circles.
    /// </summary>
    void CheckForLevelUp(int scoreGained)
    {
        if (score >= 600 && score - scoreGained < 600) { level = 10; }
        else if (score >= 500 && score - scoreGained < 500) { level = 9; }
        else if (score >= 400 && score - scoreGained < 400) { level = 8; }
        else if (score >= 300 && score - scoreGained < 300) { level = 7; }
        else if (score >= 200 && score - scoreGained < 200) { level = 6; }
        else if (score >= 150 && score - scoreGained < 150) { DataScript.instance.UnlockBird(122); level = 5; }
        else if (score >= 100 && score - scoreGained < 100) { level = 4; }
        else if (score >= 50 && score - scoreGained < 50) { level = 3; }
        else if (score >= 10 && score - scoreGained < 10) { DataScript.instance.UnlockBird(102); level = 2; }
        else
        {
            if (score > DataScript.patternExecuteScore + 20)
                ExecutePattern();

            return;
        }

        ExecutePattern();
        ColorScript.instance.ChangeColor(false, -1);

        Sound.instance.PlaySound(16);

        Vector3 targetPos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
        targetPos = new Vector3(targetPos.x, targetPos.y, 0f);

        GameObject textInstance = CreateText(3, targetPos);
        textInstance.GetComponent<TMPro.TextMeshPro>().lineSpacing = 0.7f;
        textInstance.GetComponent<TMPro.TextMeshPro>().text = "STAGE\n<b><size=20>" + level + "</size></b>";

        if (DataScript.gameMode == DataScript.GameMode.Timer)
        {
            timer += 6;
            CreatePlus(-41, myTransform.position, 2, 1);
            LeanTween.cancel(timerText);
            timerText.GetComponent<TMPro.TextMeshProUGUI>().color = ColorScript.green;
            SetTimerText();

            LeanTween.value(timerText, timerText.GetComponent<TMPro.TextMeshProUGUI>().color, ColorScript.vanilla, 1f).setOnUpdate((Color val) =>
            {
                timerText.GetComponent<TMPro.TextMeshProUGUI>().color = val;
            });
        }

        // With StageUpBomb the stage-up sweeps circles like the bomb circle, without the Breathing
        // Room bonus. Otherwise it only flashes a large vanilla burst.
        if (IsAbility(DataScript.Ability.StageUpBomb))
        {
            CreateExplosion(0, Vector3.zero, null, 1);
            CreateExplosion(1, Vector3.zero, null, 1);
            CreateExplosion(2, Vector3.zero, null, 1);
            Shake(1.5f, 1f);

            GameObject[] balls = GameObject.FindGameObjectsWithTag("Circle");
            int destroyCount = 0;
            Camera.main.GetComponent<Camera>().backgroundColor = Color.Lerp(Camera.main.GetComponent<Camera>().backgroundColor, ColorScript.instance.GetCircleColor(), 1f);
            foreach (GameObject ball in balls)
            {
                if (ball.GetComponent<Circle>().type == 0)
                {
                    if (ball.gameObject.transform.position.y < 5.26f && !ball.GetComponent<Circle>().pooled)
                    {
                        score += multiplyCounter;
                        if (DataScript.matchInProgress)
                        {
                            myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                            myScoreRT = myScore.GetComponent<RectTransform>();
                            myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                        }
                        CreatePlus(multiplyCounter, ball.transform.position, 1, multiplyCounter);
                        destroyCount++;
                        redCircleCount++;
                        ball.GetComponent<Circle>().Reset();
                        continue;
                    }
                }
                if (ball.GetComponent<Circle>().type == 2)
                {
                    if (ball.gameObject.transform.position.y < 5.25f)
                    {
                        Sound.instance.PlaySound(20);
                        score += 25 * multiplyCounter;
                        if (DataScript.matchInProgress)
                        {
                            myScore.GetComponent<TMPro.TextMeshProUGUI>().text = score + string.Empty;
                            myScoreRT = myScore.GetComponent<RectTransform>();
                            myScoreRT.localScale = new Vector3(1.75f, 1.75f, 1f);
                        }
                        CreatePlus(25 * multiplyCounter, ball.transform.position, 25, multiplyCounter);
                        destroyCount++;
                        goldCircleCount++;
                        ball.GetComponent<Circle>().Reset();
                        continue;
                    }
                }
                if (!ball.GetComponent<Circle>().pooled)
                    Destroy(ball);
            }
        }
        else
        {
            CreateExplosion(5, Vector3.zero, null, 1);
        }

        // The camera and the vertical limit grow by 0.15 per stage, so stage 5 gives 5.75.
        Camera.main.GetComponent<MainCamera>().TweenSize(5f + 0.15f * level);
        DataScript.yLimit = 5f + 0.15f * level;
        PumpBallsUp();

        // Banner styling is applied after the other stage-up steps.
        textInstance.GetComponent<TMPro.TextMeshPro>().lineSpacing = -7;
        textInstance.GetComponent<TMPro.TextMeshPro>().fontSize = 7 + 0.25f * level;
        textInstance.GetComponent<TMPro.TextMeshPro>().color = ColorScript.vanilla;
        textInstance.GetComponent<TMPro.TextMeshPro>().alignment = TMPro.TextAlignmentOptions.Center;
        textInstance.GetComponent<TMPro.TextContainer>().anchorPosition = TMPro.TextContainerAnchors.Middle;
        Shake(2.5f, 0.4f);
    }

    /// <summary>
    /// Pushes every unpooled normal and double circle: mode 0 when stall is set (wrap with
    /// TeleportPump), mode 1 on stage-up.
    /// </summary>
    void PumpBallsUp(bool stall = false)
    {
        GameObject[] allBalls = GameObject.FindGameObjectsWithTag("Circle");
        foreach (GameObject ball in allBalls)
        {
            if (ball.GetComponent<Circle>().type == 0 || ball.GetComponent<Circle>().type == 3)
            {
                if (!ball.GetComponent<Circle>().pooled)
                {
                    if (stall)
                    {
                        ball.GetComponent<Circle>().PumpUp(0);
                    }
                    else
                    {
                        ball.GetComponent<Circle>().PumpUp(1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the mirror flips the bird's state calls for. x faces right when vx is at least
    /// -0.0001, which counts 0 as right, and left below that. y turns upside down for z between 100
    /// and 260 degrees and upright at 80 or below, or 280 and above. The 80 to 100 and 260 to 280
    /// bands keep the current value, so the bird does not flicker near vertical. Flips are skipped
    /// while one on the same axis is running, and frozen birds do not flip in x.
    /// </summary>
    void SetCurrentScale(bool setOnlyY = false)
    {
        if (!setOnlyY)
        {
            if (myVelocity.x >= -0.0001f && currentScale.x != 1 && setCurrentScaleX == null && !freeze)
            {
                setCurrentScaleX = SetCurrentScaleX(true);
                StartCoroutine(setCurrentScaleX);
            }
            else if (myVelocity.x < -0.0001f && currentScale.x != -1 && setCurrentScaleX == null && !freeze)
            {
                setCurrentScaleX = SetCurrentScaleX(false);
                StartCoroutine(setCurrentScaleX);
            }
        }

        if (myTransform.eulerAngles.z > 100f && myTransform.eulerAngles.z < 260f && currentScale.y != -1 && setCurrentScaleY == null)
        {
            setCurrentScaleY = SetCurrentScaleY(false);
            StartCoroutine(setCurrentScaleY);
        }
        else if ((myTransform.eulerAngles.z <= 80f || myTransform.eulerAngles.z >= 280f) && currentScale.y != 1  && setCurrentScaleY == null)
        {
            setCurrentScaleY = SetCurrentScaleY(true);
            StartCoroutine(setCurrentScaleY);
        }
    }

    /// <summary>
    /// If a y flip is running, waits 0.15 s and then flips x, so the two flips are staggered.
    /// Otherwise it flips at once and keeps the handle for 0.15 s to block another x flip.
    /// </summary>
    IEnumerator SetCurrentScaleX(bool one)
    {
        if(setCurrentScaleY != null) //check the other coroutine
        {
            yield return new WaitForSeconds(0.15f);
            currentScale.x = (one) ? 1 : -1;
            setCurrentScaleX = null;
        }
        else //do it now
        {
            currentScale.x = (one) ? 1 : -1;
            yield return new WaitForSeconds(0.15f);
            setCurrentScaleX = null;
        }
    }

    /// <summary>
    /// Same pattern for y with a 0.25 s wait or hold. Every y flip also calls DropHat, which drops
    /// the hat only when it has ended up below the bird.
    /// </summary>
    IEnumerator SetCurrentScaleY(bool one)
    {
        if (setCurrentScaleX != null) //check the other coroutine
        {
            yield return new WaitForSeconds(0.25f);
            currentScale.y = (one) ? 1 : -1;
            DropHat();
            setCurrentScaleY = null;
        }
        else //do it now
        {
            currentScale.y = (one) ? 1 : -1;
            DropHat();
            yield return new WaitForSeconds(0.25f);
            setCurrentScaleY = null;
        }
    }
    /// <summary>
    /// When the hat is worn and either below the bird's center or bypassPosCheck is set, detaches
    /// it. It falls to the water line at y -4.1 at 0.25 s per unit while turning -270 degrees, so
    /// from y 1 the fall takes about 1.28 s. It then slides left past -limitPosX - 1 at 1 unit per
    /// second and hands over to the ResetSantaHat loop.
    /// </summary>
    void DropHat(bool bypassPosCheck = false)
    {
        if (!DataScript.christmas)
            return;

        if (mySantaHatTransform.position.y < myTransform.position.y || bypassPosCheck)
            if (mySantaHatTransform.parent != null)
            {
                santaHatFallTimer = 0f;

                LeanTween.cancel(mySantaHat);
                mySantaHatTransform.eulerAngles = new Vector3(0f, 0f, mySantaHatTransform.eulerAngles.z);
                mySantaHatTransform.parent = null;
                LeanTween.moveY(mySantaHat, -4.1f, Mathf.Abs(mySantaHatTransform.position.y + 4.1f) * 0.25f).setOnComplete(() =>
                    {
                        LeanTween.rotateZ(mySantaHat, mySantaHatTransform.eulerAngles.z - 270f, Mathf.Abs(mySantaHatTransform.position.x - (-limitPosX - 1f)));
                        LeanTween.moveX(mySantaHat, -limitPosX - 1f, Mathf.Abs(mySantaHatTransform.position.x - (-limitPosX - 1f))).setOnComplete(() =>
                            {
                                ResetSantaHat();
                            });
                    });
                LeanTween.rotate(mySantaHat, Vector3.back * 270f, Mathf.Abs(mySantaHatTransform.position.y + 4.1f) * 0.25f);
            }
    }

    /// <summary>
    /// Outside Hazard and Timer modes, picks a random pattern whose minimumStage is at or below the
    /// current stage by redrawing until one fits, runs it, and moves 1.5 from
    /// DataScript.additivePatternInterval to DataScript.additiveInterval.
    /// </summary>
    void ExecutePattern()
    {
        if (DataScript.gameMode == DataScript.GameMode.Hazard ||
            DataScript.gameMode == DataScript.GameMode.Timer)
            return;

        int randomPatternIndex = UnityEngine.Random.Range(0, DataScript.instance.patterns.Length);
        while(DataScript.instance.patterns[randomPatternIndex].minimumStage > level) 
        {
            randomPatternIndex = UnityEngine.Random.Range(0, DataScript.instance.patterns.Length);
        }

        DataScript.instance.ExecutePattern(randomPatternIndex);
        
        DataScript.additiveInterval += 1.5f;
        DataScript.additivePatternInterval -= 1.5f;
    }

    /// <summary>
    /// True only when bird specialties are on, a current bird exists and its single ability equals
    /// the one asked about.
    /// </summary>
    bool IsAbility(DataScript.Ability ability)
    {
        if (!DataScript.birdSpecialties)
            return false;

        if (DataScript.instance.currentBird == null)
            return false;

        if (DataScript.instance.currentBird.ability == ability)
            return true;

        return false;
    }

    /// <summary>
    /// Endless hat loop: places the hat just past the right bound and slides it to just past the
    /// left bound at 1 unit per second while spinning, then repeats; with limitPosX 8 one pass
    /// takes 18 s. PutHatOn's cancel is what ends the loop.
    /// </summary>
    void ResetSantaHat()
    {
        if (!DataScript.christmas)
            return;

        LeanTween.cancel(mySantaHat);
        mySantaHatTransform.position = new Vector3(limitPosX + 1f, mySantaHatTransform.position.y, mySantaHatTransform.position.z);
        LeanTween.moveX(mySantaHat, -limitPosX - 1f, Mathf.Abs(mySantaHatTransform.position.x - (-limitPosX - 1f))).setOnComplete(() =>
        {
            ResetSantaHat();
        });
        LeanTween.rotateZ(mySantaHat, mySantaHatTransform.eulerAngles.z - 270f, Mathf.Abs(mySantaHatTransform.position.x - (-limitPosX - 1f)));
    }

    float ClampDegree(float degree)
    {
        float outputDegree = degree;

        outputDegree = (outputDegree > 180f) ? outputDegree - 360f : outputDegree;

        return outputDegree;
    }

    /// <summary>
    /// Counts objects tagged PowerUpBar. SetPowerUpBarAsync uses the count for each new bar's
    /// active count and position.
    /// </summary>
    int CheckPowerUpCount()
    {
        return GameObject.FindGameObjectsWithTag("PowerUpBar").Length;
    }
}
