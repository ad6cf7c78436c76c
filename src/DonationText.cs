/*
 * Handles taps and buttons on a donation panel. A click on a TextMeshPro link opens a website
 * chosen by the link's character count. Donate logs an analytics event when the analytics object
 * exists and then opens the donation page. Share builds an Android send intent with a prepared
 * message and shows the system chooser.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class DonationText : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        // Uses the current mouse position rather than the event's position, and a null camera,
        // which suits a screen-space overlay canvas. A result of -1 means no link was hit.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(GetComponent<TextMeshProUGUI>(), Input.mousePosition, null);
        if (linkIndex == -1) return;
        TMP_LinkInfo linkInfo = GetComponent<TextMeshProUGUI>().textInfo.linkInfo[linkIndex];
        int linkLength = linkInfo.characterCount;
        // Links are told apart only by their visible character count; any length other than 25
        // does nothing.
        switch (linkLength)
        {
            case 25:
                GoToABCWebsite();
                break;
        }
    }

    public void GoToABCWebsite() {
        Application.OpenURL("https://abcbirds.org/");
    }

    public void GoToCharityNavigator() {
        Application.OpenURL("https://www.charitynavigator.org/index.cfm?bay=search.irs&ein=521501259");
    }

    public void Donate() {
		if (Analytics.gua != null)	// this will be null if we're on the panel test scene
			Analytics.gua.sendEventHit ("Donation Event", "Hit Donate Button", "Hit Donate Button", 1);

        Application.OpenURL("https://secure2.convio.net/abcb/site/Donation2?df_id=1744&1744.donation=form1");
    }

    public void Share()
    {
        // Goes through Unity's Android Java bridge, so this works only in an Android player.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Help the birds! American Bird Conservancy specializes in achieving conservation results for native birds and their habitats across the Americas. Your donation today will help them accomplish even more. https://secure2.convio.net/abcb/site/Donation2?df_id=1744&1744.donation=form1");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Help the Conservation of Native Birds and Their Habitats");
        intentObject.Call<AndroidJavaObject>("setType", "text/html");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The chooser lets the user pick the sharing app. It is launched from Unity's current
        // activity, fetched through the UnityPlayer class.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Call Your Friends to Action!");
        currentActivity.Call("startActivity", chooser);
    }
}
