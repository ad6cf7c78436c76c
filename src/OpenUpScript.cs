using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Title letters (its children, e.g. CharButtons): OpenUp pops them in one after another. Touched
/// letters play their pop at their pitch and are noted in order.
/// </summary>
public class OpenUpScript : MonoBehaviour {

	public AudioClip[] pops;
	public float letterDelay = 0.07f;
	private Vector3[] orgScales;
	private List<sbyte> notes = new List<sbyte> ();

	void Awake () {
		orgScales = new Vector3[transform.childCount];
		for (int i = 0; i < orgScales.Length; i++)
			orgScales[i] = transform.GetChild (i).localScale;
	}

	public void OpenUp () {
		CancelAllTweens ();
		for (int i = 0; i < orgScales.Length; i++) {
			GameObject letter = transform.GetChild (i).gameObject;
			letter.transform.localScale = Vector3.zero;
			LeanTween.scale (letter, orgScales[i], 0.4f).setDelay (i * letterDelay).setEase (LeanTweenType.easeOutBack);
		}
	}

	public void CancelAllTweens () {
		foreach (Transform letter in transform)
			LeanTween.cancel (letter.gameObject);
	}

	public void PlayPopWithPitch (sbyte popIndex, float pitch) {
		AudioSource source = GetComponent<AudioSource> ();
		source.pitch = pitch;
		source.PlayOneShot (pops[popIndex]);
	}

	/// <summary>
	/// Keeps the last 16 letters played.
	/// </summary>
	public void AddNote (sbyte index) {
		notes.Add (index);
		if (notes.Count > 16)
			notes.RemoveAt (0);
	}
}
