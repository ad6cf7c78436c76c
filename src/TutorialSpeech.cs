using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// The speech bubble of the first round. Leaf makes it and sets leafScript, with the bird frozen
/// in mid-air; it says its lines above the bird, then lets the bird fly (Leaf.Straighten) and goes.
/// </summary>
public class TutorialSpeech : MonoBehaviour {

	public Leaf leafScript;
	public TMP_Text text;
	public string[] lines;
	public float lineTime = 2f;

	void Start () {
		StartCoroutine (Speak ());
	}

	void Update () {
		if (leafScript)
			transform.position = leafScript.transform.position + Vector3.up * 1.25f;
	}

	IEnumerator Speak () {
		foreach (string line in lines) {
			text.text = line;
			yield return new WaitForSeconds (lineTime);
		}
		leafScript.Straighten ();
		Destroy (gameObject);
	}
}
