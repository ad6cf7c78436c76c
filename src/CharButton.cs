/*
 * Animates a text character on hover. Entering shrinks it, recolours it to the palette foreground,
 * and asks the parent's OpenUpScript to play a pitched pop and record a note. Leaving eases it
 * back to 0.77 scale, fades it to vanilla and starts an endless 0.77–0.83 ping-pong on one axis.
 * Each handler cancels the object's running tweens first, so the idle loop and half-finished
 * tweens never fight the new ones.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class CharButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public sbyte index;
	public sbyte popIndex;
	public float pitchIndex;
	/// <summary>
	/// Picks the axis of the idle ping-pong that starts once the exit tween finishes: X when true,
	/// Y otherwise.
	/// </summary>
	public bool xChar;

	public void OnPointerEnter(PointerEventData eventData) {
		LeanTween.cancel(gameObject);

		gameObject.GetComponent<TextMeshProUGUI>().color = ColorScript.instance.currentPalette().foreground;

		LeanTween.scaleY(gameObject, .9f, 0.1f).setEase(LeanTweenType.easeOutBack);
		LeanTween.scaleX(gameObject, .9f, 0.1f).setEase(LeanTweenType.easeOutBack);
		transform.parent.gameObject.GetComponent<OpenUpScript>().PlayPopWithPitch(popIndex, pitchIndex);
		transform.parent.gameObject.GetComponent<OpenUpScript>().AddNote(index);


		if (index == 10) {
			GameObject theMenu = GameObject.FindGameObjectWithTag("PanelMainMenu");
			theMenu.GetComponent<PanelMainMenu>().MainMenuBirdFlap();
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		LeanTween.cancel(gameObject);

		LeanTween.scaleY(gameObject, .77f, 0.4f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
			if (!xChar) {
				LeanTween.scaleY(gameObject, .83f, 0.75f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
			}
		});

		// The X tween starts 0.1 seconds after the Y tween, so the two axes settle out of step.
		LeanTween.scaleX(gameObject, .77f, 0.4f).setDelay(0.1f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
			if (xChar) {
				LeanTween.scaleX(gameObject, .83f, 0.75f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
			}
		});

		LeanTween.value(gameObject, gameObject.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.4f).setOnUpdate((Color val) => {
			gameObject.GetComponent<TextMeshProUGUI>().color = val;
		}).setEase(LeanTweenType.easeOutBack);
	}
}
