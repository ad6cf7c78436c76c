/*
 * Runs the gift reveal on the gift panel. The box rises into view; the player drags and flings
 * this object, a child of the box with a Rigidbody2D. Once it is more than 4 units from the box,
 * the gift is revealed. Each enable deals 3 gifts: the first shows one of the first three gift
 * sprites, and the later ones have no sprite, so the box just sinks and comes back. A shown sprite
 * waits for a tap before fading; when remainingGifts reaches 0 the gift panel closes and the main
 * menu opens.
 */
using UnityEngine;
using System.Collections;
using System;

public class GiftBox : MonoBehaviour {

	private Transform myTransform;

	private Vector3 lastPos = Vector3.zero;
	private Vector3 lastSpeed = Vector3.zero;
	private float dragTime = 0;

	/// <summary>
	/// Set to 3 on enable and lowered by one at each reveal; at 0, the end of the next animation
	/// closes the panel.
	/// </summary>
	public int remainingGifts = 0;

	private GameObject giftBox;
	private float offset = 0;

	private Transform giftBoxTransform;

	private Transform giftRaysTransform;
	public GameObject giftSprite;
	public GameObject giftRays;

	private GameObject[] giftRayObjects;

	public GameObject uiGiftName;
	public GameObject uiGiftInfo;
	public GameObject panelGift;
	public GameObject panelMainMenu;

	/// <summary>
	/// giftRevealed blocks a second reveal and further dragging; tappedOnce lets FixedUpdate pull
	/// the piece down once grabbed; waitingForTap holds a shown gift until a touch.
	/// </summary>
	private bool giftRevealed = false;
	private bool tappedOnce = false;
	private bool waitingForTap = false;

	private Rigidbody2D myRigidbody;

	void Awake()
	{
		myTransform = transform;
		giftRaysTransform = giftRays.transform;
		lastPos = myTransform.position;

		giftBox = myTransform.parent.gameObject;
		giftBoxTransform = giftBox.transform;

		myRigidbody = GetComponent<Rigidbody2D>();

		int numChildren = giftRays.transform.childCount;
		giftRayObjects = new GameObject[numChildren];
		for(int i = 0; i < numChildren; i++)
		{
			giftRayObjects[i] = giftRays.transform.GetChild(i).gameObject;
		}
	}

	void OnEnable()
	{
		remainingGifts = 3;

		// Random.Range with ints excludes 3, so the sprite is one of giftSprites 0 to 2.
		PrepareGift("BONUS", "Here's your bonus.", DataScript.instance.giftSprites[UnityEngine.Random.Range(0,3)]);

	}

	void PrepareGift(string _name, string _info, Sprite _sprite)
	{
		giftSprite.GetComponent<SpriteRenderer>().sprite = _sprite;
		uiGiftName.GetComponent<TMPro.TextMeshProUGUI>().text = _name;
		uiGiftInfo.GetComponent<TMPro.TextMeshProUGUI>().text = _info;

		tappedOnce = false;
		giftRevealed = false;
		dragTime = 0;
		lastPos = Vector3.zero;
		lastSpeed = Vector3.zero;

		// Leftover tweens from the previous gift are stopped so they do not move the objects set
		// up below.
		LeanTween.cancel(giftSprite);
		LeanTween.cancel(giftBox);
		LeanTween.cancel(uiGiftName);
		LeanTween.cancel(uiGiftInfo);

		myTransform.localPosition = Vector3.zero;
		myTransform.eulerAngles = Vector3.zero;
		// The box starts 8 units below the origin and tweens up to y = -3 over 1 second.
		giftBox.transform.position = Vector3.down * 8 + Vector3.right * 0;
		giftSprite.transform.localScale = Vector3.one;
		giftSprite.transform.localPosition = Vector3.up * offset;

		giftRays.transform.localPosition = Vector3.zero;
		foreach(GameObject rayObject in giftRayObjects)
		{
			// Rays start fully transparent; only a gift with a sprite fades them in on reveal.
			rayObject.GetComponent<SpriteRenderer>().color = new Color32(255, 220, 70, 0);
		}

		LeanTween.alpha(giftSprite, 1f, 0.5f).setEase(LeanTweenType.easeOutCubic);
		uiGiftName.GetComponent<TMPro.TextMeshProUGUI>().color = new Color32(255, 249, 235, 0);
		uiGiftInfo.GetComponent<TMPro.TextMeshProUGUI>().color = new Color32(255, 249, 235, 0);

		LeanTween.move(giftBox, Vector3.down * 3, 1f).setEase(LeanTweenType.easeOutCubic);

		// Turns back on the renderers that OnBecameInvisible switched off after the last throw.
		SpriteRenderer[] objects = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer rendererObject in objects)
		{
			rendererObject.enabled = true;
		}

