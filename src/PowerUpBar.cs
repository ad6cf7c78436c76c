using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The bar of one running power-up (tagged "PowerUpBar"). It counts timeLeft down in real time and
/// removes itself at zero; the bars after it (activePowerUpCount is its place, from 1) then move
/// one slot right. A multiply bar (kind 14) also holds the leaf's score multiplier.
/// </summary>
public class PowerUpBar : MonoBehaviour {

	public float timeLeft;
	public int activePowerUpCount;
	public int powerUpKind;

	public Image icon, fill;
	public TextMeshProUGUI counterText;
	float maxTime;

	void Start () {
		maxTime = timeLeft;
		if (powerUpKind == 14)
			SetMultiplyCounter ();
	}

	void Update () {
		// Taking the same power-up again sets a fresh time, which becomes the full bar.
		if (timeLeft > maxTime)
			maxTime = timeLeft;
		if (Time.timeScale != 0)
			timeLeft -= DataScript.realDeltaTime;
		if (fill)
			fill.fillAmount = Mathf.Clamp01 (timeLeft / maxTime);
		if (timeLeft <= 0)
			End ();
	}

	void End () {
		foreach (GameObject bar in GameObject.FindGameObjectsWithTag ("PowerUpBar")) {
			PowerUpBar other = bar.GetComponent<PowerUpBar> ();
			if (other.activePowerUpCount > activePowerUpCount) {
				other.activePowerUpCount--;
				bar.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (329 - ((other.activePowerUpCount - 1) * 50), -200);
			}
		}
		if (powerUpKind == 14 && DataScript.leafScript)
			DataScript.leafScript.multiplyCounter = 1;
		activePowerUpCount = 0;
		enabled = false;
		Destroy (gameObject);
	}

	public void LoadPowerUpTexture (Sprite sprite) {
		icon.sprite = sprite;
	}

	/// <summary>
	/// Each multiply power-up taken while the bar runs raises the multiplier by one: x2, x3...
	/// </summary>
	public void SetMultiplyCounter () {
		DataScript.leafScript.multiplyCounter++;
		if (counterText)
			counterText.text = "x" + DataScript.leafScript.multiplyCounter;
	}
}
