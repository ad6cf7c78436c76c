using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// The shop's scrolling bird list (tagged "SkinScrollPanel"). Its content holds one entry per bird
/// of DataScript.birds, spacing apart, and rests with one entry centred; a tap moves on to the
/// next bird. The select button shows what the centred bird is: SELECTED, SELECT, its price or
/// LOCKED.
/// </summary>
public class SkinScrollPanel : MonoBehaviour, IPointerClickHandler {

	public RectTransform content;
	public float spacing = 300f;
	public ButtonSelectSkin selectButton;
	public TextMeshProUGUI birdName;
	private int lastIndex = -1;

	public float CurrentIndex () {
		return Mathf.Clamp (-content.anchoredPosition.x / spacing, 0f, DataScript.instance.birds.Length - 1);
	}

	void Update () {
		// Eases to the nearest bird once the finger is off.
		if (Input.touchCount == 0)
			content.anchoredPosition = Vector2.Lerp (content.anchoredPosition, new Vector2 (-Mathf.RoundToInt (CurrentIndex ()) * spacing, content.anchoredPosition.y), Time.deltaTime * 10f);
		if (Mathf.RoundToInt (CurrentIndex ()) != lastIndex)
			CheckSkinInfo ();
	}

	public void FinishTween () {
		content.anchoredPosition = new Vector2 (-Mathf.RoundToInt (CurrentIndex ()) * spacing, content.anchoredPosition.y);
		CheckSkinInfo ();
	}

	public void OnPointerClick (PointerEventData eventData) {
		content.anchoredPosition = new Vector2 (-((Mathf.RoundToInt (CurrentIndex ()) + 1) % DataScript.instance.birds.Length) * spacing, content.anchoredPosition.y);
		CheckSkinInfo ();
	}

	/// <summary>
	/// Shows the centred bird's state and returns it: 0 unlocked, 2 locked.
	/// </summary>
	public sbyte CheckSkinInfo () {
		lastIndex = Mathf.RoundToInt (CurrentIndex ());
		DataScript.Bird bird = DataScript.instance.birds[lastIndex];
		if (birdName)
			birdName.text = bird.name;
		string label = bird.price == -1 ? "LOCKED" : bird.price.ToString ();
		if (bird.unlocked)
			label = (lastIndex == DataScript.selectedBirdIndex) ? "SELECTED" : "SELECT";
		selectButton.buttonText.GetComponent<TextMeshProUGUI> ().text = label;
		selectButton.buttonImage.SetActive (!bird.unlocked && bird.price != -1);
		return (sbyte)(bird.unlocked ? 0 : 2);
	}

	/// <summary>
	/// Unlocks the bird at index. The shop charges its price (charge); a banner that settles the
	/// coins itself does not. A bird with a price of -1 is not sold: its unlock condition is shown.
	/// </summary>
	public void UnlockSkin (int index, bool charge, bool announce = true) {
		DataScript.Bird bird = DataScript.instance.birds[index];
		MainCamera mainCamera = Camera.main.GetComponent<MainCamera> ();
		if (bird.price == -1) {
			mainCamera.ShowToast (string.Join ("\n", bird.conditionStrings));
			return;
		}
		if (charge) {
			if (DataScript.coins < bird.price) {
				mainCamera.ShowToast ("You need <b>" + (bird.price - DataScript.coins) + "</b> more coins for " + bird.name + ".");
				return;
			}
			DataScript.instance.EarnCoin (-bird.price);
			Sound.instance.PlayBuySound ();
		}
		DataScript.instance.UnlockBird (bird.id);
		if (announce)
			mainCamera.ShowToast ("You unlocked <b>" + bird.name + "</b>!", 0, (sbyte)index);
		CheckSkinInfo ();
	}
}
