/*
 * Toggles global audio between muted and the player's saved volume, records the choice in the
 * shared data and changes the speaker icon's on indicator, size and position to match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour
{
    public GameObject sound;
    public GameObject soundOn;

    public void ToggleAudio()
    {
        // Any volume above 0 counts as on, so muting always sets 0 and unmuting restores the
        // player's volume setting.
        if (AudioListener.volume > 0)
        {
            AudioListener.volume = 0;
            DataScript.soundOn = false;
            soundOn.GetComponent<Image>().enabled = false;
            // The speaker graphic is enlarged and shifted right when muted, and shrunk and moved
            // left when sound is on.
            sound.GetComponent<RectTransform>().sizeDelta = new Vector2(35, 35);
            sound.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1, -0.7f);
        }
        else
        {
            // Saved volume is scaled by 0.2, so a setting of 5 gives a listener volume of 1.0.
            AudioListener.volume = DataScript.volume * 0.2f;
            DataScript.soundOn = true;
            soundOn.GetComponent<Image>().enabled = true;
            sound.GetComponent<RectTransform>().sizeDelta = new Vector2(30, 30);
            sound.GetComponent<RectTransform>().anchoredPosition = new Vector2(-7.7f, -0.7f);
        }
    }
}
