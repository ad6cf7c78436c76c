/*
 * Hover animation for a skip button, plus a helper that positions the button just past its
 * parent's scaled width. The hover handlers run only when tweenSprite is set and cancel every
 * tween on the text, background and button objects before fading the background and recolouring
 * the text. SetFittedSize defers positioning to the end of the frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonSkip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool tweenSprite;
    public int skipButtonIndex;
    public GameObject buttonBackground;
    public GameObject buttonText;
    public bool pauseSkipButton;
    public GameObject panelPauseObj;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!tweenSprite)
        {
            return;
        }
        buttonBackground.GetComponent<Image>().enabled = true;
        // Cancels by object rather than by stored id, so any other tween on these objects stops as
        // well.
        LeanTween.cancel(buttonText);
        LeanTween.cancel(buttonBackground);
        LeanTween.cancel(gameObject);
        LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1, 0.2f);
        LeanTween.value(buttonText, buttonText.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.2f).setOnUpdate(val =>
        {
            buttonText.GetComponent<TextMeshProUGUI>().color = val;
        });
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!tweenSprite)
        {
            return;
        }
        LeanTween.cancel(buttonText);
        LeanTween.cancel(buttonBackground);
        LeanTween.cancel(gameObject);
        // The background is disabled once the fade completes; a new hover cancels the tween before
        // that callback can run.
        LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0, 0.2f).setOnComplete(() =>
        {
            buttonBackground.GetComponent<Image>().enabled = false;
        });
        LeanTween.value(buttonText, buttonText.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.2f).setOnUpdate(val =>
        {
            buttonText.GetComponent<TextMeshProUGUI>().color = val;
        });
    }

    public void OnClick()
    {
    }

    public void SetFittedSize()
    {
        StartCoroutine(SetFittedSizeAsync());
    }

    /// <summary>
    /// Waiting for the end of the frame lets layout and sizes settle before they are read.
    /// </summary>
    private IEnumerator SetFittedSizeAsync()
    {
        yield return new WaitForEndOfFrame();
        RectTransform objTextRT = transform.parent.gameObject.GetComponent<RectTransform>();
        // x is the parent's width times its x scale plus this button's own scaled width; a parent
        // of 200 at scale 0.5 and a button of 40 at scale 1 give x = 140, with y unchanged.
        GetComponent<RectTransform>().anchoredPosition = new Vector2((objTextRT.sizeDelta.x * objTextRT.transform.localScale.x) + (GetComponent<RectTransform>().sizeDelta.x * transform.localScale.x), GetComponent<RectTransform>().anchoredPosition.y);
    }
}
