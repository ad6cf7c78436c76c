using UnityEngine;

/// <summary>
/// Every sound of the game, one AudioSource a sound on the object tagged "AudioSource", kept
/// across scene loads. Callers also play some sounds by index (7 coin, 16 stage, 19 to 21 bubbles,
/// 23, 25 defuse loop, 26 and 27 banners, 30 leaves, 31 bells, 32, 33 rage).
/// </summary>
public class Sound : MonoBehaviour {

	public static Sound instance;
	public static AudioSource[] sounds;

	const int POP = 0, BEEP = 1, BUY = 2, TICK = 3, ICE = 4, LOG_POP = 5, SUCCESS = 6, FAILURE = 8,
		END_COMBO = 9, SPLASH_IN = 10, SPLASH_OUT = 11, BUBBLES = 12, NATURE = 13;

	void Awake () {
		instance = this;
		DontDestroyOnLoad (gameObject);
		sounds = GetComponents<AudioSource> ();
	}

	public void PlaySound (int index) {
		sounds[index].Play ();
	}

	/// <summary>
	/// Higher counts pop higher, up to twice the pitch; -1 and 0 are the plain pop.
	/// </summary>
	public void PlayPopSound (int count = 0) {
		sounds[POP].pitch = Mathf.Min (1f + Mathf.Max (count, 0) * 0.05f, 2f);
		PlaySound (POP);
	}

	public void PlayBeepSound ()    { PlaySound (BEEP); }
	public void PlayBuySound ()     { PlaySound (BUY); }
	public void PlayTickSound ()    { PlaySound (TICK); }
	public void PlayIceSound ()     { PlaySound (ICE); }
	public void PlayLogPop ()       { PlaySound (LOG_POP); }
	public void PlaySuccessSound () { PlaySound (SUCCESS); }
	public void PlayFailureSound () { PlaySound (FAILURE); }

	/// <summary>
	/// The end of a combo of count hits (up to 8): longer combos end higher.
	/// </summary>
	public void PlayEndComboSound (int count) {
		sounds[END_COMBO].pitch = 1f + count * 0.05f;
		PlaySound (END_COMBO);
	}

	/// <summary>
	/// Entering or leaving the water; faster birds splash louder.
	/// </summary>
	public void PlaySplashSound (bool entered, float speed) {
		AudioSource splash = sounds[entered ? SPLASH_IN : SPLASH_OUT];
		splash.volume = Mathf.Clamp (speed / 10f, 0.2f, 1f);
		splash.Play ();
	}

	public void SwitchBubbleSound (bool on) {
		SetLoop (sounds[BUBBLES], on);
	}

	public void SetNatureSounds (bool on) {
		SetLoop (sounds[NATURE], on);
	}

	void SetLoop (AudioSource loop, bool on) {
		if (on && !loop.isPlaying)
			loop.Play ();
		else if (!on && loop.isPlaying)
			loop.Stop ();
	}
}
