using UnityEngine;

/// <summary>
/// A player's avatar in a match (tagged "MyAvatarMask" or "OpponentAvatarMask"), with the tags
/// shown on it when that player disconnects or asks for a rematch.
/// </summary>
public class Avatar : MonoBehaviour {

	public GameObject disconnectedTag;
	public GameObject rematchTag;
	public bool chatOn;
}
