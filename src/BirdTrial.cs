using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bird drawn in a banner (parts: body, head, wing, tail, upper beak, lower beak, legs, eye).
/// SetBird shows the bird of an id; SetBirdForTrial, once its ad is shown, gives it to the player
/// on trial.
/// </summary>
public class BirdTrial : MonoBehaviour {

	public Image[] parts;
	public sbyte currentID;

	public void SetBird (sbyte id) {
		currentID = id;
		foreach (DataScript.Bird bird in DataScript.instance.birds) {
			if (bird.id == id) {
				Sprite[] sprites = { bird.bodySprite, bird.headSprite, bird.wingSprite, bird.tailSprite, bird.beakUpperSprite, bird.beakLowerSprite, bird.legSprite, bird.eyeSprite };
				Color[] colors = { bird.bodyColor, bird.headColor, bird.wingColor, bird.tailColor, bird.beakColor, bird.beakColor, bird.legColor, bird.eyeColor };
				for (int i = 0; i < parts.Length; i++) {
					parts[i].sprite = sprites[i];
					parts[i].color = colors[i];
				}
				return;
			}
		}
	}

	public void SetBirdForTrial () {
		DataScript.leafScript.SetBirdForTrial (currentID);
	}
}
