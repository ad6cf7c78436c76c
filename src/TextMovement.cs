using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A floating text or power-up icon (tagged "PlusText" for texts). Type 0 is a plus text and 2 a
/// power-up icon, both rising; 1 a log line at the top left, one line lower for each newer log
/// (offset); 3 the stage banner. Each fades out and goes back to its pool in DataScript.
/// </summary>
public class TextMovement : MonoBehaviour {

	public int type;
	public float offset;
	public bool pooled;
	public Vector3 orgPos;

	float timer;
	Vector3 orgScale;
	TMPro.TextMeshPro myText;
	SpriteRenderer mySprite;

	void Awake () {
		orgScale = transform.localScale;
		myText = GetComponent<TMPro.TextMeshPro> ();
		mySprite = GetComponent<SpriteRenderer> ();
	}

	void Start () {
		orgPos = transform.position;
	}

	float LifeTime () {
		return type == 1 ? 4f : (type == 3 ? 2f : 1f);
	}

	void Update () {
		if (pooled)
			return;
		timer += Time.deltaTime;
		Vector3 target = (type == 1) ? orgPos + Vector3.down * offset * 0.6f : orgPos + Vector3.up * (offset * 0.5f + (type == 3 ? 0f : timer));
		transform.position = Vector3.Lerp (transform.position, target, Time.deltaTime * 10f);
		SetAlpha (Mathf.Clamp01 ((LifeTime () - timer) * 2f));
		if (timer >= LifeTime ())
			ReturnToPool ();
	}

	void SetAlpha (float alpha) {
		if (myText)
			myText.color = DataScript.SetAlpha (myText.color, alpha);
		else if (mySprite)
			mySprite.color = DataScript.SetAlpha (mySprite.color, alpha);
	}

	/// <summary>
	/// Hidden and parked out of view until it is taken again; it stays tagged and active.
	/// </summary>
	void ReturnToPool () {
		pooled = true;
		SetAlpha (0f);
		if (myText)
			myText.text = string.Empty;
		transform.position = Vector3.up * 100f;
		List<GameObject> pool = myText ? DataScript.instance.textPool : DataScript.instance.powerUpSpritePool;
		if (!pool.Contains (gameObject))
			pool.Add (gameObject);
	}

	public void StartFromPool (int type, Vector3 pos) {
		this.type = type;
		offset = 0f;
		timer = 0f;
		pooled = false;
		LeanTween.cancel (gameObject);
		transform.localScale = orgScale;
		transform.position = pos;
		orgPos = pos;
		SetAlpha (1f);
	}

	/// <summary>
	/// Shrinks and fades away at once, for an older stage banner when a new one comes.
	/// </summary>
	public void MinimizeFast () {
		timer = Mathf.Max (timer, LifeTime () - 0.2f);
		LeanTween.scale (gameObject, Vector3.zero, 0.2f);
	}

	void OnDestroy () {
		if (DataScript.instance) {
			DataScript.instance.textPool.Remove (gameObject);
			DataScript.instance.powerUpSpritePool.Remove (gameObject);
		}
	}
}
