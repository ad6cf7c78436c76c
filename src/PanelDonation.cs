/*
 * Shows and hides the donation panel. On opening it slides and fades in, three birds land with
 * staggered animation offsets, two bird calls play from a coroutine, and a speech bubble pops up
 * with a third call. Closing reverses this: it slides out, shrinks the bubble and sends the birds
 * off. Repeated calls with the same status are ignored.
 */
using UnityEngine;
using System.Collections;

public class PanelDonation : MonoBehaviour
{
    CanvasGroup myGroup;
    Canvas myCanvas;
    RectTransform myRT;

    public GameObject donationBird;
    public GameObject donationBird2;
    public GameObject donationBird3;
    public GameObject donationBubble;
    public AudioClip soundFinch;
    public AudioClip soundMacaw;
    public AudioClip soundParakeet;
    public GameObject buttonShare;
    public bool UIStatus;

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

    public void SetAlpha(float val)
    {
        myGroup.alpha = val;
    }

    public void OnAnimationFinish()
    {
        myCanvas.enabled = false;
        GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
    }

    public void SetStatus(bool status)
    {
        // The guard prevents the landing sequence and sounds from restarting if the panel is
        // already open.
        if (status == UIStatus) return;
        UIStatus = status;
        LeanTween.cancel(gameObject);
        if (status)
        {
            ColorScript.instance.SetColors();
            Camera.main.GetComponent<MainCamera>().SetTargetY(0);
            myRT.anchoredPosition = -250 * Vector2.up;
            myGroup.alpha = 0;
            myCanvas.enabled = true;
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.zero, .75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 1, .5f).setEase(LeanTweenType.easeOutCubic);

            donationBird.GetComponent<MainMenuBird>().Activate();
            // Starting the same clip at normalized times 0.4, 0.2 and 0 puts each bird at a
            // different point of the landing.
            donationBird.GetComponent<Animator>().Play("LandOnTitle", 0, .4f);
            donationBird2.GetComponent<MainMenuBird>().Activate();
            donationBird2.GetComponent<Animator>().Play("LandOnTitle", 0, .2f);
            donationBird3.GetComponent<MainMenuBird>().Activate();
            donationBird3.GetComponent<Animator>().Play("LandOnTitle", 0, 0f);

            LeanTween.cancel(donationBubble);
            donationBubble.transform.localScale = Vector3.zero;
            StartCoroutine(PlaySounds());
            // The bubble pops to 2.45 scale after 2.85 seconds. The finch sound and call animation
            // run when that delay ends, following the macaw at 1.85 seconds and the parakeet at
            // 2.35 seconds.
            LeanTween.scale(donationBubble, Vector3.one * 2.45f, .5f).setEase(LeanTweenType.easeOutElastic).setDelay(2.85f).setOnStart(()=> {
                donationBird.GetComponent<AudioSource>().PlayOneShot(soundFinch);
                donationBird.GetComponent<Animator>().Play("CallTitle");
            });

            DataScript.panelCurrent = gameObject;
            Camera.main.GetComponent<MainCamera>().Blur(true);

            if (Analytics.gua != null)
            {
                Analytics.gua.sendEventHit("Donation Event", "View Donation Page", "View Donation Page", 1);
            }
        }
        else
        {
            Camera.main.GetComponent<MainCamera>().Blur(false);
            GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
            LeanTween.move(GetComponent<RectTransform>(), Vector3.down * 350, .75f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.value(gameObject, SetAlpha, myGroup.alpha, 0, .5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnAnimationFinish);
            // Cancelling here also drops a bubble pop still waiting on its delay, so its start
            // callback does not run after closing.
            LeanTween.cancel(donationBubble);
            LeanTween.scale(donationBubble, Vector3.zero, .35f).setEase(LeanTweenType.easeOutElastic);

            donationBird.GetComponent<Animator>().Play("FlyOffOnTitle");
            donationBird2.GetComponent<Animator>().Play("FlyOffOnTitle");
            donationBird3.GetComponent<Animator>().Play("FlyOffOnTitle");
            DataScript.panelLast = gameObject;
        }
    }

    IEnumerator PlaySounds()
    {
        // WaitForSeconds uses scaled time, so these calls follow the game's time scale.
        yield return new WaitForSeconds(1.85f);
        donationBird2.GetComponent<AudioSource>().PlayOneShot(soundMacaw);
        yield return new WaitForSeconds(0.5f);
        donationBird3.GetComponent<AudioSource>().PlayOneShot(soundParakeet);
    }
}
