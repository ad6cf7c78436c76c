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
		Sprite[] sprites;
		Color[] colors;
		if (!PartsOf (id, out sprites, out colors))
			return;
		for (int i = 0; i < parts.Length; i++) {
			parts[i].sprite = sprites[i];
			parts[i].color = colors[i];
		}
	}

	/// <summary>
	/// The sprites and colours of a bird's parts in the order above; false when no bird has that id.
	/// </summary>
	public static bool PartsOf (sbyte id, out Sprite[] sprites, out Color[] colors) {
		foreach (DataScript.Bird bird in DataScript.instance.birds) {
			if (bird.id == id) {
				sprites = new Sprite[] { bird.bodySprite, bird.headSprite, bird.wingSprite, bird.tailSprite, bird.beakUpperSprite, bird.beakLowerSprite, bird.legSprite, bird.eyeSprite };
				colors = new Color[] { bird.bodyColor, bird.headColor, bird.wingColor, bird.tailColor, bird.beakColor, bird.beakColor, bird.legColor, bird.eyeColor };
				return true;
			}
		}
		sprites = null;
		colors = null;
		return false;
	}

	public void SetBirdForTrial () {
		DataScript.leafScript.SetBirdForTrial (currentID);
	}
}