		GetComponent<SpriteRenderer>().enabled = true;
	}

	void Update()
	{
		// Only the first touch's Began phase counts; this path serves a revealed gift that has a
		// sprite.
		if(waitingForTap && Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				waitingForTap = false;
				LeanTween.alpha(giftSprite, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
				foreach(GameObject rayObject in giftRayObjects)
				{
					LeanTween.alpha(rayObject, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
				}
				LeanTween.textAlpha(uiGiftName.GetComponent<RectTransform>(), 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
				LeanTween.textAlpha(uiGiftInfo.GetComponent<RectTransform>(), 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinished);
			}
		}

		/// Rotate rays if revealed
		if(giftRevealed)
		{
			// 60 degrees per second of scaled time.
			giftRaysTransform.eulerAngles += Vector3.forward * Time.deltaTime * 60;
		}
	}


	void FixedUpdate()
	{
		// After the first grab, a steady downward force of 20 acts each physics step whenever the
		// piece is not being dragged.
		if(tappedOnce && dragTime == 0)
		{
			myRigidbody.AddForce(new Vector2(0,-20));
		}

		// Fires once, when the piece is more than 4 units from the box, whether it was dragged or
		// thrown there.
		float distance = Vector3.Distance(myTransform.position, giftBoxTransform.position);
		if(distance > 4 && !giftRevealed)
		{
			Reveal();
		}

	}

	void OnMouseDown()
	{
		dragTime = 0;
		lastPos = myTransform.position;

		tappedOnce = true;

		// Unparenting lets the piece move freely in world space; OnBecameInvisible puts it back
		// under the box.
		myTransform.parent = null;
		myRigidbody.velocity = new Vector2(0,0);
		myRigidbody.angularVelocity = 0;
	}

	void OnMouseDrag()
	{
		if(giftRevealed)
			return;

		dragTime += Time.deltaTime;
		Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Eases toward the pointer at a rate of 6 per second instead of snapping to it.
		myTransform.position = Vector3.Lerp(myTransform.position, new Vector3(pos.x, pos.y, 0), Time.deltaTime * 6);

		// Doubled speed of the last drag step, used halved as the throw impulse in OnMouseUp; e.g.
		// 0.1 units in a 0.02 s frame gives 10.
		lastSpeed = (myTransform.position - lastPos) * 2 / Time.deltaTime;
		lastPos = myTransform.position;
	}

	void OnMouseUp()
	{
		// A reveal mid-drag has thrown the box already.
		if(giftRevealed)
			return;

		dragTime = 0;
		// Spin goes against the x direction of travel: a rightward throw gets torque -150.
		myRigidbody.AddTorque(Mathf.Sign(lastSpeed.x) * -150);
		myRigidbody.AddForce(lastSpeed / 2f, ForceMode2D.Impulse);
	}

	/// <summary>
	/// Off screen, the piece stops, loses the downward pull, returns under the box at its world
	/// place and hides all its renderers until the next PrepareGift.
	/// </summary>
	void OnBecameInvisible()
	{
		myRigidbody.velocity = new Vector2(0,0);
		myRigidbody.angularVelocity = 0;
		tappedOnce = false;

		myTransform.SetParent(giftBox.transform, true);

		SpriteRenderer[] objects = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer rendererObject in objects)
		{
			rendererObject.enabled = false;
		}

		GetComponent<SpriteRenderer>().enabled = false;
	}

	void OnAnimationFinished()
	{
		// Reached after a gift's closing fade or the empty box's descent.
		if(remainingGifts == 0)
		{
			panelGift.GetComponent<PanelGift>().SetStatus(false);
			panelMainMenu.GetComponent<PanelMainMenu>().SetStatus(true);
			return;
		}

		PrepareGift(string.Empty, string.Empty, null);
	}

	void OnRevealFinished()
	{
		// For a gift with a sprite, the tap handler in Update does the fade instead.
		if(waitingForTap)
			return;
	
		// A gift without a sprite has nothing to show: the box sinks, and the next gift or the
		// panel close follows.
		if(giftSprite.GetComponent<SpriteRenderer>().sprite == null)
		{
			LeanTween.move(giftBox, Vector3.down * 8 + Vector3.right * 0, 1f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinished);
		}
		else
		{
			LeanTween.alpha(giftSprite, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
			foreach(GameObject rayObject in giftRayObjects)
			{
				LeanTween.alpha(rayObject, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
			}
			LeanTween.textAlpha(uiGiftName.GetComponent<RectTransform>(), 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.textAlpha(uiGiftInfo.GetComponent<RectTransform>(), 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinished);
		}
	}


	IEnumerator RevealAsync()
	{
		// A reveal during a drag throws the piece with the last drag speed now, before
		// giftRevealed makes OnMouseUp ignore it.
		if(dragTime > 0)
			OnMouseUp();

		giftRevealed = true;
		remainingGifts--;

		if(giftSprite.GetComponent<SpriteRenderer>().sprite != null)
		{
			waitingForTap = true;
			LeanTween.scale(giftSprite, Vector3.one * 2, 1f).setEase(LeanTweenType.easeOutCubic);
			// The sprite doubles in size and rises 5.25 units with the rays while the box sinks
			// out of view.
			LeanTween.moveLocal(giftSprite, Vector3.up * (5.25f + offset * 2), 1f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.moveLocal(giftRays, Vector3.up * 5.25f, 1f).setEase(LeanTweenType.easeOutCubic);

			LeanTween.move(giftBox, Vector3.down * 8 + Vector3.right * 0, 1f).setEase(LeanTweenType.easeOutCubic);
			foreach(GameObject rayObject in giftRayObjects)
			{
				LeanTween.alpha(rayObject, 0.45f, 0.5f).setEase(LeanTweenType.easeOutCubic);
			}
		}
        else
        {
            foreach (GameObject rayObject in giftRayObjects)
            {
                rayObject.GetComponent<SpriteRenderer>().color = new Color32(255, 220, 70, 0);
            }
        }

		LeanTween.textAlpha(uiGiftName.GetComponent<RectTransform>(), 1f, 1f);
		// Name and info fade in over 1 second; OnRevealFinished then either waits for the tap or
		// sends the box down.
		LeanTween.textAlpha(uiGiftInfo.GetComponent<RectTransform>(), 1f, 1f).setOnComplete(OnRevealFinished);

		yield break;
	}

	void Reveal()
	{	
		StartCoroutine(RevealAsync());
	}
}
