using UnityEngine;

/// <summary>
/// The menu bird's call: the selected bird's sound at a random pitch.
/// </summary>
public class BirdSound : MonoBehaviour {

	public void PlayCall () {
		AudioSource source = GetComponent<AudioSource> ();
		source.pitch = Random.Range (0.8f, 1.5f);
		source.PlayOneShot (DataScript.instance.birds[DataScript.selectedBirdIndex].sound);
	}
}
