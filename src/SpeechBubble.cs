using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// The bird's speech bubble; Leaf keeps it above the head, with the arrow as child 1. Tweet shows
/// a line after a delay, then the second line if there is one, then hides the bubble.
/// </summary>
public class SpeechBubble : MonoBehaviour {

	public TMP_Text text;
	public float lineTime = 1.5f;
	private IEnumerator tweet;

	public void Tweet (float delay, string tweetString, string tweetString2 = "") {
		if (!gameObject.activeSelf)
			gameObject.SetActive (true);
		if (tweet != null)
			StopCoroutine (tweet);
		tweet = TweetRoutine (delay, tweetString, tweetString2);
		StartCoroutine (tweet);
	}

	IEnumerator TweetRoutine (float delay, string tweetString, string tweetString2) {
		LeanTween.cancel (gameObject);
		transform.localScale = Vector3.zero;
		yield return new WaitForSeconds (delay);
		text.text = tweetString;
		LeanTween.scale (gameObject, Vector3.one, 0.2f).setEase (LeanTweenType.easeOutBack);
		yield return new WaitForSeconds (lineTime);
		if (!string.IsNullOrEmpty (tweetString2)) {
			text.text = tweetString2;
			yield return new WaitForSeconds (lineTime);
		}
		LeanTween.scale (gameObject, Vector3.zero, 0.2f).setEase (LeanTweenType.easeInCubic);
		tweet = null;
	}
}
