using UnityEngine;

/// <summary>
/// The opponent's bird in a match (DataScript.currentOpponent). Positions come as signed bytes:
/// x in steps of 0.0785 units, y in steps of 0.039, and the angle mapped from -127..129 to 0..360
/// degrees (RTMPListener.SendMessage('M')). Parts: body, head, wing, tail, upper beak, lower beak,
/// legs, eye. With smooth the bird eases to each new place. Once die is set it stays where it was.
/// </summary>
public class OpponentMovement : MonoBehaviour {

	public bool die;
	public SpriteRenderer[] parts;
	private Vector3 targetPos;

	void Awake () {
		targetPos = transform.position;
	}

	void Update () {
		transform.position = Vector3.Lerp (transform.position, targetPos, Time.deltaTime * 10f);
	}

	public void SetOpponentLeaf (int x, int y, int rot, bool smooth) {
		if (die)
			return;
		targetPos = new Vector3 (x * 0.0785f, y * 0.039f, transform.position.z);
		transform.eulerAngles = Vector3.forward * ((rot + 127) * 360f / 256f);
		if (!smooth)
			transform.position = targetPos;
	}

	public void SetBird (sbyte id) {
		Sprite[] sprites;
		Color[] colors;
		if (!BirdTrial.PartsOf (id, out sprites, out colors))
			return;
		for (int i = 0; i < parts.Length; i++) {
			parts[i].sprite = sprites[i];
			parts[i].color = colors[i];
		}
	}
}
