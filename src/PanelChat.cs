/*
 * Pops a chat panel open for 5 seconds and shrinks it away when the timer runs out, deactivating
 * it once it is nearly flat. SetState and SwitchState set the timer, and both call
 * KillChatMessage, which ends a visible chat bubble whenever the panel opens. SendChatMessage
 * sends the choice over RTMPListener, closes the panel, broadcasts the message through DataScript
 * and clears chatOn on the avatar tagged MyAvatarMask.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelChat : MonoBehaviour {

	private Transform myTransform;
	private CanvasGroup myGroup;
	public float timer;
	public GameObject chatBubble;

	private void OnEnable() {
        myTransform = transform;
        myGroup = GetComponent<CanvasGroup>();
        // Vector3.forward is (0, 0, 1), so the panel starts with zero width and height.
        myTransform.localScale = Vector3.forward;
        KillChatMessage();
    }

    private void Update() {
        timer -= Time.deltaTime;
        if (timer > 0) {
            myGroup.alpha = Mathf.Lerp(myGroup.alpha, 1, Time.deltaTime * 10f);
            myTransform.localScale = Vector3.Lerp(myTransform.localScale, Vector3.one, Time.deltaTime * 10f);
        } else {
            myGroup.alpha = Mathf.Lerp(myGroup.alpha, 0, Time.deltaTime * 15f);
            myTransform.localScale = Vector3.Lerp(myTransform.localScale, Vector3.forward, Time.deltaTime * 15f);
            // OnEnable resets the scale after this deactivation.
            if (myTransform.localScale.x < 0.02) {
                gameObject.SetActive(false);
            }
        }
    }

    public void SetState(bool state) {
        if (state) {
            timer = 5f;
        } else {
            timer = 0f;
        }
        KillChatMessage();
    }

    public void SwitchState() {
        if (timer <= 0f) {
            timer = 5f;
        } else {
            timer = 0f;
        }
        KillChatMessage();
    }

    public void KillChatMessage() {
        // Acts only while the panel is open and the bubble is active; a timer of −1 makes the
        // bubble expire.
        if (timer > 0f && chatBubble.activeSelf) {
            chatBubble.GetComponent<ChatBubble>().timer = -1f;
        }
    }

    // Sends our message via RTMP and broadcasts to other clients
    public void SendChatMessage(int chatIndex) {
        Debug.Log("Sending chat message: " + chatIndex);
        // Only the first character of the index is sent: index 7 sends '7', and index 12 sends
        // '1'.
        RTMPListener.SendMessage(chatIndex.ToString()[0]);
        SetState(false);

        DataScript.instance.BroadcastMyMessage(chatIndex);

        // An object with this tag holding an Avatar must exist, or this line throws.
        GameObject.FindGameObjectWithTag("MyAvatarMask").GetComponent<Avatar>().chatOn = false;
    }
}
