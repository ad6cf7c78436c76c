using UnityEngine;
using TMPro;

/// <summary>
/// A gameplay tip on the results screen: SetTip shows one picked at random, DismissTip hides it.
/// </summary>
public class Tip : MonoBehaviour {

	public TextMeshProUGUI text;
	public string[] tips;

	public void SetTip () {
		if (tips.Length == 0)
			return;
		text.text = tips[Random.Range (0, tips.Length)];
		gameObject.SetActive (true);
		LeanTween.cancel (gameObject);
		transform.localScale = Vector3.zero;
		LeanTween.scale (gameObject, Vector3.one, 0.3f).setEase (LeanTweenType.easeOutBack);
	}

	public void DismissTip () {
		LeanTween.cancel (gameObject);
		gameObject.SetActive (false);
	}
}
