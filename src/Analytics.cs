using UnityEngine;

/// <summary>
/// Analytics object (tagged "Analytics"): makes the tracker that the other scripts send their hits
/// to. gua stays null until this object wakes, so callers check it first.
/// </summary>
public class Analytics : MonoBehaviour {

	public static GoogleUniversalAnalytics gua;
	public string appVersion;

	void Awake () {
		DontDestroyOnLoad (gameObject);
		gua = new GoogleUniversalAnalytics ();
		gua.appVersion = appVersion;
	}
}
