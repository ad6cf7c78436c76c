/*
 * Slides and fades an announcement panel in and out. SetStatus drives both directions with
 * LeanTween, using SetAlpha as the fade callback and OnAnimationFinish to turn the canvas off
 * after a hide. Showing also records the panel in DataScript and blurs the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAnnouncement : MonoBehaviour {
	private CanvasGroup myGroup;
	private Canvas myCanvas;
	private RectTransform myRT;
	public bool UIStatus;
	
	void Awake () {
		this.myRT = this.GetComponent<RectTransform>();
		this.myGroup = this.GetComponent<CanvasGroup>();
		this.myCanvas = this.GetComponent<Canvas>();
	}
	public void MoveGuiElement(Vector2 position) {
		this.myRT.anchoredPosition = position;
	}
	public void SetAlpha(float val) {
		this.myGroup.alpha = val;
	}

	public void OnAnimationFinish() {
		this.myCanvas.enabled = false;
		this.GetComponent<GraphicRaycaster> ().enabled = false;
	}

	public void SetStatus(bool status) {
		// Calling again with the current status does nothing, so a running tween is not restarted.
		if (status == this.UIStatus) {
			return;
		}
		UIStatus = status;
		// Stops any show or hide tween still running, so the two don't fight over position and
		// alpha.
		LeanTween.cancel(this.gameObject);
		if(status) {
			ColorScript.instance.SetColors ();
			Camera.main.GetComponent<MainCamera>().SetTargetY(0);
			// The panel starts 250 units below and fully transparent, so the slide-up and fade-in
			// begin from there.
			this.myRT.anchoredPosition = -250 * Vector2.up;
			this.myGroup.alpha = 0f;
			this.myCanvas.enabled = true;
			this.GetComponent<GraphicRaycaster> ().enabled = true;
			LeanTween.move(this.GetComponent<RectTransform>(), Vector3.zero, .75f).setEase(LeanTweenType.easeOutCubic);
		    LeanTween.value(this.gameObject, new System.Action<float>(SetAlpha), this.myGroup.alpha, 1f, .5f).setEase(LeanTweenType.easeOutCubic);
			DataScript.panelCurrent = this.gameObject;
			Camera.main.GetComponent<MainCamera>().Blur(true);
		} else {
			Camera.main.GetComponent<MainCamera>().Blur(false);
			// Clicks are blocked at once, while the canvas stays visible until the fade completes
			// and OnAnimationFinish disables it.
			GetComponent<GraphicRaycaster>().enabled = false;
			LeanTween.move(this.GetComponent<RectTransform>(), Vector3.down * 350, .75f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.value(this.gameObject, new System.Action<float>(SetAlpha), this.myGroup.alpha, 0f, .5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
			DataScript.panelLast = this.gameObject;
		}
	}
}
