/*
 * Opens and closes the about panel. Opening recolours the UI, sets the camera's target y to 0,
 * enables the canvas and raycaster, slides the panel up from y −250 while fading it in, and blurs
 * the camera. Closing removes the blur, slides the panel down and fades it out, then disables the
 * canvas. Each call records the panel as DataScript.panelCurrent or panelLast.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelAbout : MonoBehaviour {

	private CanvasGroup myGroup;
	private Canvas myCanvas;
	public GameObject aboutText;
	private RectTransform myRT;

	public bool UIStatus;

	/// <summary>
	/// The components are cached here, so SetStatus must not run before Awake.
	/// </summary>
	private void Awake() {
		myRT = GetComponent<RectTransform>();
		myGroup = GetComponent<CanvasGroup>();
		myCanvas = GetComponent<Canvas>();
	}

	public void MoveGuiElement(Vector2 position) {
		myRT.anchoredPosition = position;
	}
	public void SetAlpha(float val) {
		myGroup.alpha = val;
	}
	/// <summary>
	/// Runs when the fade-out completes; only then does the canvas stop drawing.
	/// </summary>
	public void OnAnimationFinish() {
		myCanvas.enabled = false;
		GetComponent<GraphicRaycaster>().enabled = false;
	}

	public void SetStatus(bool status) {
		UIStatus = status;
		// Cancelling first stops a pending close from running OnAnimationFinish on a panel that is
		// being reopened.
		LeanTween.cancel (gameObject);

		if (status) {
			ColorScript.instance.SetColors ();

			Camera.main.GetComponent<MainCamera>().SetTargetY(0);
			myRT.anchoredPosition = new Vector2 (0, -250);
			myGroup.alpha = 0f;

			myCanvas.enabled = true;
			GetComponent<GraphicRaycaster>().enabled = true;
			LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, 0.5f).setEase(LeanTweenType.easeOutCubic);
			DataScript.panelCurrent = gameObject;

			Camera.main.GetComponent<MainCamera>().Blur(true);
		} else {
			Camera.main.GetComponent<MainCamera>().Blur(false);

			// Input is cut off at once, so the panel takes no clicks while it fades out.
			GetComponent<GraphicRaycaster>().enabled = false;
			LeanTween.move(GetComponent<RectTransform>(), Vector3.down*350, 0.75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
			DataScript.panelLast = gameObject;
		}
	}
}
