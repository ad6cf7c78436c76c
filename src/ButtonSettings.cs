/*
 * Hover and click behaviour for a pause-menu button that toggles between the pause dialog and the
 * settings view and swaps its icon between a gear and a back arrow. The hover handlers tween
 * scale, image or text colour and background alpha, each switchable by a flag, and each keeps its
 * tween id so the next tween can cancel it. Every tween ignores time scale so it still runs while
 * the game is paused. SetIcon shrinks the button and pops it back elastically, and the
 * changingIcon flag holds off hover scaling until that pop ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonSettings : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject icon;
    public Sprite gear;
    public Sprite backArrow;
    /// <summary>
    /// True from the start of SetIcon's shrink until its elastic regrowth completes; hover scaling
    /// is skipped in that window.
    /// </summary>
    public bool changingIcon;

    public bool tweenScale = true;
    public bool tweenBackgroundColor = true;
    public bool tweenImageColor = true;
    
    public GameObject buttonBackground;
    public GameObject buttonImage;
    public float scaleFrom, scaleTo;

    /// <summary>
    /// Selects how the image is coloured: as TextMeshPro text through a value tween, or through the
    /// RectTransform colour tween.
    /// </summary>
    public bool textButton;

    /// <summary>
    /// When set, the previous scale and colour tweens are not cancelled before new ones start.
    /// </summary>
    public bool animatedButton;

    private int scaleTweenID;
    private int imageColorTweenID;
    private int backgroundColorTweenID;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (tweenScale && !changingIcon)
        {
            if (!animatedButton)
            {
                LeanTween.cancel(scaleTweenID);
            }
            // Unscaled time lets the hover respond while the pause menu has Time.timeScale at 0.
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleTo, 0.15f).setIgnoreTimeScale(true).id;
        }
        if (tweenImageColor)
        {
            if (!animatedButton)
            {
                LeanTween.cancel(imageColorTweenID);
            }
            if (textButton)
            {
                imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).setOnUpdate(val =>
                {
                    buttonImage.GetComponent<TextMeshProUGUI>().color = val;
                }).id;
            }
            else
            {
                imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).id;
            }
        }
        if (tweenBackgroundColor)
        {
            buttonBackground.GetComponent<Image>().enabled = true;
            // The background tween is cancelled even for animated buttons, so a fade-out can never
            // disable the image during a fade-in.
            LeanTween.cancel(backgroundColorTweenID);
            backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1, 0.15f).setIgnoreTimeScale(true).id;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (tweenScale && !changingIcon)
        {
            if (!animatedButton)
            {
                LeanTween.cancel(scaleTweenID);
            }
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleFrom, 0.2f).setIgnoreTimeScale(true).id;
        }
        if (tweenImageColor)
        {
            if (!animatedButton)
            {
                LeanTween.cancel(imageColorTweenID);
            }
            if (textButton)
            {
                imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.2f).setIgnoreTimeScale(true).setOnUpdate(val =>
                {
                    buttonImage.GetComponent<TextMeshProUGUI>().color = val;
                }).id;
            }
            else
            {
                imageColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.vanilla, 0.2f).setIgnoreTimeScale(true).id;
            }
        }
        if (tweenBackgroundColor)
        {
            LeanTween.cancel(backgroundColorTweenID);
            // The background image is disabled only after it has fully faded, unless a new hover
            // cancels this tween first.
            backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0, 0.2f).setOnComplete(() =>
            {
                buttonBackground.GetComponent<Image>().enabled = false;
            }).setIgnoreTimeScale(true).id;
        }
    }

    /// <summary>
    /// Switches to whichever view is not showing, then updates the icon so it reflects the state
    /// the switch leaves in settingsOn.
    /// </summary>
    public void TogglePanel()
    {
        if (transform.parent.GetComponent<PanelPauseGame>().settingsOn)
        {
            transform.parent.GetComponent<PanelPauseGame>().ShowDialog();
        }
        else
        {
            transform.parent.GetComponent<PanelPauseGame>().ShowSettings();
        }
        SetIcon();
    }

    public void PressButton()
    {
        Sound.instance.PlayPopSound();
    }

    /// <summary>
    /// Collapses the button to 0.01 scale over 0.05 s, then regrows it to 0.8 over 0.95 s with an
    /// elastic ease; the sprite is swapped at once, while the button is still small.
    /// </summary>
    public void SetIcon()
    {
        LeanTween.cancel(scaleTweenID);
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.01f, 0.05f).setIgnoreTimeScale(true).setOnStart(() => changingIcon = true).setOnComplete(() =>
        {
            // Regrows to a fixed 0.8 rather than scaleFrom, and the new id replaces the shrink
            // tween's id so a later cancel stops the regrowth.
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.8f, 0.95f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => changingIcon = false).id;
        }).id;
        if (transform.parent.GetComponent<PanelPauseGame>().settingsOn)
        {
            icon.GetComponent<Image>().sprite = backArrow;
            // The back arrow is nudged 2 units left; the gear sits at the origin.
            icon.GetComponent<RectTransform>().anchoredPosition = Vector3.right * -2;
        }
        else
        {
            icon.GetComponent<Image>().sprite = gear;
            icon.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }
    }
}
