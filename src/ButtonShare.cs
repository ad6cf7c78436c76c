/*
 * Handles sharing a score picture on Android. OnClick only requests a permission, and TakePicture
 * forwards to a ShareCamera object looked up by name. The Share coroutine marks the round as
 * shared, encodes the tagged polaroid image's texture to PNG, writes it under the external data
 * path and opens the Android share chooser through JNI with the image, a score message and a
 * subject. After one real-time second it stops any tweens on the polaroid.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class ButtonShare : MonoBehaviour
{

    private GameObject shareCamera;

    int coinTweenID,
        textTweenID,
        buttonTweenID;

    private bool isProcessingShare;
    private int instanceScaleID;

    public void OnClick()
    {
        // Only the permission request happens here; taking and sharing the picture run through the
        // other methods.
        NoodlePermissionGranter.GrantPermission();
    }

    public void TakePicture()
    {
        GameObject camObj = GameObject.Find("ShareCamera");
        // Does nothing when no object named "ShareCamera" exists in the scene.
        if (camObj)
        {
            camObj.GetComponent<ShareCamera>().TakePicture();
        }
    }

    public IEnumerator Share()
    {
        // The flag is set before the polaroid check, so it stays set even when sharing stops
        // early.
        DataScript.sharedThisRound = true;
        GameObject polaroid = GameObject.FindGameObjectWithTag("ShareImage");
        if (polaroid == null || polaroid.GetComponent<RawImage>() == null)
        {
            yield break;
        }

        // Take the polaroid image's texture so it can be encoded to a byte[] for saving
        Texture2D tempTex = (Texture2D)polaroid.GetComponent<RawImage>().texture;

        // Convert tempTex into a byte[] array for saving.
        byte[] dataToSave = tempTex.EncodeToPNG();

        // Declare the destination where we want to save the file. Using Path.Combine, Unity automatically determines which platform is running and thus which directory should be used
        string destination = Path.Combine(DataScript.instance.GetExternalPath(), System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");

        // Write the actual file
        File.WriteAllBytes(destination, dataToSave);

        // Builds an ACTION_SEND intent through JNI; the attachment is a file URI pointing at the
        // PNG just written.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        // The message text includes the current score read from the object tagged "Leaf" and the
        // stored high score.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "I just scored " + GameObject.FindGameObjectWithTag("Leaf").GetComponent<Leaf>().score + " in Paper Wings! My best is " + DataScript.highScore + ". Think you can beat my score? https://play.google.com/store/apps/details?id=com.example.soar");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Paper Wings");
        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // Wrapping the intent in a chooser shows the system share sheet with the given title.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your score!");
        currentActivity.Call("startActivity", jChooser);

        // Real seconds keep the wait running even if time scale is 0.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));

        if (polaroid != null)
        {
            LeanTween.cancel(polaroid);
        }
    }
}
