/*
 * Starts a single-player game and animates the mode buttons that launch it. OnClick maps a button
 * index to a game mode, sets the status to playing, activates the leaf object and snaps the main
 * camera size. The pointer handlers tween scale, text colour, background alpha and an extra
 * image's colour, cancelling all four stored tweens first. On exit the button returns to its rest
 * scale and then pulses endlessly until the next hover cancels that loop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonSinglePlayer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject leaf;
    public GameObject buttonBackground;
    public GameObject buttonImage;
    public GameObject buttonExtraImage;
    public float scaleFrom, scaleTo;

    /// <summary>
    /// Holds the id of the exit pulse loop as well, so cancelling it in OnPointerEnter stops the
    /// idle pulse.
    /// </summary>
    public int scaleTweenID;
    private int imageColorTweenID;
    private int backgroundColorTweenID;
    private int extraImageColorTweenID;

    /// <summary>
    /// Indices 0 to 3 pick Classic, Timer, Hazard and Free; any other index leaves the previous
    /// mode in place but still starts the game.
    /// </summary>
    public void OnClick(int index = 0)
    {
        switch (index)
        {
            case 0:
                DataScript.gameMode = DataScript.GameMode.Classic;
                break;
            case 1:
                DataScript.gameMode = DataScript.GameMode.Timer;
                break;
            case 2:
                DataScript.gameMode = DataScript.GameMode.Hazard;
                break;
            case 3:
                DataScript.gameMode = DataScript.GameMode.Free;
                break;
        }

        DataScript.gameStatus = DataScript.GameStatus.PlayingSinglePlayerGame;
        leaf.SetActive(true);
        // Sets camera size 5 at once rather than animating to it.
        Camera.main.GetComponent<MainCamera>().SetSizeImmediate(5);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        LeanTween.cancel(scaleTweenID);
        LeanTween.cancel(imageColorTweenID);
        LeanTween.cancel(backgroundColorTweenID);
        LeanTween.cancel(extraImageColorTweenID);
        buttonBackground.GetComponent<Image>().enabled = true;
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleTo, 0.15f).setIgnoreTimeScale(true).id;
        imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).setOnUpdate(val =>
        {
            buttonImage.GetComponent<TextMeshProUGUI>().color = val;
        }).id;
        backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 1, 0.15f).setIgnoreTimeScale(true).id;
        extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), ColorScript.instance.GetCurrentColor(), 0.15f).setIgnoreTimeScale(true).id;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        LeanTween.cancel(scaleTweenID);
        LeanTween.cancel(imageColorTweenID);
        LeanTween.cancel(backgroundColorTweenID);
        LeanTween.cancel(extraImageColorTweenID);
        // After shrinking to scaleFrom, a loop ping-pongs between scaleFrom and 0.69 every 1.5 s
        // with no end; that loop uses scaled time, unlike the other tweens here.
        scaleTweenID = LeanTween.scale(gameObject, Vector3.one * scaleFrom, 0.2f).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            scaleTweenID = LeanTween.scale(gameObject, Vector3.one * 0.69f, 1.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1).id;
        }).id;
        // Exit returns the text and extra image to the fixed colour (255, 244, 152) instead of the
        // shared default colour.
        imageColorTweenID = LeanTween.value(buttonImage, buttonImage.GetComponent<TextMeshProUGUI>().color, new Color32(255, 244, 152, 255), 0.15f).setIgnoreTimeScale(true).setOnUpdate(val =>
        {
            buttonImage.GetComponent<TextMeshProUGUI>().color = val;
        }).id;
        backgroundColorTweenID = LeanTween.alpha(buttonBackground.GetComponent<RectTransform>(), 0, 0.2f).setOnComplete(() =>
        {
            buttonBackground.GetComponent<Image>().enabled = false;
        }).setIgnoreTimeScale(true).id;
        extraImageColorTweenID = LeanTween.color(buttonExtraImage.GetComponent<RectTransform>(), new Color32(255, 244, 152, 255), 0.15f).setIgnoreTimeScale(true).id;
    }
}
