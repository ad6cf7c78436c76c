/*
 * Shows and hides a gift panel by sliding its RectTransform and fading its CanvasGroup with
 * LeanTween. SetStatus drives both directions. Showing turns the canvas, raycaster and gift box on
 * at once, while hiding turns them off only when the fade-out completes. Each call records the
 * panel in DataScript.panelCurrent or panelLast.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelGift : MonoBehaviour {

    private CanvasGroup myGroup;
    private Canvas myCanvas;
    private RectTransform myRT;

    public GameObject giftBox;

    public bool UIStatus = false;

	// Use this for initialization
    void Awake()
    {
        myRT = GetComponent<RectTransform>();
        myGroup = GetComponent<CanvasGroup>();
        myCanvas = GetComponent<Canvas>();
    }
    public void MoveGuiElement(Vector2 position)
    {
        myRT.anchoredPosition = position;
    }
    /// <summary>
    /// Per-frame callback for the LeanTween.value fades in SetStatus. Those fades start from the
    /// current alpha, so a reversed fade continues from where the last one stopped.
    /// </summary>
    public void SetAlpha(float val)
    {
        myGroup.alpha = val;
    }
    public void OnAnimationFinish()
    {
        myCanvas.enabled = false;
        giftBox.SetActive(false);
        GetComponent<GraphicRaycaster>().enabled = false;
    }
    public void SetStatus(bool status)
    {
        UIStatus = status;

        // Cancelling first stops a pending fade-out from reaching OnAnimationFinish and hiding the
        // panel after it has just been shown again.
        LeanTween.cancel(gameObject);
        if (status)
        {
            giftBox.SetActive(true);
            ColorScript.instance.SetColors();
            Camera.main.GetComponent<MainCamera>().SetTargetY(0);
            // Starts 250 units below and fully transparent, then slides to the origin over 0.75 s
            // and fades to 1 over 0.5 s.
            myRT.anchoredPosition = Vector2.up * -250f;
            myGroup.alpha = 0f;
            myCanvas.enabled = true;
            GetComponent<GraphicRaycaster>().enabled = true;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1f, 0.5f).setEase(LeanTweenType.easeOutCubic);
            DataScript.panelCurrent = gameObject;
        }
        else
        {
            GetComponent<GraphicRaycaster>().enabled = false;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.down * 350f, 0.75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            DataScript.panelLast = gameObject;
        }

    }
}
