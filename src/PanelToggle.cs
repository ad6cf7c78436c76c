/*
 * Opens and closes a panel with LeanTween, scaling and fading its CanvasGroup while a separate
 * button grows or shrinks, rotates and fades. SetPanel runs SetPanelAsync as a coroutine, and
 * SwitchPanel flips panelOn. Closing turns input off at once, and the Canvas and raycaster turn
 * off only when the fade ends through OnAnimationFinish. Awake starts the panel at alpha 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelToggle : MonoBehaviour
{
    public bool panelOn;
    CanvasGroup myGroup;
    public GameObject myButton;

    public GameObject animatedImageObj;
    RectTransform myButtonRT;
    Image myButtonImage;
    Animator anim;

    void Awake()
    {
        if (animatedImageObj != null) anim = animatedImageObj.GetComponent<Animator>();
        myButtonRT = myButton.GetComponent<RectTransform>();
        myButtonImage = myButton.GetComponent<Image>();
        myGroup = GetComponent<CanvasGroup>();
        myGroup.alpha = 0;
    }

    public void SetAlpha(float val)
    {
        myGroup.alpha = val;
    }

    public void OnAnimationFinish()
    {
        GetComponent<Canvas>().enabled = false;
        GetComponent<GraphicRaycaster>().enabled = false;
    }

    public void ScaleUIElement(Vector2 size)
    {
        myButtonRT.sizeDelta = size;
    }

    public void TweenColor(Color clr)
    {
        myButtonImage.color = clr;
    }

    /// <summary>
    /// Does all its work before its only yield, so StartCoroutine finishes it at once.
    /// </summary>
    IEnumerator SetPanelAsync(bool status)
    {
        panelOn = status;

        // Cancels the tweens on both the panel and the button so a quick re-toggle leaves no
        // opposite tweens running.
        LeanTween.cancel(gameObject);

        LeanTween.cancel(myButton);
        if (panelOn)
        {
            if (anim != null) anim.Play("Panel On");
            // Sets the button angle first so the rotation tween always starts from a known angle:
            // 0 when opening, z = -180 when closing.
            myButtonRT.eulerAngles = Vector3.zero;
			ColorScript.instance.SetColors ();
            GetComponent<Canvas>().enabled = true;
            GetComponent<GraphicRaycaster>().enabled = true;
            LeanTween.scale(gameObject, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, new System.Action<float>(SetAlpha), myGroup.alpha, 1f, 0.4f).setEase(LeanTweenType.easeOutCubic);
            // The button eases to 80x80 when opening and 64x64 when closing; the Vector3 target
            // turns into a Vector2.
            LeanTween.value(myButton, new System.Action<Vector2>(ScaleUIElement), myButtonRT.sizeDelta, new Vector3(80, 80), 0.2f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.rotate(myButtonRT, -180, 0.4f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.alpha(myButtonRT, 0f, 0.2f).setEase(LeanTweenType.easeOutCubic);
        }
        else
        {
            if (anim != null) anim.Play("Panel Off");
            myButtonRT.eulerAngles = Vector3.back*180;
            GetComponent<GraphicRaycaster>().enabled = false;
            // Scaling to Vector3.forward, which is (0, 0, 1), collapses the panel's width and
            // height to zero.
            LeanTween.scale(gameObject, Vector3.forward, 0.4f).setEase(LeanTweenType.easeOutCubic);
            // The fade takes 0.2 s against 0.4 s for the scale, so the Canvas turns off before the
            // shrink ends.
            LeanTween.value(gameObject, new System.Action<float>(SetAlpha), myGroup.alpha, 0f, 0.2f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            LeanTween.value(myButton, new System.Action<Vector2>(ScaleUIElement), myButtonRT.sizeDelta, new Vector3(64, 64), 0.2f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.rotate(myButtonRT, 180, 0.4f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.alpha(myButtonRT, 1f, 0.2f).setEase(LeanTweenType.easeOutCubic);
        }
        yield break;
    }

    public void SetPanel(bool status)
    {
        StartCoroutine(SetPanelAsync(status));
    }

    public void SwitchPanel()
    {
        SetPanel(!panelOn);
    }
}
