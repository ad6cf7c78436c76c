/*
 * Builds and animates one offer banner from its numeric type and its slot index. SetBanner starts
 * the SetBannerAsync coroutine, which restarts the child animators, enables the buttons, colours
 * the background from the active ColorScript palette, and fills the text, icon and trial birds for
 * the type, logging some offers through Analytics. After one frame it lays the text and button out
 * side by side and sweeps a glare across. DismissBanner undoes this: it slides the banner down,
 * disables buttons and animators, may lower otherBanner, and finally deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using TMPro;

public class OfferBanner : MonoBehaviour {

	/// <summary>
	/// Slot of this banner: 2 selects the banner2 colour and the width clamping, and it sets the
	/// glare delay to 0.5 + 0.5 * offerIndex seconds.
	/// </summary>
	public sbyte offerIndex;
	/// <summary>
	/// Offer kind, numbered as in the list below; for most kinds it also indexes
	/// DataScript.instance.offerIcons.
	/// </summary>
	public sbyte type;

	public GameObject text;
	public GameObject button1;
	public GameObject button2;
	public GameObject button3;
	public GameObject offerIcon;
	public GameObject textPrice;
	public GameObject glare;
	/// <summary>
	/// Banner that DismissBanner may slide down to y -200 after this one has left.
	/// </summary>
	public GameObject otherBanner;
	public Sprite lockSprite;
	public Sprite coinSprite;
	public Sprite watchSprite;

	/*
	
	type:
		0. 		Standard (Game Over)
		1. 		Share Score
		2. 		Follow Us
		3. 		Like Us
		4. 		Rate Us
		5.		Get More Apps
		6. 		Take An Offer
		7. 		Skin Trial
		8. 		Skin Trial End Promo
		9. 		Objectives
		10.		Offer Ad (Double)

	*/

	public void SetBanner () {
		// A coroutine is needed because the layout step waits for the end of the frame before
		// measuring the text.
		StartCoroutine (SetBannerAsync ());
	}

	public void DismissBanner () {

		// Stops tweens still running on this banner so they don't fight the exit slide.
		LeanTween.cancel(this.gameObject);
		LeanTween.moveY (GetComponent<RectTransform>(), -800f, 0.5f).setEase(LeanTweenType.easeInCubic).setOnComplete(()=> {

			if (otherBanner) {
				// Only a banner higher than y -250 is pulled down to -200; for example, one at -50
				// moves, one at -300 stays.
				if (otherBanner.GetComponent<RectTransform>().anchoredPosition.y > -250f) {
					LeanTween.moveY(otherBanner.GetComponent<RectTransform>(), -200f, 0.5f).setEase(LeanTweenType.easeOutCubic);
				}
			}

			// Deactivation waits for the tween to finish, so the banner stays visible during the
			// 0.5 s slide.
			gameObject.SetActive(false);
		});
		// Calls the exit handler with no event data, as if the pointer had left, before the button
		// is disabled.
		button1.GetComponent<ButtonBonus>().OnPointerExit(null);
		button1.GetComponent<Button>().interactable = false;

		// Only the skin trial banner uses the second and third buttons.
		if (type == 7) {
			button2.GetComponent<ButtonBonus>().OnPointerExit(null);
			button3.GetComponent<ButtonBonus>().OnPointerExit(null);

			button2.GetComponent<Button>().interactable = false;
			button3.GetComponent<Button>().interactable = false;
		}

		// Optimize animations
		Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
		// SetBannerAsync turns these animators back on.
		foreach (Animator anim in animators) {
			anim.enabled = false;
		}
	}

	public IEnumerator SetBannerAsync() {

		// Optimize animations
		Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
		foreach (Animator anim in animators) {
			anim.enabled = true;
			anim.speed = 1;
			// Integer Random.Range excludes its upper bound, so one of "FlapUI 0" to "FlapUI 3"
			// plays, starting at a random point so children don't flap in step.
			anim.Play ("FlapUI " + Random.Range(0, 4), 0, Random.Range(0f, 1f));
		}

		button1.GetComponent<Button>().interactable = true;
		// Types 0 to 6 and 9 fall to the last branch, which takes the icon from offerIcons[type]
		// and writes the type into the button's bonusIndex.
		if (type == 7) {
			button2.GetComponent<Button>().interactable = true;
			button3.GetComponent<Button>().interactable = true;
		} else if (type == 8){
			button1.GetComponent<ButtonBonus>().SetButton(-1);
		} else if (type == 10) {
			if (Analytics.gua != null) {
				Analytics.gua.sendEventHit ("Monetization Event", "Offered Ad With Tag","Double",1);
			}
		} else {
			offerIcon.GetComponent<Image>().sprite = DataScript.instance.offerIcons[type];
			button1.GetComponent<ButtonBonus>().bonusIndex = type;
		}
		// The glare is hidden again when its sweep tween completes.
		glare.GetComponent<Image>().enabled = true;
		
		// Slot 2 enables the ContentSizeFitter so the text width follows its content before it is
		// measured below.
		switch (offerIndex)
		{
			case 1:
				gameObject.GetComponent<Image>().color = ColorScript.instance.palettes[ColorScript.instance.index].banner1;
				break;
			case 2:
				gameObject.GetComponent<Image>().color = ColorScript.instance.palettes[ColorScript.instance.index].banner2;
				text.GetComponent<ContentSizeFitter>().enabled = true;
				break;
			default:
				gameObject.GetComponent<Image>().color = ColorScript.instance.palettes[ColorScript.instance.index].banner1;
				break;
		}
		switch (type)
		{
			case 0:
				text.GetComponent<TextMeshProUGUI>().text = "EARN COINS";

				if (Analytics.gua != null) {
					Analytics.gua.sendEventHit ("Monetization Event", "Offered Ad With Tag","Standard (Game Over)",1);
				}

				break;
			case 1:
				text.GetComponent<TextMeshProUGUI>().text = "SHARE YOUR SCORE";
				break;
			case 2:
				text.GetComponent<TextMeshProUGUI>().text = "FOLLOW US";
				break;
			case 3:
				text.GetComponent<TextMeshProUGUI>().text = "LIKE US";
				break;
			case 4:
				text.GetComponent<TextMeshProUGUI>().text = "RATE US";
				break;
			case 5:
				text.GetComponent<TextMeshProUGUI>().text = "DOWNLOAD OUR APPS";
				break;
			case 6:
				text.GetComponent<TextMeshProUGUI>().text = "TAKE AN OFFER";
				break;
			case 7:
				// Trial banners use banner1 whatever the slot.
				gameObject.GetComponent<Image>().color = ColorScript.instance.palettes[ColorScript.instance.index].banner1;

				// Choose the trial skins
				List<sbyte> lockedBirds = new List<sbyte>();

				// Collects the ids of birds that are not in unlockedBirds and not free (price 0).
				for (int i = 0; i < DataScript.instance.birds.Length; i++) {
					if (!DataScript.unlockedBirds.Contains(DataScript.instance.birds[i].id) &&
						DataScript.instance.birds [i].price != 0) {
						lockedBirds.Add(DataScript.instance.birds[i].id);
					}
				}

				// At least three are needed; each BirdTrial child draws a different bird, since
				// every pick is removed from the list. With fewer, no bird is set and no event is
				// sent.
				if (lockedBirds.Count >= 3) {
					Component[] birdTrialScripts = GetComponentsInChildren<BirdTrial>();
					foreach (BirdTrial birdTrialScript in birdTrialScripts) {

						int targetIndex = Random.Range(0, lockedBirds.Count);
						sbyte targetID = lockedBirds[targetIndex];
						lockedBirds.RemoveAt(targetIndex);

						birdTrialScript.SetBird (targetID);
					}

					if (Analytics.gua != null) {
						Analytics.gua.sendEventHit ("Monetization Event", "Offered Ad With Tag","Trial",1);
					}
				}
				break;
			case 8:
				gameObject.GetComponent<Image>().color = ColorScript.instance.palettes[ColorScript.instance.index].banner1;

				// The first matching offer wins, in this order: a just-unlocked bird, an
				// affordable trial bird, a bird just out of reach, then an affordable bird to try.
				bool showTrialEndOffer = false;
				// justUnlocked is used as an index into birds; -1 means none.
				if (DataScript.justUnlocked > -1) {
					if (offerIcon.activeSelf) {
						offerIcon.SetActive(false);
					}

					DataScript.Bird unlockedBird = DataScript.instance.birds [DataScript.justUnlocked];
					// If the unlocked bird is already in use, only SELECTED is shown; otherwise
					// its name and SELECT are shown and it is set on every trial preview.
					if (DataScript.instance.currentBird.id == unlockedBird.id) {
						textPrice.GetComponent<TextMeshProUGUI>().text = "SELECTED";
					} else {
						text.GetComponent<TextMeshProUGUI>().text = unlockedBird.name;
						textPrice.GetComponent<TextMeshProUGUI>().text = "SELECT";

						Component[] birdTrialScripts = GetComponentsInChildren<BirdTrial>();
						foreach (BirdTrial birdTrialScript in birdTrialScripts) {
							birdTrialScript.SetBird (unlockedBird.id);
						}
					}
				} else {
					if (!offerIcon.activeSelf) {
						offerIcon.SetActive(true);
					}

					// Offer to unlock a trial bird
					foreach (DataScript.Bird bird in DataScript.instance.birds) {

						// A price of -1 passes the coins test whenever coins are 0 or more; such
						// birds show conditionStrings[0] with the lock icon.
						if (bird.onTrial > 0 && !bird.unlocked && bird.price <= DataScript.coins) {

							showTrialEndOffer = true;
							text.GetComponent<TextMeshProUGUI>().text = bird.name;
							textPrice.GetComponent<TextMeshProUGUI>().text = bird.price == -1 ? bird.conditionStrings[0] : bird.price.ToString();
							offerIcon.GetComponent<Image>().sprite = bird.price == -1 ? lockSprite : coinSprite;

							Component[] birdTrialScripts = GetComponentsInChildren<BirdTrial>();
							foreach (BirdTrial birdTrialScript in birdTrialScripts) {
								birdTrialScript.SetBird (bird.id);
							}

							break;
						}
					}
					// This break leaves the switch and skips the remaining offers.
					if (showTrialEndOffer) {
						break;
					}

					// Offer to unlock if just not enough coins

					bool showingUnlockOffer = false;
					// Price must lie strictly between coins and coins + 50: with 120 coins, prices
					// 121 to 169 qualify. offeredUnlock keeps a bird from being offered this way
					// twice, and only the first BirdTrial child is set.
					for (var i = 0; i < DataScript.instance.birds.Length; i++) {
						if (!DataScript.unlockedBirds.Contains(DataScript.instance.birds[i].id) &&
							DataScript.instance.birds [i].price > DataScript.coins &&
							DataScript.instance.birds[i].price < DataScript.coins + 50 &&
							!DataScript.instance.birds[i].offeredUnlock) {

							BirdTrial birdTrialScript = GetComponentInChildren<BirdTrial>();

							text.GetComponent<TextMeshProUGUI>().text = DataScript.instance.birds[i].name;
							textPrice.GetComponent<TextMeshProUGUI>().text = "UNLOCK";
							offerIcon.GetComponent<Image>().sprite = watchSprite;

							birdTrialScript.SetBird(DataScript.instance.birds[i].id);

							DataScript.instance.birds[i].offeredUnlock = true;
							showingUnlockOffer = true;

							if (Analytics.gua != null) {
								Analytics.gua.sendEventHit ("Monetization Event", "Offered Ad With Tag","Unlock",1);
							}

							break;
						}
					}
					if (showingUnlockOffer) {
						break;
					}

					// Offer to try a bird
					List<sbyte> affordableLockedBirds = new List<sbyte>();

					// Prices of -1 also count as affordable here.
					for (var i = 0; i < DataScript.instance.birds.Length; i++) {
						if (!DataScript.unlockedBirds.Contains(DataScript.instance.birds[i].id) &&
							DataScript.instance.birds [i].price <= DataScript.coins &&
							DataScript.instance.birds [i].price != 0) {
							affordableLockedBirds.Add(DataScript.instance.birds[i].id);
						}
					}

					// One bird is enough here. Each child draws a different bird, and the loop
					// overwrites the text and price each time, so they describe the bird drawn for
					// the last child.
					if (affordableLockedBirds.Count >= 1) {
						Component[] birdTrialScripts = GetComponentsInChildren<BirdTrial>();
						foreach (BirdTrial birdTrialScript in birdTrialScripts) {

							int targetIndex = Random.Range(0, affordableLockedBirds.Count);
							sbyte targetID = affordableLockedBirds[targetIndex];
							affordableLockedBirds.RemoveAt(targetIndex);

							for (var i = 0; i < DataScript.instance.birds.Length; i++) {
								if (DataScript.instance.birds[i].id == targetID) {
									text.GetComponent<TextMeshProUGUI>().text = DataScript.instance.birds [i].name;

									// Birds priced -1 show conditionStrings[1] here, where the
									// trial end offer uses [0].
									textPrice.GetComponent<TextMeshProUGUI>().text = DataScript.instance.birds [i].price == -1 ? DataScript.instance.birds [i].conditionStrings [1] : DataScript.instance.birds [i].price.ToString();
									offerIcon.GetComponent<Image>().sprite = DataScript.instance.birds [i].price == -1 ? lockSprite : coinSprite;
									break;
								}
							}

							birdTrialScript.SetBird (targetID);
						}
					}
				}
				break;
			case 9:
				// Once the current objective's prize is collected, the next objective (order + 1)
				// is requested before anything is shown.
				if (DataScript.instance.currentObjective.prizeCollected) {
					DataScript.instance.RequestObjective(DataScript.instance.currentObjective.order + 1);
				}
				// The button can be pressed only for a completed objective; SetState then mirrors
				// that interactable flag.
				if (!DataScript.instance.currentObjective.completed) {
					button1.GetComponent<Button>().interactable = false;
				}
				button1.GetComponent<ButtonBonus>().SetState(button1.GetComponent<Button>().interactable);
				// Progress is clamped, so an increment of 7 against a requirement of 5 shows
				// (5/5).
				text.GetComponent<TextMeshProUGUI>().text = DataScript.instance.currentObjective.description.ToUpper() + " (" + Mathf.Min(DataScript.instance.currentObjective.increment, DataScript.instance.currentObjective.incrementRequirement) + "/" + DataScript.instance.currentObjective.incrementRequirement + ")";
				offerIcon.GetComponent<Image>().sprite = DataScript.instance.offerIcons[type];
				break;
			default:
				break;
		}
		
		// Waits so the ContentSizeFitter and layout have applied their sizes before sizeDelta is
		// read.
		yield return new WaitForEndOfFrame();

		// Only banners with a single text and button pair (types 0 to 6 and 9) are laid out.
		if (type < 7 || type == 9) {
			// Total width is the scaled text width plus the scaled button width plus a 25 gap.
			float totalWidth = text.GetComponent<RectTransform>().sizeDelta.x * text.transform.localScale.x + button1.GetComponent<RectTransform>().sizeDelta.x * button1.transform.localScale.x + 25;
			if (offerIndex == 2) {
				// The text shrinks to 80% until the total fits 500, with the fitter off so it
				// doesn't regrow. At scale 1 with text 500 and button 100: 625, then 525, then
				// 445, leaving the text at 320.
				while (totalWidth > 500f) {
					text.GetComponent<ContentSizeFitter>().enabled = false;
					text.GetComponent<RectTransform>().sizeDelta = new Vector2(text.GetComponent<RectTransform>().sizeDelta.x * 0.8f, text.GetComponent<RectTransform>().sizeDelta.y);
					totalWidth = text.GetComponent<RectTransform>().sizeDelta.x * text.transform.localScale.x + button1.GetComponent<RectTransform>().sizeDelta.x * button1.transform.localScale.x + 25;
				}
			}
			// Centres the pair: the text moves left by half of (total − text width) and the button
			// right by half of (total − button width). With 445, 320 and 100, that gives −62.5 and
			// 172.5.
			text.GetComponent<RectTransform>().anchoredPosition = new Vector2(-0.5f* (totalWidth - text.GetComponent<RectTransform>().sizeDelta.x * text.transform.localScale.x), text.GetComponent<RectTransform>().anchoredPosition.y);
			button1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.5f * (totalWidth - button1.GetComponent<RectTransform>().sizeDelta.x * button1.transform.localScale.x), button1.GetComponent<RectTransform>().anchoredPosition.y);
		}


		// Resetting the position and cancelling the old tween lets a repeated SetBanner restart
		// the sweep from the left.
		glare.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50f, 0);
		LeanTween.cancel(glare);

		LeanTween.moveX(glare.GetComponent<RectTransform>(), 750f, 0.4f).setDelay(0.5f + 0.5f*offerIndex).setOnComplete(()=> {
			glare.GetComponent<Image>().enabled = false;
		});
	}
}
