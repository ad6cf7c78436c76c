/*
 * Shows a tutorial overlay with a phone animation, but only during an unpaused game that is not
 * over, then fades it out. Show tints myScreen from the current palette and pops the panel with an
 * elastic scale. It starts the animator and fade only if the PanelPauseGame-tagged object exists
 * and PanelInGame reports UI on, no game over and no pause. Completion chains Show to Dismiss to
 * Sleep, which turns everything off and clears showing. tweenID tracks the fade so each new fade
 * cancels the last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class PanelTutorial : MonoBehaviour {

    CanvasGroup myGroup;

    public bool showing;

    int tweenID;

    public GameObject myScreen;
    
	void Start ()
    {
        // myGroup is set here, so Show and Dismiss must run after Start.
        myGroup = GetComponent<CanvasGroup>();
	}

    public void Show(int secs)
    {
        // The tint is 25% of the way from the palette's background to its foreground, and it is
        // applied even when already showing.
        if (ColorScript.instance!=null) myScreen.GetComponent<Image>().color = Color.Lerp(ColorScript.instance.palettes[ColorScript.instance.index].background, ColorScript.instance.palettes[ColorScript.instance.index].foreground, 0.25f);

        if (showing) return;
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
        GameObject panelObj =  GameObject.FindGameObjectWithTag("PanelPauseGame");
        if (panelObj && PanelInGame.instance.UIStatus && PanelInGame.gameOver == false && panelObj.GetComponent<PanelPauseGame>().paused == false)
        {
            GetComponent<Canvas>().enabled = true;
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().speed = 1;
            // Ten seconds or less makes the leaf speak and starts the animation at 15% of its
            // length.
            if (secs <= 10)
            {
                GameObject leaf = GameObject.FindGameObjectWithTag("Leaf");
                if (leaf) leaf.GetComponent<Leaf>().TweetFromMouth(0, "Buddy!\n<b>Touch the sides!</b>");
                GetComponent<Animator>().Play("PhoneAnimation",-1,0.15f);
            }else
            {
                GetComponent<Animator>().Play("PhoneAnimation");
            }
            showing = true;
            LeanTween.cancel(tweenID);
            // The tween runs for secs / 2 seconds before Dismiss fires; secs = 10 keeps the
            // overlay up about 5 s.
            tweenID = LeanTween.value(gameObject, myGroup.alpha, secs, secs / 2f).setOnUpdate((float val) =>
            {
                myGroup.alpha = val;
            }).setOnComplete(Dismiss).id;
        }
        
    }
    /// <summary>
    /// Fades out from the current alpha over 0.5 s and then calls Sleep; it also works when called
    /// directly.
    /// </summary>
    public void Dismiss()
    {
        LeanTween.cancel(tweenID);
        tweenID = LeanTween.value(gameObject, myGroup.alpha, 0f, 0.5f).setOnUpdate((float val) =>
        {
            myGroup.alpha = val;
        }).setOnComplete(Sleep).id;
    }

    void Sleep()
    {
        GetComponent<Canvas>().enabled = false;
        GetComponent<Animator>().enabled = false;
        showing = false;
        myGroup.alpha = 0;
    }
}
