/*
 * Shows a chat message as a bubble that grows in, stays for about four seconds of match time, then
 * shrinks away and deactivates itself. BroadcastChatMessage resets scale and colour so that
 * Update's per-frame lerps animate the bubble from nothing, and a coroutine widens the bubble to
 * fit the text after layout. Update only advances while a match is in progress, so the timer
 * pauses otherwise.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using UnityEngine.UI;

public class ChatBubble : MonoBehaviour {

	public GameObject chatMessage;
	public GameObject avatar;
	private Avatar avatarScript;

	private Image myImage;
	private Transform myTransform;

	public float timer;
	public bool mine;


	private void OnEnable() {
		myTransform = transform;
		myImage = GetComponent<Image>();
		avatarScript = avatar.GetComponent<Avatar>();
	}

	public void BroadcastChatMessage(string message) {
		myTransform.localScale = Vector3.zero;
		myImage.color = Color.clear;
		chatMessage.GetComponent<TextMeshProUGUI>().text = message;
		timer = 4;

		StartCoroutine(SetFittedSize());
	}


	private void Update () {
		if (!DataScript.matchInProgress) return;

		timer -= Time.deltaTime;

		if (timer > 0) {
			if (mine) {
				// Negative X mirrors the bubble for the player's own messages. With t =
				// deltaTime*10, each frame closes a fixed share of the gap, about a sixth at 60
				// fps.
				myTransform.localScale = Vector3.Lerp(myTransform.localScale, new Vector3(-0.5f, 0.5f, 1), Time.deltaTime * 10);
			} else {
				myTransform.localScale = Vector3.Lerp(myTransform.localScale, Vector3.one * 0.5f, Time.deltaTime * 10);
			}

			myImage.color = Color.Lerp(myImage.color, new Color(0, 0, 0, 0.2f), Time.deltaTime * 5);
		} else {
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, Vector3.forward, Time.deltaTime * 15);
			// Target alpha is -0.1, so the fade passes zero instead of only nearing it.
			myImage.color = Color.Lerp(myImage.color, -0.1f * Color.black, Time.deltaTime * 5);

			if (myTransform.localScale.y < 0.02f) gameObject.SetActive(false);
		}
	}

	private IEnumerator SetFittedSize() {
		// Waits until the end of the frame so the text has been laid out and its rect width is
		// current. 115 is the padding added around the text.
		yield return new WaitForEndOfFrame();
		GetComponent<RectTransform>().sizeDelta = new Vector2(chatMessage.GetComponent<RectTransform>().rect.width + 115, GetComponent<RectTransform>().sizeDelta.y);
	}
}
