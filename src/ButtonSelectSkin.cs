/*
 * Drives the shop button that selects or unlocks the bird skin currently centred in the skin
 * scroll panel, and animates that button. OnClick asks the panel for the centred index and its
 * unlock state, then either makes that bird the selected one (saving, logging an analytics event,
 * playing its sound and pulsing a glow) or asks the panel to unlock it. OnSelected and the two
 * pointer handlers share four tween ids, so each new scale or colour tween cancels the one it
 * replaces. The hover handlers do nothing while the centred skin matches the bird's current index.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonSelectSkin : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject buttonBackground;
    public GameObject buttonText;
    public GameObject buttonImage;
    public GameObject birdGlow;
    public float scaleFrom, scaleTo;

    /// <summary>
    /// Ids of the running tweens for each animated property; cancelling by id stops only that tween
    /// and leaves the object's other tweens alone.
    /// </summary>
    private int scaleTweenID;
    private int textColorTweenID;
    private int backgroundColorTweenID;
    private int coinColorTweenID;

    public GameObject skinScrollRect;
    public GameObject bird;

    /// <summary>
    /// Plays the highlighted look (grown scale, accent-coloured text, opaque background) or the
    /// resting look, over 0.1 s.
    /// </summary>
    public void OnSelected(bool selected = true)
    {
        if (selected)
        {
            // The background image is enabled before it fades in; the fade-out branch turns it off
            // only once its alpha reaches 0.
            buttonBackground.GetComponent<Image>().enabled = true;
            LeanTween.cancel(scaleTweenID);
            LeanTween.cancel(textColorTweenID);
            LeanTween.cancel(backgroundColorTweenID);
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleTo, 0.1f).id;
            textColorTweenID = LeanTween.value(buttonText, buttonText.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.1f).setOnUpdate(val =>
            {
                buttonText.GetComponent<TextMeshProUGUI>().color = val;
            }).id;
            // The coin tween is left untouched in this branch, so the coin keeps whatever colour
            // it already has.
            backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1, 0.1f).id;
        }
        else
        {
            LeanTween.cancel(scaleTweenID);
            LeanTween.cancel(textColorTweenID);
            LeanTween.cancel(coinColorTweenID);
            LeanTween.cancel(backgroundColorTweenID);
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleFrom, 0.1f).id;
            textColorTweenID = LeanTween.value(buttonText, buttonText.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.1f).setOnUpdate(val =>
            {
                buttonText.GetComponent<TextMeshProUGUI>().color = val;
            }).id;
            coinColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.yellow, 0.15f).id;
            // If a later tween cancels this fade before it ends, the completion callback never
            // runs, so a background that is fading back in is not switched off.
            backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0, 0.1f).setOnComplete(() =>
            {
                buttonBackground.GetComponent<Image>().enabled = false;
            }).id;
        }
    }

    /// <summary>
    /// Acts on the skin centred in the scroll panel at click time rather than on a fixed index
    /// stored on the button.
    /// </summary>
    public void OnClick()
    {
        SkinScrollPanel skinScrollPanel = skinScrollRect.GetComponent<SkinScrollPanel>();
        // The panel's index is rounded to the nearest whole slot, so a scroll resting at 2.6 acts
        // on bird 3.
        int birdIndex = Mathf.RoundToInt(skinScrollPanel.CurrentIndex());

        // Only states 0 and 2 are handled; any other value skips both branches and only clears the
        // first-meeting flag below.
        sbyte skinInfo = skinScrollPanel.CheckSkinInfo();
        // If already unlocked
        if (skinInfo == 0)
        {
            // The bird is updated first; the selection globals below still hold the previous
            // choice, which the analytics check compares against.
            bird.GetComponent<Leaf>().SetBird(birdIndex, false);
            // Logs an event only when the choice actually changes and the analytics object exists.
            if (DataScript.selectedBirdIndex != birdIndex && Analytics.gua != null)
            {
                // TotalTime seconds formatted as hh:mm:ss, e.g. 3725 becomes 01:02:05; whole days
                // are counted in the hours.
                TimeSpan totalTime = TimeSpan.FromSeconds(PlayerPrefs.GetInt("TotalTime"));
                string totalTimeString = string.Format("{0:D2}:{1:D2}:{2:D2}",
                    (int)totalTime.TotalHours,
                    totalTime.Minutes,
                    totalTime.Seconds);
                Analytics.gua.sendEventHit("Select Bird Ver: " + Analytics.gua.appVersion,
                   "Time: " + totalTimeString + " | Bird: " + DataScript.instance.birds[birdIndex].name + " | Rounds: " + DataScript.roundCount, null, 1);
            }
            // Index and id are both stored, and Save at the end of this branch persists them.
            DataScript.selectedBirdIndex = birdIndex;
            DataScript.selectedBirdID = DataScript.instance.birds[birdIndex].id;
            buttonText.GetComponent<TextMeshProUGUI>().text = "SELECTED";

            // Clears any earlier glow animation so rapid clicks restart the pulse cleanly: the
            // glow grows to 2.5 and settles to 2 while its alpha jumps to 0.5 and fades to 0.2.
            LeanTween.cancel(birdGlow);
            LeanTween.scale(birdGlow, Vector3.one * 2.5f, 0.1f).setOnComplete(() =>
            {
                LeanTween.scale(birdGlow, Vector3.one * 2f, 0.4f).setEase(LeanTweenType.easeOutCubic);
            });
            LeanTween.alpha(birdGlow.GetComponent<RectTransform>(), 0.5f, 0.1f).setOnComplete(() =>
            {
                LeanTween.alpha(birdGlow.GetComponent<RectTransform>(), 0.2f, 0.4f);
            });
            // Pitch is multiplied on each selection and not reset here, so three selections from
            // 1.0 give about 1.1, 1.21 and 1.33.
            skinScrollRect.GetComponent<AudioSource>().pitch = skinScrollRect.GetComponent<AudioSource>().pitch * 1.1f;
            skinScrollRect.GetComponent<AudioSource>().PlayOneShot(DataScript.instance.birds[birdIndex].sound);
            // Forces the highlighted look, since the pointer handlers stop animating once this
            // skin is the bird's current one.
            OnSelected(true);
            DataScript.instance.Save();
        }
        // If locked
        else if (skinInfo == 2)
        {
            skinScrollPanel.UnlockSkin(birdIndex, true, false);
        }
        // Cleared for every click, whatever the skin state.
        DataScript.meetingFirstTime = false;
    }

    /// <summary>
    /// Hover animation over 0.15 s that also tints the coin image with the current accent colour.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // No hover effect when the centred skin already matches the bird's current index, so the
        // highlighted look set by OnSelected stays in place.
        if (Mathf.RoundToInt(skinScrollRect.GetComponent<SkinScrollPanel>().CurrentIndex()) == bird.GetComponent<Leaf>().currentColorIndex)
        {
            return;
        }

        buttonBackground.GetComponent<Image>().enabled = true;
        LeanTween.cancel(scaleTweenID);
        LeanTween.cancel(textColorTweenID);
        LeanTween.cancel(coinColorTweenID);
        LeanTween.cancel(backgroundColorTweenID);
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleTo, 0.15f).id;
        textColorTweenID = LeanTween.value(buttonText, buttonText.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setOnUpdate(val =>
        {
            buttonText.GetComponent<TextMeshProUGUI>().color = val;
        }).id;
        coinColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).id;
        backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1, 0.15f).id;
    }

    /// <summary>
    /// Reverses the hover over 0.2 s: text back to the default colour, coin back to yellow and
    /// background faded out then disabled.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (Mathf.RoundToInt(skinScrollRect.GetComponent<SkinScrollPanel>().CurrentIndex()) == bird.GetComponent<Leaf>().currentColorIndex)
        {
            return;
        }

        LeanTween.cancel(scaleTweenID);
        LeanTween.cancel(textColorTweenID);
        LeanTween.cancel(coinColorTweenID);
        LeanTween.cancel(backgroundColorTweenID);
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleFrom, 0.2f).id;
        textColorTweenID = LeanTween.value(buttonText, buttonText.GetComponent<TextMeshProUGUI>().color, ColorScript.vanilla, 0.2f).setOnUpdate(val =>
        {
            buttonText.GetComponent<TextMeshProUGUI>().color = val;
        }).id;
        coinColorTweenID = LeanTween.color(buttonImage.GetComponent<RectTransform>(), ColorScript.yellow, 0.15f).id;
        backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0, 0.2f).setOnComplete(() =>
        {
            buttonBackground.GetComponent<Image>().enabled = false;
        }).id;
    }
}
