/*
 * Shows the opponent's level, best and wins in a panel that stretches open and fades in while
 * timer is positive, then collapses sideways and fades out once it runs down. ShowStats opens it
 * for 5 seconds only after SetStats has filled the text, and shows a toast otherwise; SwitchState
 * toggles it either way.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OpponentProfile : MonoBehaviour {

	public GameObject opponentStats;
	private CanvasGroup myGroup;
	private TextMeshProUGUI opponentStatsText;
	private Transform myTransform;
	private RectTransform myRT;
	public float timer;
	private bool statsSet;

	private void OnEnable() {
		myTransform = transform;
		myRT = GetComponent<RectTransform>();
		myGroup = GetComponent<CanvasGroup>();
	}

	private void Update() {

		// The timer keeps falling with no floor; any value of 0 or less means closing.
		timer -= Time.deltaTime;
		if (timer > 0) {
			myTransform.localScale = Vector3.Lerp (myTransform.localScale, new Vector3(1, 1.15f, 1f), Time.deltaTime * 16f);
			myGroup.alpha = Mathf.Lerp (myGroup.alpha, 1, Time.deltaTime * 5f);
		} else {
			myTransform.localScale = Vector3.Lerp (myTransform.localScale, new Vector3(0, 1.15f, 1f), Time.deltaTime * 16f);
			// Aiming below 0 lets the alpha cross zero in a finite number of frames instead of
			// only nearing it.
			myGroup.alpha = Mathf.Lerp (myGroup.alpha, -0.1f, Time.deltaTime * 20f);
		}
	}

	public void ShowStats() {
		if (statsSet) {
			timer = 5f;
		} else {
			Camera.main.GetComponent<MainCamera>().ShowToast("Opponent stats hasn't been loaded yet.", 0, -1);
		}
	}

	public void SwitchState() {
		if (timer > 0) {
			timer = 0f;
		} else {
			timer = 5f;
		}
	}

	public void SetStats(int best, int wins, int level) {

		// Once this is set, ShowStats opens the panel instead of showing the toast.
		statsSet = true;
		opponentStatsText = opponentStats.GetComponent<TextMeshProUGUI> ();
		opponentStatsText.text = "Level: " + level + "\nBest: " + best + "\nWins: " + wins;
	}

}
