using UnityEngine;

/// <summary>
/// The trees (object named "Trees"): every sprite below takes the palette's tree colour, and those
/// named "Trunk" its trunk colour.
/// </summary>
public class Trees : MonoBehaviour {

	public void SetColors () {
		ColorScript.Palette palette = ColorScript.instance.currentPalette ();
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer> ()) {
			sprite.color = (sprite.gameObject.name == "Trunk") ? palette.treeTrunk : palette.treeBody;
		}
	}
}
