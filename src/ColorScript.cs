/*
 * Keeps one persistent set of color palettes and applies the chosen one to the scene. Awake
 * registers the shared instance, picks a palette by time of day and fades the camera to it.
 * ChangeColor chooses an index from the current level, a random draw or the clock, then SetColors
 * pushes that palette's colors to each tagged object it finds. The index field is the shared state
 * that every getter and SetColors read, so it must point into palettes before any of them run.
 * SetColors runs again after every scene load, and the water tween is tracked so a new one
 * replaces the old.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorScript : MonoBehaviour {

	public static ColorScript instance;		// static reference so all other scripts can access its members

	public static Color vanilla;			// color for vanilla text
	public static Color yellow;				// color for yellow text
	public static Color green;				// color for green text

	private Camera startMenuCamera;			// reference to Camera component on start menu

	[System.Serializable]
	public class Palette {
		public string name;									// name of the color palette

		[Header ("Object Colors")]
		[Space (10)]
		public Color background;							// background color
		public Color foreground;							// foreground color
		public Color gradientDifference;	// color of the foreground gradient

		public Color sun;									// sun color
		public Color clouds;								// cloud color
		public Color mountains;								// mountains color

		public Color circleYellow;							// circle standard color
		public Color circleRed;								// circle double color
		public Color circleDouble;							// circle gradient double color

		public Color water;									// water color
		public Color ground;								// ground color
		public Color treeBody;								// tree body color
		public Color treeTrunk;								// tree trunk color
		public Color grass;									// grass color
		public Color flower;								// flower color
		public Color rock;                                  // rocks color
		public Color fish;									// fish color
		public Color backgroundBird;						// background birds color

		[Header ("UI Colors")]
		[Space (10)]
		public Color banner1;								// color A for UI Banner
		public Color banner2;								// color B for UI Banner

		[Space (5)]
		public Color uiSoftBackground;						// color for UI panels
		public Color uiHardBackground;						// color for UI panels, but darker

		[Header ("Settings")]
		[Space (10)]
		public bool rainbow;								// keep rainbow alive at night?
		public bool sunIsMoon;
	}

	public Palette[] palettes;								// array containing all color palettes

	/// <summary>
	/// Indexed by level number minus one; entries 0 to 3 are rewritten at runtime by ChangeColor
	/// depending on the clock and the game mode.
	/// </summary>
	public sbyte[] levelPalette;							// palette index per level

	/// <summary>
	/// Stays -1 until ChangeColor picks a palette; -1 matches no real palette, so the first random
	/// draw is always accepted.
	/// </summary>
	public sbyte index = -1;								// index of current color palette used

	public Color[] badgeColors;

	void Awake (){
		instance = this;							// reference this instance
		DontDestroyOnLoad (transform.gameObject);	// don't destroy this gameobject in other levels

		// These text colors are fixed and do not change with the palette.
		vanilla = new Color32  (255, 249, 235, 255);
		yellow = new Color32 (255, 235, 111, 255);
		green = new Color32 (65, 255, 159, 255);

		startMenuCamera = Camera.main.GetComponent <Camera>();

		ChangeColor (true); // pick the palette for the time of day, launch
		// Fades the camera from its current background to the chosen palette's background over
		// half a second; it must run after ChangeColor because it reads palettes[index].
		LeanTween.value (Camera.main.gameObject, startMenuCamera.backgroundColor, palettes[index].background, 0.5f).setOnUpdate ((val) => startMenuCamera.backgroundColor = val);

	}

	/// <summary>
	/// Id of the running animated-water color tween, kept so the next water change can cancel it
	/// before starting its own.
	/// </summary>
	private int waterTweenID;

	/// <summary>
	/// Finds the color c that, drawn over the background at alpha a, blends to exactly the
	/// foreground: from bg + (c - bg) * a = fg it follows that c = bg + (fg - bg) / a. It tries a =
	/// 0.05, 0.10 … 2.5 and keeps the first a whose channels all land in 0..1. Example with only
	/// red differing, bg 0.2 and fg 0.5: a = 0.35 gives about 1.06 and is rejected, while a = 0.4
	/// gives 0.95 and is kept. If no a fits, the values from a = 2.5 remain.
	/// </summary>
	private void CalculateGradientColor () {
		Color bgColor = palettes[index].background; 
		Color fgColor = palettes[index].foreground;

		float r = 0;
		float g = 0;
		float b = 0;
		float a = 0;

		for (int i = 1; i <= 50; i ++){
			a = i * 0.05f;

			r = bgColor.r + (fgColor.r - bgColor.r)  * (1 / a);
			g = bgColor.g + (fgColor.g - bgColor.g) * (1 / a);
			b = bgColor.b + (fgColor.b - bgColor.b) * (1 / a);

			if (r >= 0 && r <= 1 && g >= 0 && g <= 1 && b >= 0 && b <= 1) {
				break;
			}
		}

		// The alpha channel carries the chosen a; the result is stored on the palette so Mist
		// objects in SetColors reuse it.
		palettes[index].gradientDifference = new Color (r, g, b, a);
		GameObject[] gradients = GameObject.FindGameObjectsWithTag ("Gradient");
		foreach (GameObject gradient in gradients) {
			gradient.GetComponent <GradientBackground>().SetGradientColor(palettes[index].gradientDifference, 0.5f);
		}
	}

	/// <summary>
	/// With launch false the palette comes from the current level's Leaf or from a random draw;
	/// with launch true it comes from the clock, and currentIndex lets a caller skip the change
	/// when that palette is already showing. SetColors then applies the result, unless the launch
	/// path returned early.
	/// </summary>
	public void ChangeColor (bool launch = false, int currentIndex = -1) {

		if (!launch) {

			GameObject leaf = GameObject.FindGameObjectWithTag ("Leaf");

			if (leaf != null) {
				// leaf exists
				levelPalette[1] = (sbyte)((DataScript.gameMode == DataScript.GameMode.Hazard) ? 12 : 0);
				levelPalette[3] = (sbyte)((DataScript.gameMode == DataScript.GameMode.Hazard) ? 9 : 3);
				// Leaf levels start at 1, hence the minus one.
				index = levelPalette[leaf.GetComponent <Leaf> ().level - 1];
			} else {
				PickRandomInt();
			}

		} else {
			sbyte[] allowedIndexes;
			// Hours 5 through 16 count as day; hours 17 onward and 0 to 4 count as night.
			if (System.DateTime.Now.Hour < 17 && System.DateTime.Now.Hour > 4) {
				allowedIndexes = new sbyte[] { 8 };
			} else {
				// At night the first and third levels are remapped to the night palettes as well.
				levelPalette[0] = 10;
				levelPalette[2] = 8;
				allowedIndexes = new sbyte[] { 10 };
            }

			foreach (var allowedIndex in allowedIndexes)
			{
				// Returning here skips SetColors, leaving the scene untouched when the allowed
				// palette is already current.
				if (allowedIndex == currentIndex) {
					return;
				}
			}
			index = allowedIndexes[Random.Range(0, allowedIndexes.Length)];
		}

		// A first play always uses palette 8, overriding every selection made above.
		if (DataScript.firstTimePlaying) {
			index = 8;
		}

		// Palettes 1 and 2 are not kept: the call reruns the non-launch selection and applies it,
		// after which SetColors runs once more here on the new index.
		if (index == 1 || index == 2) {
			ChangeColor ();
		}

		SetColors ();
	}

	public Color GetCurrentColor () {
		return palettes[index].background;
	}

	public Color GetCircleColor () {
		return palettes[index].circleYellow;
	}

	/// <summary>
	/// Draws a uniform index over all palettes and redraws until it differs from the current one,
	/// so the palette actually changes.
	/// </summary>
	private void PickRandomInt () {
		int newIndex = Random.Range(0, palettes.Length); // default randomization

		while (newIndex == index) {
			newIndex = Random.Range(0, palettes.Length);
		}

		index = (sbyte)newIndex;
	}

	/// <summary>
	/// Reapplies the palette after each scene load; scene 0 gets a black camera, scene 1 gets the
	/// palette background, and other scenes keep theirs.
	/// </summary>
	private void OnLevelWasLoaded (int level) {
		SetColors ();

		if (level == 0) {
			Camera.main.GetComponent<Camera> ().backgroundColor = Color.black;
		} else if (level == 1) {
			Camera.main.GetComponent <Camera>().backgroundColor = palettes[index].background;
		}
	}

	/// <summary>
	/// Objects in the first branch are only handled in scene 1; those after it are looked up in any
	/// scene and skipped when absent.
	/// </summary>
	public void SetColors () {

		Color bgColor = palettes[index].background;

		CalculateGradientColor ();

		if (Application.loadedLevel == 1) {
			// MainCamera receives a target color rather than having its background set directly.
			Camera.main.GetComponent <MainCamera> ().targetColor = bgColor;

			GameObject[] circles = GameObject.FindGameObjectsWithTag ("Circle");
			foreach (GameObject circle in circles) {
				circle.GetComponent <Circle> ().SetColor ();
			}
			GameObject pauseTint = GameObject.Find ("Pause Tint");
			if (pauseTint != null) {
				// The overlay uses the background color at 70 percent opacity.
				pauseTint.GetComponent<Image> ().color = new Color (bgColor.r, bgColor.g, bgColor.b, 0.7f);
			}
			GameObject rateTint = GameObject.Find ("Rate Tint");
			if (rateTint != null) {
				rateTint.GetComponent<Image> ().color = new Color (bgColor.r, bgColor.g, bgColor.b, 0.7f);
			}

			GameObject tree = GameObject.Find ("Trees");

			if (tree != null) {
				tree.GetComponent <Trees> ().SetColors ();
			} 

			GameObject grass = GameObject.Find ("Grass");
			if (grass != null) {
				grass.GetComponent <Grass> ().SetColors ();
			}

			GameObject[] texts = GameObject.FindGameObjectsWithTag ("ColoredText");

			foreach (GameObject text in texts) {
				text.GetComponent <TMPro.TextMeshProUGUI> ().color = bgColor;
			}

			GameObject[] toast = GameObject.FindGameObjectsWithTag ("Toast");
			foreach (GameObject toastText in toast) {
				toastText.GetComponent <Toast> ().SetColor (false);
			}

			GameObject[] toastrankup = GameObject.FindGameObjectsWithTag ("ToastRankUp");
			foreach (GameObject toastText in toastrankup) {
				toastText.GetComponent <ToastRankUp> ().SetColor (false);
			}

			GameObject[] coloredUI = GameObject.FindGameObjectsWithTag ("ColoredBackground");
			foreach (GameObject ui in coloredUI) {
				// Backgrounds are 0.1 darker per channel at 0.8 alpha; a background of (0.5, 0.6,
				// 0.7) gives (0.4, 0.5, 0.6, 0.8).
				ui.GetComponent <Image> ().color = new Color (bgColor.r - 0.1f, bgColor.g - 0.1f, bgColor.b - 0.1f, 0.8f);
			}

			GameObject[] tintedBtn = GameObject.FindGameObjectsWithTag ("TintedButton");
			ColorBlock cb = ColorBlock.defaultColorBlock;
			cb.colorMultiplier = 1f;
			cb.fadeDuration = 0.1f;
			cb.disabledColor = new Color (1, 1, 1, 0.55f);
			cb.highlightedColor = new Color (1, 1, 1);
			cb.normalColor = new Color (1, 1, 1);
			// The pressed state is the background lightened by 0.45 per channel; the other states
			// stay white.
			cb.pressedColor = new Color (bgColor.r + 0.45f, bgColor.g + 0.45f, bgColor.b + 0.45f);

			foreach (GameObject t in tintedBtn) {
				t.GetComponent <Button> ().colors = cb;
			}

			GameObject[] glows = GameObject.FindGameObjectsWithTag ("Glow");
			foreach (GameObject glow in glows) {
				// The back glow is 0.05 darker than the background, and every glow keeps its own
				// alpha.
				if (glow.name == "Glow Back") {
					glow.GetComponent <Image> ().color = new Color (bgColor.r - 0.05f, bgColor.g - 0.05f, bgColor.b - 0.05f, glow.GetComponent <Image> ().color.a);
				} else {
					glow.GetComponent <Image> ().color = new Color (bgColor.r, bgColor.g, bgColor.b, glow.GetComponent <Image> ().color.a);
				}
			}

			// water colorizer
			GameObject water = GameObject.FindGameObjectWithTag ("Water"); // animated water
			GameObject[] waterStatic = GameObject.FindGameObjectsWithTag ("WaterStatic"); // static water seen on menu
			if (water != null) {
				// Cancelling first stops an unfinished earlier tween from competing with this one.
				LeanTween.cancel (waterTweenID);
				Color targetWaterColor = palettes[index].water;
				// The palette's water alpha is ignored here, so the animated water always ends
				// fully opaque.
				targetWaterColor.a = 1;
				waterTweenID = LeanTween.color (water, targetWaterColor, 1).id;
			}

			foreach (GameObject waterStaticScript in waterStatic) {
				waterStaticScript.GetComponent <Water> ().SetColors (palettes[index].water);
			}
			
			GameObject[] backgroundBirds = GameObject.FindGameObjectsWithTag ("BackgroundBird");

			foreach (GameObject bird in backgroundBirds) {
				bird.GetComponent <BackgroundBird> ().SetColor (palettes[index].backgroundBird);
			}
		}

		GameObject[] fish = GameObject.FindGameObjectsWithTag ("Fish");
		foreach (GameObject fis in fish) {
			fis.GetComponent <Fish> ().SetColor ();
		}

		GameObject[] mists = GameObject.FindGameObjectsWithTag ("Mist");
		foreach (GameObject mist in mists) {
			// Mist uses the overlay computed by CalculateGradientColor, which ran at the top of
			// this method.
			mist.GetComponent <Mist> ().SetColor (palettes[index].gradientDifference);
		}

		GameObject[] clouds = GameObject.FindGameObjectsWithTag ("Cloud");
		foreach (GameObject cloud in clouds) {
			cloud.GetComponent <Cloud> ().SetColor (palettes[index].clouds);
		}

		GameObject panelCoin = GameObject.FindGameObjectWithTag ("PanelCoin");
		if (panelCoin != null) {
			StartCoroutine (panelCoin.GetComponent <PanelCoin> ().SetColor ());
		}

		if (Mountains.instance) {
			Mountains.instance.SetColors ();
		}

		GameObject star = GameObject.FindGameObjectWithTag ("Stars");
		if (star) {
			star.GetComponent <Stars> ().SetColors ();
		}

		GameObject rainbowGO = GameObject.FindGameObjectWithTag ("Rainbow");
		if (rainbowGO) {
			Component[] rainbows = rainbowGO.GetComponentsInChildren <SpriteRenderer> ();

			LeanTween.cancel (rainbowGO);

			// Resetting to +5 degrees before a 7-second ping-pong to -5 makes the sway start from
			// the same end each time; tweens are cancelled first so repeated calls don't stack.
			rainbowGO.transform.localEulerAngles = Vector3.forward * 5; // for smooth rotation
			LeanTween.rotateZ (rainbowGO, -5, 7).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (-1);

			foreach (SpriteRenderer rainbow in rainbows) {
				LeanTween.cancel (rainbow.gameObject);
				// Rainbow pieces fade to 0.1 alpha when the palette keeps the rainbow, and to
				// fully transparent otherwise.
				LeanTween.alpha (rainbow.gameObject, ((palettes[index].rainbow) ? 0.1f :0), 0.5f);
			}
		}

		GameObject[] grounds = GameObject.FindGameObjectsWithTag ("Ground");

		foreach (GameObject ground in grounds) {
			// Only grounds that have a SpriteRenderer are tweened.
			if (ground.GetComponent <SpriteRenderer> ()) {
				LeanTween.color (ground, palettes[index].ground, 0.5f);
			}
		}

		GameObject[] rocks = GameObject.FindGameObjectsWithTag ("Rock");

		foreach (GameObject rock in rocks) {
			rock.GetComponent<SpriteRenderer>().color = palettes[index].rock;
		}

		GameObject sun = GameObject.FindGameObjectWithTag ("Sun");
		if (sun) {
			// Passes the palette's sunIsMoon flag along with its sun color.
			sun.GetComponent <Sun> ().SetColor (palettes[index].sun, palettes[index].sunIsMoon);
		}

		// Runs in every scene, after all scene objects are colored.
		SetActionBarColor();
	}

	public Palette currentPalette () {
		return palettes[index];
	}

	/// <summary>
	/// Does the same water update as SetColors but with a color from the caller; targetAlpha
	/// applies only to the animated water, while static water gets the color as given.
	/// </summary>
	public void SetWaterColor (Color targetWaterColor, float targetAlpha = 1) {
		GameObject water = GameObject.FindGameObjectWithTag ("Water"); // animated water
		GameObject[] waterStatic = GameObject.FindGameObjectsWithTag ("WaterStatic"); // static water seen on menu
		if (water != null) {
			LeanTween.cancel (waterTweenID);
			Color newWaterColor = targetWaterColor;
			newWaterColor.a = targetAlpha;
			waterTweenID = LeanTween.color (water, newWaterColor, 1).id;
		}

		foreach (GameObject waterStaticScript in waterStatic) {
			waterStaticScript.GetComponent <Water> ().SetColors (targetWaterColor);
		}
	}

    /// <summary>
    /// Sets the Android recent-apps entry to a task description carrying the app icon and the
    /// palette's foreground color. Color32 supplies the 0-255 channels that
    /// android.graphics.Color.argb takes. Any failure, such as these JNI classes being unavailable
    /// off Android, is swallowed so this call never throws.
    /// </summary>
    private void SetActionBarColor() {

        Color32 color = palettes[index].foreground;

        try {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject resources = currentActivity.Call<AndroidJavaObject>("getResources");
            AndroidJavaObject activityInfo = currentActivity.Call<AndroidJavaObject>("getApplicationInfo");
            int iconId = activityInfo.Get<int>("icon");
            AndroidJavaClass bitmapFactory = new AndroidJavaClass("android.graphics.BitmapFactory");
            AndroidJavaObject bitmap = bitmapFactory.CallStatic<AndroidJavaObject>("decodeResource", resources, iconId);
            AndroidJavaClass colorClass = new AndroidJavaClass("android.graphics.Color");
            int colorInt = colorClass.CallStatic<int>("argb", (int)color.a, (int)color.r, (int)color.g, (int)color.b);
            AndroidJavaObject newTaskDescription = new AndroidJavaObject("android.app.ActivityManager$TaskDescription", "Paper Wings", bitmap, colorInt);
            currentActivity.Call("setTaskDescription", newTaskDescription);
        } catch {}

    }

}
