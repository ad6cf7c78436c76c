/*
 * Handles the yes and no buttons on a toast for rematch offers (intent 3) and incoming invitations
 * (intent 4), plus their hover animation. A yes on either intent calls the matching shared-data
 * action and clears the parent toast; a no only clears the toast. Hover tweens scale, background
 * alpha and text colour when tweenSprite is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonToast : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool yes;
    public int intent; // 3 rematch
    public bool tweenSprite;

    public GameObject buttonBackground;
    public GameObject buttonImage;

    /// <summary>
    /// Intents other than 3 and 4 clear nothing on either button.
    /// </summary>
    public void OnClick()
    {
        // A yes button becomes non-interactable after one click whatever the intent, so the action
        // cannot be sent twice.
        if (yes)
        {
            // if rematch
            if (intent == 3)
            {
                DataScript.instance.Rematch();
                transform.parent.gameObject.GetComponent<Toast>().ClearToast();
            } // accepted invitation
            else if (intent == 4)
            {
                DataScript.instance.AcceptIncomingInvitation();
                transform.parent.gameObject.GetComponent<Toast>().ClearToast();
            }
            // Disable button after use
            GetComponent<Button>().interactable = false;
        }
        else
        {
            // Rematch toast
            if (intent == 3)
            {
                transform.parent.gameObject.GetComponent<Toast>().ClearToast();
            } // Invitation requested
            else if (intent == 4)
            {
                transform.parent.gameObject.GetComponent<Toast>().ClearToast();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!tweenSprite)
        {
            return;
        }
        buttonBackground.GetComponent<Image>().enabled = true;
        LeanTween.cancel(buttonImage);
        LeanTween.cancel(buttonBackground);
        LeanTween.cancel(gameObject);
        // Hover grows the button to 0.87 and exit returns it to 0.75, both fixed values.
        LeanTween.scale(gameObject, Vector3.one * 0.87f, 0.2f);
        LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1, 0.2f);
        LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.2f).setOnUpdate(val =>
        {
            buttonImage.GetComponent<TextMeshProUGUI>().color = val;
        });
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!tweenSprite)
        {
            return;
        }
        // Cancels every tween on the three objects so the exit tweens fully replace any hover
        // still in progress.
        LeanTween.cancel(buttonImage);
        LeanTween.cancel(buttonBackground);
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Vector3.one * 0.75f, 0.2f);
        // The background image is disabled only once its fade-out finishes.
        LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0, 0.2f).setOnComplete(() =>
        {
            buttonBackground.GetComponent<Image>().enabled = false;
        });
        LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.2f).setOnUpdate(val =>
        {
            buttonImage.GetComponent<TextMeshProUGUI>().color = val;
        });
    }
}
