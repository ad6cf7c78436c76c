/*
 * Animates a hover-only button made of a background, two images and four text labels. Hover grows
 * the background and tints every part with ColorScript's current color. Exit restores the resting
 * look and then asks the grandparent SkinScrollPanel to run CheckSkinInfo. Every tween ignores
 * time scale, so the effect still plays while Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonInfo : MonoBehaviour,
IPointerEnterHandler,
IPointerExitHandler {

	public GameObject buttonBackground;
	public GameObject buttonImage;
	public GameObject buttonImage2;
	public GameObject buttonText1;
	public GameObject buttonText2;
	public GameObject buttonText3;
	public GameObject buttonText4;

	public float scaleFrom;
	public float scaleTo;

	public void OnPointerEnter(PointerEventData eventData) {
		// Cancelling by object stops any enter or exit tween still running on that element before
		// the new one starts.
		LeanTween.cancel(buttonBackground);
		LeanTween.scale(buttonBackground.GetComponent<RectTransform>(), 0.55f * Vector3.one, 0.15f).setIgnoreTimeScale(true);
		// The background rests at scale 0.5 with a black tint of alpha 30/255; hover raises it to
		// 0.55 and vanilla.
		LeanTween.color(buttonBackground.GetComponent<RectTransform>(), ColorScript.vanilla, 0.15f).setIgnoreTimeScale(true);


		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonImage2);
		// Both images take the current color on hover; on exit the first returns to vanilla and
		// the second to yellow.
		LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true);
		LeanTween.color(buttonImage2.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true);

		LeanTween.cancel(buttonText1);
		LeanTween.cancel(buttonText2);
		LeanTween.cancel(buttonText3);
		LeanTween.cancel(buttonText4);
		// Each label is tweened through a value tween that writes its TextMeshPro color every
		// update, starting from whatever color it has now.
		LeanTween.value(buttonText1, buttonText1.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).setOnUpdate((Color val) => {
			buttonText1.GetComponent<TextMeshProUGUI>().color = val;
		});
		LeanTween.value(buttonText2, buttonText2.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).setOnUpdate((Color val) => {
			buttonText2.GetComponent<TextMeshProUGUI>().color = val;
		});
		LeanTween.value(buttonText3, buttonText3.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).setOnUpdate((Color val) => {
			buttonText3.GetComponent<TextMeshProUGUI>().color = val;
		});
		LeanTween.value(buttonText4, buttonText4.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).setOnUpdate((Color val) => {
			buttonText4.GetComponent<TextMeshProUGUI>().color = val;
		});
	}

	public void OnPointerExit(PointerEventData eventData) {
		LeanTween.cancel(buttonBackground);
		// Exit tweens take 0.2 s for the background and images and 0.15 s for the labels.
		LeanTween.scale(buttonBackground.GetComponent<RectTransform>(), 0.5f * Vector3.one, 0.2f).setIgnoreTimeScale(true);
		LeanTween.color(buttonBackground.GetComponent<RectTransform>(), new Color32(0,0,0,30), 0.2f).setIgnoreTimeScale(true);


		LeanTween.cancel(buttonImage);
		LeanTween.cancel(buttonImage2);
		LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f).setIgnoreTimeScale(true);
		LeanTween.color(buttonImage2.GetComponent<RectTransform>(), ColorScript.yellow, 0.2f).setIgnoreTimeScale(true);

		LeanTween.cancel(buttonText1);
		LeanTween.cancel(buttonText2);
		LeanTween.cancel(buttonText3);
		LeanTween.cancel(buttonText4);
		LeanTween.value(buttonText1, buttonText1.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f).setIgnoreTimeScale(true).setOnUpdate((Color val) => {
			buttonText1.GetComponent<TextMeshProUGUI>().color = val;
		});
		LeanTween.value(buttonText3, buttonText3.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f).setIgnoreTimeScale(true).setOnUpdate((Color val) => {
			buttonText3.GetComponent<TextMeshProUGUI>().color = val;
		});
		LeanTween.value(buttonText4, buttonText4.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.15f).setIgnoreTimeScale(true).setOnUpdate((Color val) => {
			buttonText4.GetComponent<TextMeshProUGUI>().color = val;
		});

		// This object's grandparent must carry a SkinScrollPanel, because CheckSkinInfo is called
		// on it after every exit.
		transform.parent.parent.gameObject.GetComponent<SkinScrollPanel>().CheckSkinInfo();
	}
}
