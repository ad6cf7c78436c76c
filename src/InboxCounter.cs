/*
 * Shows or hides a badge with a count. SetInvitationCount shows it with the number, a colour and a
 * pop sound for a nonzero count, or hides and clears it for zero. Showing and hiding are
 * 0.35-second scale and alpha tweens, and hiding disables the image and text only when its tween
 * completes. Awake remembers the authored scale and collapses the badge so it starts hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class InboxCounter : MonoBehaviour {

	public GameObject panelGPGS;
	public GameObject inboxCounterText;
	TextMeshProUGUI inboxCounterTextComponent;
	public bool counterOn;
	Image myImage;
	public bool GPGIcon;
	Transform myTransform;
	Vector3 orgSca;

	void Awake() {
		myTransform = transform;
		orgSca = myTransform.localScale;
		// Scale (0,0,1) hides the badge while keeping Z, until SwitchOn tweens it back to orgSca.
		myTransform.localScale = Vector3.forward;
		myImage = GetComponent<Image> ();
		inboxCounterTextComponent = inboxCounterText.GetComponent<TextMeshProUGUI>();


	}

	/// <summary>
	/// Hides only a badge flagged GPGIcon; KillIconRegardless hides any badge.
	/// </summary>
	public void KillIcon() {
		if (GPGIcon) SwitchOff();
	}

	public void KillIconRegardless() {
		SwitchOff();
	}

    public void SwitchOn() {
		// Cancelling first stops a pending SwitchOff from disabling the components after this call
		// has shown them.
		LeanTween.cancel(gameObject);

        counterOn = true;
        GetComponent<Image>().enabled = true;
        inboxCounterText.GetComponent<TextMeshProUGUI>().enabled = true;

        LeanTween.scale(gameObject, orgSca, 0.35f).setEase(LeanTweenType.easeOutCubic);
		LeanTween.alpha(GetComponent<RectTransform>(), 1, 0.35f).setEase (LeanTweenType.easeOutCubic);
	}

	public void SwitchOff() {
		LeanTween.cancel(gameObject);

		counterOn = false;

		LeanTween.scale(gameObject, Vector3.zero, 0.35f).setOnComplete (OnAnimationFinished).setEase (LeanTweenType.easeOutCubic);
		LeanTween.alpha(GetComponent<RectTransform>(), 0, 0.35f).setEase (LeanTweenType.easeOutCubic);
	}

	public void OnAnimationFinished() {
		GetComponent<Image>().enabled = false;
		inboxCounterText.GetComponent<TextMeshProUGUI>().enabled = false;
	}

	public void SetInvitationCount(int count) {


		// SetInvitationCount may run before Awake (on a counter not yet active), so the text
		// component is fetched on demand.
		if (inboxCounterTextComponent == null) {
			inboxCounterTextComponent = inboxCounterText.GetComponent<TextMeshProUGUI>();
		}

		if (count == 0) {
			SwitchOff();
			inboxCounterTextComponent.text = string.Empty;
		} else {
			SwitchOn();
			inboxCounterTextComponent.color = ColorScript.instance.GetCurrentColor();
			inboxCounterTextComponent.text = string.Empty + count;
			GameObject audioSource = GameObject.FindGameObjectWithTag("AudioSource");
			if (audioSource != null) {
				GameObject.FindGameObjectWithTag("AudioSource").GetComponent<Sound>().PlayPopSound(10);
			}
		}

		// While the GPGS panel is open, a GPGIcon badge is hidden again right after being shown,
		// so it stays out of sight.
		if (panelGPGS.GetComponent<PanelToggle>().panelOn && GPGIcon) {
			KillIcon();
		}



	}



}
