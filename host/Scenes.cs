/*
 * Builds the game's two scenes in code. Register hands BuildStart and BuildGame to the engine as
 * scene builders, and each builder creates GameObjects with the names, tags, components, children
 * and field values the game scripts later find or read. Every object goes through the Obj family
 * of helpers: a child is simply parented, while a parentless object is deactivated and queued in
 * the shared roots list. Wake switches the queued roots on once the builder has wired everything.
 * Prefab pulls a template out of that queue for Engine.MakePrefab, and Off keeps an object or root
 * inactive. BuildGame builds world, bird, prefab templates and panels, cross-links them, and hides
 * most panel canvases after Wake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

// The two scenes of the game, built in code with the names, tags, children, references and
// inspector values that the scripts look up. Registered as "Start" (0) and "Game" (1).
public static class Scenes
{
	/// <summary>
	/// Must run before Engine.LoadScene, and Start has to be added first, since Main loads index 0
	/// right after this call.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Start", BuildStart);
		Engine.RegisterScene("Game", BuildGame);
	}

	// ---------------------------------------------------------------- helpers
	// Roots are built inactive and switched on at the end of a builder, in build order, so no
	// Awake runs before every field is set.
	static List<GameObject> roots = new List<GameObject>();

	/// <summary>
	/// A parented object is not queued and is left active, so it follows its root's state;
	/// SetParent with false keeps the local position, rotation and scale it already has. Only a
	/// root is deactivated here, before its tag and components are added, so nothing on it wakes
	/// yet.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, string tag = null, params Type[] comps)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		else { go.SetActive(false); roots.Add(go); }
		if (tag != null) go.tag = tag;
		foreach (var c in comps) go.AddComponent(c);
		return go;
	}
	/// <summary>
	/// A null GameObject parent makes the object a queued root, the same as Root.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, string tag = null, params Type[] comps) => Obj(name, parent == null ? null : parent.transform, tag, comps);
	/// <summary>
	/// The cast picks the Transform overload; a bare null would fit both overloads.
	/// </summary>
	static GameObject Root(string name, string tag = null, params Type[] comps) => Obj(name, (Transform)null, tag, comps);
	// A UI element: RectTransform first.
	static GameObject UI(string name, GameObject parent, string tag = null, params Type[] comps)
	{
		var go = Obj(name, parent, tag);
		go.AddComponent<RectTransform>();
		foreach (var c in comps) go.AddComponent(c);
		return go;
	}
	/// <summary>
	/// The Image is added after the extra components, so on a banner the OfferBanner script comes
	/// before its Image.
	/// </summary>
	static GameObject Img(string name, GameObject parent, string tag = null, params Type[] comps) => With(UI(name, parent, tag, comps), typeof(Image));
	/// <summary>
	/// The TextMeshProUGUI is added after the extra components and then given its text; the default
	/// text is empty.
	/// </summary>
	static GameObject Txt(string name, GameObject parent, string text = "", string tag = null, params Type[] comps)
	{
		var go = UI(name, parent, tag, comps);
		go.AddComponent<TextMeshProUGUI>().text = text;
		return go;
	}
	// A world-space text (TextMeshPro).
	static GameObject Tmp(string name, GameObject parent, string text = "", string tag = null, params Type[] comps)
	{
		var go = Obj(name, parent, tag, comps);
		go.AddComponent<TextMeshPro>().text = text;
		return go;
	}
	/// <summary>
	/// The SpriteRenderer is added after any extra components.
	/// </summary>
	static GameObject Spr(string name, GameObject parent, string tag = null, params Type[] comps) => With(Obj(name, parent, tag, comps), typeof(SpriteRenderer));
	static GameObject PS(string name, GameObject parent, string tag = null) => Obj(name, parent, tag, typeof(ParticleSystem));
	// A panel: its own Canvas, CanvasGroup and GraphicRaycaster, plus the panel script.
	static GameObject Panel(string name, GameObject parent, Type script, string tag = null, params Type[] comps)
	{
		var go = UI(name, parent, tag, typeof(Canvas), typeof(CanvasGroup), typeof(GraphicRaycaster));
		if (script != null) go.AddComponent(script);
		foreach (var c in comps) go.AddComponent(c);
		return go;
	}
	/// <summary>
	/// Image and Button are added before the extras. With a null onClick no listener is added, and
	/// callers that need one attach the script's own OnClick after building its parts.
	/// </summary>
	static GameObject Btn(string name, GameObject parent, Action onClick, string tag = null, params Type[] comps)
	{
		var go = UI(name, parent, tag, typeof(Image), typeof(Button));
		foreach (var c in comps) go.AddComponent(c);
		if (onClick != null) go.GetComponent<Button>().onClick.AddListener(() => onClick());
		return go;
	}
	static GameObject With(GameObject go, params Type[] comps) { foreach (var c in comps) go.AddComponent(c); return go; }
	// Starts inactive (a root is left out of the roots switched on at the end).
	static GameObject Off(GameObject go) { if (!roots.Remove(go)) go.SetActive(false); return go; }
	/// <summary>
	/// Sets the local position, so for a child the numbers are relative to its parent.
	/// </summary>
	static GameObject At(GameObject go, float x, float y, float z = 0) { go.transform.localPosition = new Vector3(x, y, z); return go; }
	/// <summary>
	/// Scales all three axes alike; a scale of 0, as used for the mode descriptions, shrinks the
	/// object to nothing.
	/// </summary>
	static GameObject Scale(GameObject go, float s) { go.transform.localScale = Vector3.one * s; return go; }
	/// <summary>
	/// Returns null when the object lacks the component, so a field access chained on it then
	/// throws.
	/// </summary>
	static T C<T>(GameObject go) where T : Component => go.GetComponent<T>();
	static GameObject Child(GameObject go, int i) => go.transform.GetChild(i).gameObject;
	/// <summary>
	/// Depth-first search in child order that returns the first object with the name, the root
	/// itself included. It walks transforms, so inactive objects are found too, unlike
	/// GameObject.Find; null when nothing matches.
	/// </summary>
	static GameObject FindIn(GameObject root, string name)
	{
		if (root.name == name) return root;
		for (int i = 0; i < root.transform.childCount; i++) { var f = FindIn(Child(root, i), name); if (f != null) return f; }
		return null;
	}
	/// <summary>
	/// Channels run from 0 to 255 and the Color32 becomes a 0-to-1 Color: Col(255, 75, 75) gives
	/// red 1 with green and blue about 0.29. Values outside the byte range wrap when cast.
	/// </summary>
	static Color Col(int r, int g, int b, int a = 255) => new Color32((byte)r, (byte)g, (byte)b, (byte)a);
	/// <summary>
	/// Reads six hex digits as red, green and blue pairs and always sets full alpha: "ff8000" gives
	/// Col(255, 128, 0). A string shorter than six characters throws.
	/// </summary>
	static Color Hex(string h) => Col(Convert.ToInt32(h.Substring(0, 2), 16), Convert.ToInt32(h.Substring(2, 2), 16), Convert.ToInt32(h.Substring(4, 2), 16));
	/// <summary>
	/// Each slot gets its own new object; n of 0 gives an empty array.
	/// </summary>
	static Sprite[] Sprites(int n) { var a = new Sprite[n]; for (int i = 0; i < n; i++) a[i] = new Sprite(); return a; }
	static AudioClip[] Clips(int n) { var a = new AudioClip[n]; for (int i = 0; i < n; i++) a[i] = new AudioClip(); return a; }
	/// <summary>
	/// Roots are switched on in queue order, and an entry that was destroyed compares equal to null
	/// and is skipped. The queue is then emptied, so a later Off acts on the object directly.
	/// </summary>
	static void Wake() { foreach (var r in roots) if (r != null) r.SetActive(true); roots.Clear(); }
	// Prefab templates: out of the scene (Instantiate clones them, active).
	static GameObject Prefab(GameObject go) { roots.Remove(go); return Engine.MakePrefab(go); }

	// ---------------------------------------------------------------- scene "Start"
	static void BuildStart()
	{
		// Drops anything a previous build left queued before this scene's roots are added.
		roots.Clear();
		var cam = Root("Main Camera", "MainCamera", typeof(Camera), typeof(AudioListener));
		C<Camera>(cam).orthographic = true; C<Camera>(cam).orthographicSize = 10f; C<Camera>(cam).backgroundColor = Color.black;
		cam.transform.position = new Vector3(0, 12, -10);

		// Data: the save, the bird catalogue, the patterns.
		var data = Root("Data", "DataObject", typeof(DataScript));
		// Filled while the Data root is still inactive, so the DataScript has its catalogue,
		// opponent template and patterns before Wake.
		FillData(C<DataScript>(data));

		// Colour palettes (kept across scenes).
		var colors = Root("Color Script", null, typeof(ColorScript));
		FillColors(C<ColorScript>(colors));
		Spr("Gradient Background", (GameObject)null, "Gradient", typeof(GradientBackground));
		PS("Dust", null).AddComponent<Dust>();
		Root("Fyber", null, typeof(FyberScript));
		var sound = Root("Sound", "AudioSource", typeof(Sound));
		for (int i = 0; i < 40; i++) sound.AddComponent<AudioSource>();
		C<Analytics>(Root("Analytics", "Analytics", typeof(Analytics))).appVersion = "1.5.0";

		// The splash: ring (LineRenderer), logo, burst and glow; snow kept into the game.
		var canvas = UI("Splash Canvas", null, null, typeof(Canvas));
		var logo = Img("Logo", canvas, null, typeof(CanvasGroup), typeof(AudioSource), typeof(OpenUpScript));
		C<OpenUpScript>(logo).pops = Clips(4);
		for (int i = 0; i < 4; i++) Img("Logo Part " + i, logo);
		// Only the Image component is disabled; the Explosion object itself stays active after
		// Wake.
		var explosion = Img("Explosion", canvas); C<Image>(explosion).enabled = false;
		var glow = Img("Glow", canvas, null, typeof(CanvasGroup));
		var snow = PS("Snow", null, "ConfettiSnow"); C<ParticleSystem>(snow).Stop();   // only Leaf360 plays it, in the holiday season
		// Leaf360 is the last root queued, so Wake switches it on after the logo, glow, explosion
		// and snow it is handed below.
		var splash = Root("Leaf360", "Leaf360", typeof(LineRenderer), typeof(AudioSource), typeof(Leaf360));
		var l360 = C<Leaf360>(splash);
		l360.bribeLixLogo = logo; l360.explosion = explosion; l360.glow = glow; l360.snow = snow;
		l360.lineColor = new Color(1, 0.976f, 0.921f, 1);
		Wake();
	}

	static void FillData(DataScript d)
	{
		// id, name, price (0 free, -1 unlocked by a condition), ability, body colour
		var list = new (int id, string name, int price, DataScript.Ability ab, string col, string cond)[] {
			(100, "Sparrow",   0,    DataScript.Ability.BetterManeuver,    "c8a27c", null),
			(101, "Robin",     0,    DataScript.Ability.ComboWindowLonger, "d9643a", null),
			(102, "Swallow",   -1,   DataScript.Ability.FlyHigh,           "2f4a8a", "Reach <b>stage 2</b> (10 points) to unlock.|STAGE 2"),
			(103, "Canary",    150,  DataScript.Ability.PowerUpMore,       "ffe14d", null),
			(104, "Finch",     200,  DataScript.Ability.DiveDouble,        "e8b04a", null),
			(105, "Parakeet",  250,  DataScript.Ability.Faster,            "5fcf6a", null),
			(106, "Bluejay",   300,  DataScript.Ability.MoreAcceleration,  "3f8fe0", null),
			(107, "Cardinal",  350,  DataScript.Ability.Rage,              "d62a2a", null),
			(108, "Owl",       400,  DataScript.Ability.PointPerSecond,    "8a6a4a", null),
			(109, "Penguin",   450,  DataScript.Ability.SlowerUnderwater,  "303030", null),
			(110, "Kingfisher",500,  DataScript.Ability.Loop,              "1fa3c7", null),
			(111, "Macaw",     600,  DataScript.Ability.Bigger,            "e0402a", null),
			(112, "Toucan",    700,  DataScript.Ability.BallBigger,        "222222", null),
			(113, "Flamingo",  800,  DataScript.Ability.BallSlower,        "f59ab5", null),
			(114, "Hummingbird",900, DataScript.Ability.TimeSlower,        "3fc79a", null),
			(115, "Eagle",     1000, DataScript.Ability.MagnetPower,       "6b4a2a", null),
			(116, "Peacock",   1200, DataScript.Ability.PowerUpNoFade,     "1f6fb5", null),
			(117, "Crow",      1400, DataScript.Ability.BombOrDeath,       "1a1a1a", null),
			(118, "Pelican",   1600, DataScript.Ability.PowerUpTimeLonger, "f0f0e8", null),
			(119, "Puffin",    1800, DataScript.Ability.Shield,            "2b2b2b", null),
			(120, "Woodpecker",2000, DataScript.Ability.RandomPowerUp,     "c23b22", null),
			(121, "Dove",      -1,   DataScript.Ability.StageUpBomb,       "f5f5f5", "<b>Rate</b> the game to unlock.|RATE US"),
			(122, "Phoenix",   -1,   DataScript.Ability.TeleportPump,      "ff7b1f", "Reach <b>stage 5</b> (150 points) to unlock.|STAGE 5"),
			(123, "Hawk",      2500, DataScript.Ability.LinkedMovement,    "7a5230", null),
			(124, "Heron",     3000, DataScript.Ability.TimeWarp,          "9fb3c8", null),
			(126, "Snowy",     3500, DataScript.Ability.BetterManeuver,    "ffffff", null),
		};
		// The array is sized from the list, so adding or removing a tuple changes the bird count,
		// and the shop sizes its slots from this length.
		d.birds = new DataScript.Bird[list.Length];
		for (int i = 0; i < list.Length; i++)
		{
			var e = list[i];
			var b = new DataScript.Bird();
			// Ids are cast to sbyte, so they must stay at or below 127: 126 fits, while 128 would
			// wrap to -128.
			b.id = (sbyte)e.id; b.name = e.name; b.price = e.price; b.ability = e.ab;
			// Only free birds start unlocked; priced birds and those with a condition (-1) start
			// locked.
			b.unlocked = e.price == 0;
			// Condition texts of the birds priced -1: the sentence, then the short label.
			b.conditionStrings = e.cond == null ? new string[0] : e.cond.Split('|');
			Color body = Hex(e.col);
			// Head matches the body, while wing and tail are the body colour moved 20% and 30%
			// toward black. Beak, legs and eye share fixed colours across all birds.
			b.bodyColor = body; b.headColor = body; b.wingColor = Color.Lerp(body, Color.black, 0.2f); b.tailColor = Color.Lerp(body, Color.black, 0.3f);
			b.beakColor = Col(255, 190, 60); b.legColor = Col(230, 140, 40); b.eyeColor = Color.black;
			b.hairColors = new Color[] { body, b.wingColor };
			b.bodySprite = new Sprite(); b.headSprite = new Sprite(); b.wingSprite = new Sprite(); b.tailSprite = new Sprite();
			b.legSprite = new Sprite(); b.eyeSprite = new Sprite(); b.beakUpperSprite = new Sprite(); b.beakLowerSprite = new Sprite();
			b.sound = new AudioClip();
			d.birds[i] = b;
		}
		// The opponent's bird in a match (a prefab: BeginRTMPMatch clones it).
		var op = Spr("Opponent", null, null, typeof(OpponentMovement));
		var parts = new SpriteRenderer[8];
		string[] names = { "Body", "Head", "Wing", "Tail", "Beak Upper", "Beak Lower", "Legs", "Eye" };
		// Parts follow the order of names, so parts[0] is Body and parts[7] is Eye.
		for (int i = 0; i < 8; i++) parts[i] = C<SpriteRenderer>(Spr(names[i], op));
		C<OpponentMovement>(op).parts = parts;
		d.opponent = Prefab(op);
		d.giftSprites = Sprites(6);
		d.offerIcons = Sprites(11);
		// Five patterns, listed by rising minimum stage from 2 to 6.
		d.patterns = new Pattern[] {
			Pat(2, new[] { -0.6f, -0.2f, 0.2f, 0.6f }, 0.35f),
			Pat(3, new[] { 0.8f, 0.4f, 0f, -0.4f, -0.8f }, 0.3f),
			Pat(4, new[] { -0.8f, 0.8f, -0.4f, 0.4f, 0f }, 0.4f),
			Pat(5, new[] { 0f, -0.3f, 0.3f, -0.6f, 0.6f, 0f }, 0.3f),
			Pat(6, new[] { -0.9f, -0.6f, -0.3f, 0f, 0.3f, 0.6f, 0.9f }, 0.25f),
		};
	}
	/// <summary>
	/// Takes x from xs, spaces the points 0.6 apart in y, gives every point the same delay, and
	/// leaves powerUps all false. Pat(2, {-0.6, -0.2, 0.2, 0.6}, 0.35) yields (-0.6, 0), (-0.2,
	/// 0.6), (0.2, 1.2) and (0.6, 1.8), each with delay 0.35.
	/// </summary>
	static Pattern Pat(int stage, float[] xs, float delay)
	{
		var p = new Pattern();
		p.minimumStage = stage;
		p.positions = new Vector2[xs.Length]; p.delays = new float[xs.Length]; p.powerUps = new bool[xs.Length];
		for (int i = 0; i < xs.Length; i++) { p.positions[i] = new Vector2(xs[i], i * 0.6f); p.delays[i] = delay; }
		return p;
	}

	/// <summary>
	/// Derives every palette from one background colour. Lighter shades move it toward white,
	/// darker ones toward black, and water, trees, grass and rock mix it with fixed colours. Sun,
	/// circle, trunk and flower colours are the same in all palettes.
	/// </summary>
	static void FillColors(ColorScript cs)
	{
		// 13 palettes (index 8 is the day palette, 10 the night one, 12 hazard); 1 and 2 are never kept.
		string[] bg = { "5fb7c7", "2a3f5f", "3a2f4f", "e8845a", "6fa86a", "c85a6a", "4a7ab7", "b78a4a", "7ec8d6", "8a5ab7", "1f2a44", "d6a24a", "8c2a2a" };
		string[] names = { "Lagoon", "Dusk", "Plum", "Sunset", "Meadow", "Rose", "Ocean", "Sand", "Day", "Violet", "Night", "Amber", "Hazard" };
		cs.palettes = new ColorScript.Palette[bg.Length];
		// bg and names are read with the same index, so both arrays must keep the same length and
		// order.
		for (int i = 0; i < bg.Length; i++)
		{
			var p = new ColorScript.Palette();
			Color b = Hex(bg[i]);
			p.name = names[i]; p.background = b; p.foreground = Color.Lerp(b, Color.white, 0.35f);
			p.sun = Col(255, 240, 200); p.clouds = Color.Lerp(b, Color.white, 0.7f); p.mountains = Color.Lerp(b, Color.black, 0.25f);
			p.circleYellow = Col(255, 240, 110); p.circleRed = Col(255, 75, 75); p.circleDouble = Col(255, 200, 80);
			p.water = Color.Lerp(b, Col(30, 90, 160), 0.5f); p.ground = Color.Lerp(b, Color.black, 0.4f);
			p.treeBody = Color.Lerp(b, Col(40, 120, 60), 0.6f); p.treeTrunk = Col(90, 60, 40); p.grass = Color.Lerp(b, Col(60, 160, 70), 0.6f);
			p.flower = Col(255, 120, 160); p.rock = Color.Lerp(b, Col(128, 128, 128), 0.6f); p.fish = Color.Lerp(b, Color.white, 0.2f);
			p.backgroundBird = Color.Lerp(b, Color.black, 0.5f); p.banner1 = Color.Lerp(b, Color.black, 0.15f); p.banner2 = Color.Lerp(b, Color.black, 0.3f);
			p.uiSoftBackground = Color.Lerp(b, Color.black, 0.1f); p.uiHardBackground = Color.Lerp(b, Color.black, 0.35f);
			// Exactly one palette sets each flag: rainbow only at index 8, sunIsMoon only at index
			// 10.
			p.rainbow = i == 8; p.sunIsMoon = i == 10;
			cs.palettes[i] = p;
		}
		// All 40 entries lie between 0 and 12, so each one indexes one of the 13 palettes built
		// above.
		cs.levelPalette = new sbyte[] { 8, 0, 3, 3, 4, 5, 6, 7, 9, 11, 0, 3, 4, 5, 6, 7, 9, 11, 12, 10, 8, 0, 3, 4, 5, 6, 7, 9, 11, 12, 10, 8, 0, 3, 4, 5, 6, 7, 9, 11 };
		cs.badgeColors = new Color[] { Col(120, 200, 255), Col(140, 230, 140), Col(255, 220, 90) };
	}

	// ---------------------------------------------------------------- scene "Game"
	static void BuildGame()
	{
		roots.Clear();
		// Camera first: panels reach it through Camera.main in their Awake.
		var cam = Root("Main Camera", "MainCamera", typeof(Camera), typeof(AudioListener), typeof(AudioSource), typeof(Blur), typeof(BlurEffect), typeof(MainCamera));
		C<Camera>(cam).orthographic = true; C<Camera>(cam).orthographicSize = 5f;
		cam.transform.position = new Vector3(0, 12, -10);
		var mc = C<MainCamera>(cam);
		// Root of nearly all UI below; being a root, it and everything under it stays inactive
		// until Wake.
		var canvas = UI("Canvas", null, "Canvas", typeof(Canvas), typeof(GraphicRaycaster));
		var eventSystem = Root("EventSystem", null, typeof(EventSystem));
		var particleFx = Root("Particle Effects");
		// As a child of the camera, it is deactivated directly and stays off after Wake.
		var particleCam = Off(Obj("Particle Camera", cam, null, typeof(Camera)));
		var sunRays = Spr("Sun Rays", null);
		// Parented to the camera so it moves with it, 19 units up in local y.
		var cloudScreen = At(Spr("Cloud Screen", cam), 0, 19, 2);

		// ---- world
		var water = At(Spr("Water", null, "Water", typeof(BoxCollider2D), typeof(ParticleSystem)), 0, -5);
		C<BoxCollider2D>(water).size = new Vector2(60, 1.8f); C<BoxCollider2D>(water).isTrigger = true;
		var waterStatic = At(Spr("Water Static", null, "WaterStatic", typeof(Water)), 0, -5.1f);
		// The ground's own box is a trigger; its child Ground Collider is a separate, plain box
		// collider.
		var ground = Spr("Ground", null, "Ground", typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Ground));
		C<BoxCollider2D>(ground).size = new Vector2(60, 2); C<BoxCollider2D>(ground).isTrigger = true;
		Obj("Ground Collider", ground, null, typeof(BoxCollider2D));
		// Kept out of the queue, so it stays inactive after Wake; Ground and the in-game panel are
		// both handed it.
		var circleOfDeath = Off(At(Spr("Circle Of Death", null, null, typeof(CircleOfDeath)), 0, 8, 1));
		var leaves = PS("Leaves", null);
		var sun = Spr("Sun", null, "Sun", typeof(Sun)); C<Sun>(sun).sunSprite = new Sprite(); C<Sun>(sun).moonSprite = new Sprite();
		var stars = Root("Stars", "Stars", typeof(Stars));
		// Five stars at x -6, -3, 0, 3 and 6, alternating between y 7 and 8, at z 5.
		for (int i = 0; i < 5; i++) At(Spr("Star " + i, stars), -6 + i * 3, 7 + (i % 2), 5);
		var rainbow = Root("Rainbow", "Rainbow"); Spr("Rainbow Arc", rainbow); Spr("Rainbow Arc 2", rainbow);
		var mountains = Root("Mountains", null, typeof(Mountains));
		var mountainRows = new GameObject[3]; var snowyTops = new GameObject[3];
		// Rows sit at y -2, -1.5 and -1 with z 2, 3 and 4, each with an inactive snowy top child;
		// Mountains and the Leaf both receive these arrays.
		for (int i = 0; i < 3; i++) { mountainRows[i] = At(Spr("Mountain Row " + i, mountains), 0, -2f + i * 0.5f, 2 + i); snowyTops[i] = Off(Spr("Snowy Top " + i, mountainRows[i])); }
		C<Mountains>(mountains).mountains = mountainRows; C<Mountains>(mountains).snowyTops = snowyTops;
		var trees = Root("Trees", null, typeof(Trees));
		var treeRows = new GameObject[3];
		// Each row is an empty container holding a Tree with a collider and a Trunk below it, at x
		// -5, 0 and 5.
		for (int i = 0; i < 3; i++) { treeRows[i] = Obj("Tree Row " + i, trees); At(Spr("Tree", treeRows[i], null, typeof(BoxCollider2D)), -5 + i * 5, -3.6f, 1); At(Spr("Trunk", treeRows[i]), -5 + i * 5, -4.2f, 1); }
		var grass = Root("Grass", null, typeof(Grass));
		for (int i = 0; i < 4; i++) At(Spr(i == 2 ? "Tulip" : "Blade", grass), -6 + i * 4, -4.2f);
		// Child 2 of Grass is the Tulip made in the loop above, so the flower goes on the tulip;
		// reordering the grass children would move it.
		Spr("Flower", Child(grass, 2));
		At(Spr("Rock", null, "Rock", typeof(BoxCollider2D)), 3, -4.6f);
		// Three clouds at x -4, 1 and 6, y 3, 4 and 5, scaled 1, 1.3 and 1.6.
		for (int i = 0; i < 3; i++) Scale(At(Spr("Cloud " + i, null, "Cloud", typeof(Cloud)), -4 + i * 5, 3 + i, 3), 1 + i * 0.3f);
		// Each mist root gets index 0 or 1 and two sprite children.
		for (int i = 0; i < 2; i++) { var m = At(Root("Mist " + i, "Mist", typeof(Mist)), 0, -3.5f + i * 0.5f, 1); C<Mist>(m).index = (sbyte)i; Spr("Mist A", m); Spr("Mist B", m); }
		var fishes = new GameObject[3];
		for (int i = 0; i < 3; i++) fishes[i] = At(Spr("Fish " + i, null, "Fish", typeof(Fish)), 4 + i * 3, -6 - i * 0.5f);
		for (int i = 0; i < 2; i++) At(Spr("Background Bird " + i, null, "BackgroundBird", typeof(BackgroundBird)), -3 + i * 6, 6, 4);
		var grassParticles = PS("Grass Particles", null); var treeParticles = PS("Tree Particles", null);
		var feathers = PS("Feathers", null); var inWaterBubbles = PS("In Water Bubbles", null);
		// These scene copies under Particle Effects share names and tags with the prefab templates
		// made further down.
		var splashPS = PS("Water Splash", particleFx, "WaterSplash");
		PS("Circle Particles", particleFx, "CircleParticles");
		PS("Best Score Confetti", particleFx, "BestScoreConfetti"); PS("Confetti", particleFx, "ConfettiSnow");

		// Tutorial objects, on the first round only (the game destroys them when it ends): tutorial
		// text with the directive under it, touch hint, the dark overlay the main menu removes.
		GameObject directive = null;
		// Read each time the scene is built. When it is false, none of these objects exist,
		// directive stays null, and the Leaf receives null.
		if (DataScript.firstTimePlaying)
		{
			var tutorialText = Tmp("Tutorial Text", null, "", "TutorialText", typeof(TutorialText));
			// The TutorialText script is handed the TextMeshPro on its own object.
			C<TutorialText>(tutorialText).text = C<TextMeshPro>(tutorialText);
			directive = At(Tmp("Directive", tutorialText, "Catch <color=#fff06e><b>this circle.</b></color>", "Directive"), 0, 2);
			Spr("Directive Underline", directive);
			Spr("Touch", null, "Touch");
			Root("Tutorial Black", "Tutorial Black");
		}

		// ---- prefabs (templates cloned by Instantiate)
		var circle = CirclePrefab("Circle", 0, Col(255, 240, 110));
		var plusText = Prefab(Tmp("Plus Text", null, "+1", "PlusText", typeof(TextContainer), typeof(TextMovement)));
		var powerUpSprite = Prefab(Spr("Power Up Sprite", null, null, typeof(TextMovement)));
		// Its icon, fill and counter children are added before Prefab takes it out of the queue,
		// so the template carries them.
		var powerUpBar = UI("Power Up Bar", null, "PowerUpBar", typeof(Image), typeof(PowerUpBar)); var pub = C<PowerUpBar>(powerUpBar);
		pub.icon = C<Image>(Img("Icon", powerUpBar)); pub.fill = C<Image>(Img("Fill", powerUpBar)); pub.counterText = C<TextMeshProUGUI>(Txt("Counter", powerUpBar, ""));
		Prefab(powerUpBar);
		var explosionP = Prefab(Spr("Explosion", null, "Explosion"));
		var bigExplosionP = Prefab(Spr("Big Explosion", null, "BigExplosion", typeof(CircleCollider2D)));
		var circleParticlesP = Prefab(PS("Circle Particles", null, "CircleParticles"));
		var splashP = Prefab(PS("Water Splash", null, "WaterSplash"));
		// The speech bubble gets its text child and lines before Prefab removes it from the queue.
		var tutorialSpeech = Root("Tutorial Speech Bubble", null, typeof(TutorialSpeech));
		C<TutorialSpeech>(tutorialSpeech).text = C<TextMeshPro>(Tmp("Text", tutorialSpeech));
		C<TutorialSpeech>(tutorialSpeech).lines = new[] { "Hi! I'm your <b>bird.</b>", "Touch the <b>sides</b> to steer me.", "Let's catch some <b>circles!</b>" };
		Prefab(tutorialSpeech);

		// ---- the bird (inactive until a round starts)
		var leaf = Root("Leaf", "Leaf", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(Leaf));
		var L = C<Leaf>(leaf);
		var body = Spr("Body", leaf, null, typeof(Animator), typeof(PolygonCollider2D));
		// Joints hang under Body and each part hangs under its joint, so moving a joint carries
		// its part; eye and beak halves sit under the head.
		L.myHeadJoint = Obj("Head Joint", body); L.myWingJoint = Obj("Wing Joint", body); L.myTailJoint = Obj("Tail Joint", body); L.myLegJoint = Obj("Leg Joint", body);
		L.myBody = body; L.myHead = Spr("Head", L.myHeadJoint); L.myWing = Spr("Wing", L.myWingJoint); L.myTail = Spr("Tail", L.myTailJoint); L.myLegs = Spr("Legs", L.myLegJoint);
		L.myEye = Spr("Eye", L.myHead); L.myBeakUpper = Spr("Beak Upper", L.myHead); L.myBeakLower = Spr("Beak Lower", L.myHead);
		L.mySantaHat = Off(Spr("Santa Hat", L.myHead)); L.mySantaHatPhoto = Spr("Santa Hat Photo", L.myHead);
		L.myShadow = Spr("Shadow", body); L.myShield = Off(Spr("Shield", body));
		L.myTrail = Obj("Trail", body, null, typeof(TrailRenderer));
		// The clone repeats the body's joint and part layout under its own node, with
		// Clone-prefixed names.
		var clone = L.myClone = Spr("Clone", leaf);
		L.myCloneHeadJoint = Obj("Clone Head Joint", clone); L.myCloneWingJoint = Obj("Clone Wing Joint", clone); L.myCloneTailJoint = Obj("Clone Tail Joint", clone); L.myCloneLegsJoint = Obj("Clone Legs Joint", clone);
		L.myCloneHead = Spr("Clone Head", L.myCloneHeadJoint); L.myCloneWing = Spr("Clone Wing", L.myCloneWingJoint); L.myCloneTail = Spr("Clone Tail", L.myCloneTailJoint); L.myCloneLegs = Spr("Clone Legs", L.myCloneLegsJoint);
		L.myCloneEye = Spr("Clone Eye", L.myCloneHead); L.myCloneBeakUpper = Spr("Clone Beak Upper", L.myCloneHead); L.myCloneBeakLower = Spr("Clone Beak Lower", L.myCloneHead);
		L.myCloneSantaHat = Off(Spr("Clone Santa Hat", L.myCloneHead)); L.myCloneShadow = Spr("Clone Shadow", clone); L.myCloneShield = Off(Spr("Clone Shield", clone));
		// Bubbles stay under the bird but start off. The slow effect is a UI element on the main
		// canvas, not under the bird, with its own Canvas disabled.
		L.bubbles = Off(PS("Bubbles", leaf)); L.slowEffect = UI("Slow Effect", canvas, null, typeof(Canvas), typeof(CanvasGroup), typeof(Image)); C<Canvas>(L.slowEffect).enabled = false;
		L.windEffectUp = Spr("Wind Up", leaf); L.windEffectDown = Spr("Wind Down", leaf);
		// The four water drops are sprites under Particle Effects rather than under the bird.
		L.waterDrops = new GameObject[4]; for (int i = 0; i < 4; i++) L.waterDrops[i] = Spr("Water Drop " + i, particleFx);
		var speech = Root("Speech Bubble", null, typeof(SpeechBubble));
		C<SpeechBubble>(speech).text = C<TextMeshPro>(Tmp("Speech Text", speech)); Spr("Speech Arrow", speech);
		L.speechBubble = speech; L.tutorialSpeechBubble = tutorialSpeech; L.plusText = plusText; L.directive = directive;
		L.mountainRows = mountainRows; L.treeRows = treeRows; L.fishes = fishes; L.treeSounds = Clips(2); L.rockSound = new AudioClip(); L.christmasBellSound = new AudioClip();
		L.grassParticles = grassParticles; L.treeParticles = treeParticles; L.feathers = feathers; L.inWaterBubbles = inWaterBubbles; L.ground = ground;
		L.explosion = explosionP; L.bigExplosion = bigExplosionP; L.splash = splashP; L.circleParticles = circleParticlesP;
		L.powerUpBar = powerUpBar; L.powerUpSprite = powerUpSprite; L.powerUpSprites = Sprites(16);
		L.birdColors = new Color[] { Col(255, 240, 110), Col(255, 75, 75) };
		L.yellowCircleInstance = circle;
		// Each template gets a type number, which also decides in CirclePrefab whether it gets a
		// Count text.
		L.redCircleInstance = CirclePrefab("Red Circle", 1, Col(255, 75, 75));
		L.doubleCircleInstance = CirclePrefab("Double Circle", 3, Col(255, 200, 80));
		L.redGuidedCircleInstance = CirclePrefab("Red Guided Circle", 4, Col(255, 75, 75));
		L.blackCircleInstance = CirclePrefab("Black Circle", 5, Col(40, 40, 40));
		L.goldCircleInstance = CirclePrefab("Gold Circle", 2, Col(255, 215, 0));
		L.longCircleInstance = CirclePrefab("Long Circle", 11, Col(140, 230, 140));
		L.shortCircleInstance = CirclePrefab("Short Circle", 21, Col(230, 140, 140));
		L.slowCircleInstance = CirclePrefab("Slow Circle", 12, Col(140, 200, 255));
		L.fastCircleInstance = CirclePrefab("Fast Circle", 22, Col(255, 160, 60));
		L.magnetCircleInstance = CirclePrefab("Magnet Circle", 13, Col(200, 120, 255));
		L.multiplyCircleInstance = CirclePrefab("Multiply Circle", 14, Col(255, 120, 200));
		L.bombCircleInstance = CirclePrefab("Bomb Circle", 15, Col(60, 60, 60));
		L.windCircleInstance = CirclePrefab("Wind Circle", 23, Col(220, 240, 255));
		L.iceCircleInstance = CirclePrefab("Ice Circle", 16, Col(180, 230, 255));
		L.pointCircleInstance = CirclePrefab("Point Circle", 17, Col(255, 250, 200));
		L.shieldCircleInstance = CirclePrefab("Shield Circle", 18, Col(120, 255, 200));
		// Edge arrow: a child of the bird (it follows its parent), at the height of the bird's body or its wrap-around clone.
		var ind = Spr("Indicator", leaf, null, typeof(Indicator));
		C<Indicator>(ind).leafLeft = body; C<Indicator>(ind).leafRight = clone;
		// Applied after every child and the indicator exist; the bird leaves the queue and is
		// still inactive after Wake.
		Off(leaf);

		// Ground is linked to the bird and the Circle Of Death once both exist.
		var gr = C<Ground>(ground); gr.circleOfDeath = circleOfDeath; gr.leaf = leaf;

		// ---- UI
		var toast = Panel("Toast", canvas, typeof(Toast), "Toast");
		var ts = C<Toast>(toast); ts.background = C<Image>(Img("Toast Background", toast)); ts.text = C<TextMeshProUGUI>(Txt("Toast Text", toast, ""));
		// The yes and no buttons and the trial bird are children, so Off deactivates them
		// directly.
		ts.yesButton = Off(ToastButton("Toast Yes", toast, true)); ts.noButton = Off(ToastButton("Toast No", toast, false)); ts.bird = Off(TrialBird("Toast Bird", toast));
		var rankToast = Panel("Rank Toast", canvas, typeof(ToastRankUp), "ToastRankUp"); var rts = C<ToastRankUp>(rankToast);
		rts.background = C<Image>(Img("Rank Toast Background", rankToast)); rts.text = C<TextMeshProUGUI>(Txt("Rank Toast Text", rankToast, ""));

		// Built before the other panels, because the in-game, main menu, shop, daily bonus and
		// coin panels each pass it to their coin buttons.
		var earn = BuildPanelEarnBonus(canvas);
		var inGame = BuildPanelInGame(canvas, leaf, ground, water, circleOfDeath, L, earn);
		var mainMenu = BuildPanelMainMenu(canvas, leaf, earn);
		var pause = BuildPanelPause(canvas);
		var rate = BuildPanelRate(canvas);
		var shop = BuildPanelShop(canvas, leaf, earn);
		// Added to the main menu's Menu only once both panels exist, since its handler switches
		// from one to the other.
		AnimParts(Btn("Button Shop", C<PanelMainMenu>(mainMenu).menu, () => { C<PanelMainMenu>(mainMenu).SetStatus(false); C<PanelShop>(shop).SetStatus(true); }, null, typeof(ButtonAnimate)));
		var about = Panel("Panel About", canvas, typeof(PanelAbout)); Img("Background", about, "ColoredBackground");
		C<PanelAbout>(about).aboutText = Txt("About Text", about, "A paper bird over the water.");
		// Labels drop the first 15 characters, "Button Credits ", so "Button Credits Apps" reads
		// APPS; types 0 to 3 follow call order.
		CreditButton("Button Credits Facebook", about, 0); CreditButton("Button Credits Twitter", about, 1); CreditButton("Button Credits Apps", about, 2); CreditButton("Button Credits Support", about, 3);
		Btn("Button About Back", about, () => { C<PanelAbout>(about).SetStatus(false); C<PanelMainMenu>(mainMenu).SetStatus(true); });
		var gift = BuildPanelGift(canvas, mainMenu);
		var daily = BuildPanelDailyBonus(canvas, earn);
		// The tutorial canvas is switched off here, before Wake, unlike the panels hidden at the
		// end.
		var tutorial = Panel("Panel Tutorial", canvas, typeof(PanelTutorial), "PanelTutorial", typeof(Animator));
		C<PanelTutorial>(tutorial).myScreen = Img("Phone Screen", tutorial); C<Canvas>(tutorial).enabled = false;
		var announcement = Panel("Panel Announcement", canvas, typeof(PanelAnnouncement));
		Txt("Announcement Text", announcement, "What's new: bird specialties, Timer and Hazard modes.");
		// Its ButtonSkip receives the pause panel further down, among the cross-panel references.
		var annOk = Btn("Button Announcement OK", announcement, () => { C<PanelAnnouncement>(announcement).SetStatus(false); C<PanelMainMenu>(mainMenu).SetStatus(true); }, null, typeof(ButtonSkip));
		var skip = C<ButtonSkip>(annOk); skip.tweenSprite = true; skip.buttonBackground = Img("Background", annOk); skip.buttonText = Txt("Label", annOk, "OK");
		var donation = BuildPanelDonation(canvas, mainMenu);
		var rewind = Panel("Panel Rewind", canvas, typeof(PanelRewind));
		C<PanelRewind>(rewind).timer = Img("Rewind Timer", rewind); C<PanelRewind>(rewind).ground = ground;
		Btn("Button Rewind", rewind, () => DataScript.instance.ShowAd("Rewind"));
		Btn("Button Rewind No", rewind, () => C<PanelRewind>(rewind).SetStatus(false));
		L.panelRewind = rewind;
		BuildPanelCoin(canvas, earn);
		BuildMultiplayerUI(canvas);
		var extras = Panel("Panel Extras", canvas, typeof(PanelToggle), "PanelExtras");
		// The toggle button sits on the main canvas, outside the Extras panel it switches.
		C<PanelToggle>(extras).myButton = Btn("Button Extras", canvas, () => C<PanelToggle>(extras).SwitchPanel());
		Btn("Button Sound", extras, null, null, typeof(ButtonSound));
		// Button Sound is the first child of Extras, because Panel adds only components;
		// Child(extras, 0) depends on that order.
		var bs = C<ButtonSound>(Child(extras, 0)); bs.sound = Img("Sound Icon", bs.gameObject); bs.soundOn = Img("Sound On Icon", bs.gameObject);
		C<Button>(bs.gameObject).onClick.AddListener(() => bs.ToggleAudio());
		AnimParts(Btn("Button About", extras, () => { C<PanelMainMenu>(mainMenu).SetStatus(false); C<PanelAbout>(about).SetStatus(true); }, null, typeof(ButtonAnimate)));
		AnimParts(Btn("Button Donation", extras, () => { C<PanelMainMenu>(mainMenu).SetStatus(false); C<PanelDonation>(donation).SetStatus(true); }, null, typeof(ButtonAnimate)));
		AnimParts(Btn("Button Gift", extras, () => { C<PanelMainMenu>(mainMenu).SetStatus(false); C<PanelGift>(gift).SetStatus(true); }, null, typeof(ButtonAnimate)));
		// The old paint shop: paint pixels of the skin texture (a quad with a MeshCollider).
		var old = Panel("Panel Shop Old", canvas, typeof(PanelShopOld)); var po = C<PanelShopOld>(old);
		// Leaf Texture is an inactive root with a MeshCollider; its material is given a new 64 by
		// 64 texture.
		po.leafTexture = Off(At(Spr("Leaf Texture", null, null, typeof(MeshCollider)), 0, 0, 0));
		C<SpriteRenderer>(po.leafTexture).material.mainTexture = new Texture2D(64, 64); po.leafSprite = new Sprite();
		string[] paints = { "VANILLA", "CYAN", "OCEAN", "LAVENDER", "CRIMSON" };
		po.images = new GameObject[paints.Length];
		// c is declared inside the loop body, so each paint button's handler keeps its own colour
		// name; each button gets a Selected image child.
		for (int i = 0; i < paints.Length; i++) { string c = paints[i]; var pb = Btn("Button Paint " + c, old, () => po.SetColor(c)); po.images[i] = Img("Selected", pb); }
		Btn("Button Paint Shop Back", old, () => { po.SetUIStatus(false); C<PanelMainMenu>(mainMenu).SetStatus(true); });
		AnimParts(Btn("Button Paint Shop", extras, () => { C<PanelMainMenu>(mainMenu).SetStatus(false); po.SetUIStatus(true); }, null, typeof(ButtonAnimate)));
		var share = Root("ShareCamera", null, typeof(Camera), typeof(ShareCamera));
		// Searches the in-game panel depth-first for the share button built in BuildPanelInGame.
		C<ShareCamera>(share).buttonShare = C<ButtonShare>(FindIn(inGame, "Button Share"));
		// A child of the main canvas with its own Canvas, which is switched off with the other
		// panels after Wake.
		var polaroid = UI("Share Image", canvas, "ShareImage", typeof(Canvas), typeof(GraphicRaycaster), typeof(RawImage));

		// ---- references across panels
		C<ButtonRestart>(FindIn(inGame, "Button Restart")).panelMainMenu = mainMenu;
		skip.panelPauseObj = pause;
		// Banners other than the trial one hold only Button Bonus, so FindIn returns null for the
		// other two names and the null check skips them; the trial banner has all three.
		foreach (var name in new[] { "Offer Banner 1", "Offer Banner 2", "Offer Banner Trial", "Offer Banner Basic", "Offer Banner Double" })
			foreach (var bb in new[] { "Button Bonus", "Button Bonus 2", "Button Bonus 3" })
			{ var b = FindIn(FindIn(inGame, name), bb); if (b != null) C<ButtonBonus>(b).shareButton = C<PanelInGame>(inGame).shareButton; }

		// ---- camera references
		mc.myCanvas = canvas; mc.myEventSystem = eventSystem; mc.sunRays = sunRays; mc.particleCam = particleCam; mc.cloudScreen = cloudScreen;
		mc.panelPause = pause; mc.panelRate = rate; mc.panelShop = shop; mc.panelAbout = about; mc.panelGift = gift; mc.panelDailyBonus = daily;
		mc.panelEarnBonus = earn; mc.panelMainMenu = mainMenu; mc.panelInGame = inGame; mc.panelTutorial = tutorial; mc.panelAnnouncement = announcement; mc.panelDonation = donation;
		mc.redCircle = L.redCircleInstance; mc.leaf = leaf; mc.water = water; mc.waterStatic = waterStatic; mc.ground = ground; mc.leaves = leaves;
		mc.toast = toast; mc.rankToast = rankToast;
		// DataScript.instance belongs to the Data object built in the Start scene; this builder
		// makes no Data root of its own.
		DataScript.instance.shareCamera = share;
		Wake();
		// Panels that start hidden (their canvases off until SetStatus shows them).
		foreach (var p in new[] { pause, rate, shop, about, gift, daily, earn, announcement, donation, rewind, toast, rankToast, polaroid, old, mainMenu, inGame, C<PanelInGame>(inGame).gameOverPanel, extras, FindIn(canvas, "GPGS Panel") })
			C<Canvas>(p).enabled = false;
		// share is no longer queued, so Off deactivates it directly after Wake has switched it on
		// once.
		Off(share);
	}

	/// <summary>
	/// Each circle template is a sprite tagged Circle with a CircleCollider2D and a Circle script,
	/// a Glow child, and inactive Ice and Warning children, and is then taken out of the queue.
	/// Only types 3 to 5 get a Count text: the Double, Red Guided and Black circles do, while the
	/// Gold circle, type 2, does not.
	/// </summary>
	static GameObject CirclePrefab(string name, int type, Color color)
	{
		var c = Spr(name, null, "Circle", typeof(CircleCollider2D), typeof(Circle));
		C<SpriteRenderer>(c).color = color;
		var s = C<Circle>(c); s.type = type; s.orgSprite = new Sprite();
		s.glow = Spr("Glow", c); s.ice = Off(Spr("Ice", c)); s.myWarning = Off(Spr("Warning", c));
		if (type >= 3 && type <= 5) s.myText = Tmp("Count", c, "");
		return Prefab(c);
	}

	static GameObject ToastButton(string name, GameObject parent, bool yes)
	{
		// intent is 3 for both buttons and yes tells them apart; the click listener is added here
		// because Btn was given none.
		var b = Btn(name, parent, null, null, typeof(ButtonToast)); var t = C<ButtonToast>(b); t.yes = yes; t.intent = 3; t.tweenSprite = true;
		t.buttonBackground = Img("Background", b); t.buttonImage = Txt("Label", b, yes ? "YES" : "NO");
		C<Button>(b).onClick.AddListener(() => t.OnClick());
		return b;
	}

	// A bird drawn in the UI from its eight parts (BirdTrial shows a bird by id).
	static GameObject TrialBird(string name, GameObject parent)
	{
		// The Image parts follow the same order as the opponent template's parts: Body first, Eye
		// last.
		var b = UI(name, parent, null, typeof(Animator), typeof(BirdTrial));
		string[] parts = { "Body", "Head", "Wing", "Tail", "Beak Upper", "Beak Lower", "Legs", "Eye" };
		var imgs = new Image[parts.Length];
		for (int i = 0; i < parts.Length; i++) imgs[i] = C<Image>(Img(parts[i], b));
		C<BirdTrial>(b).parts = imgs;
		return b;
	}

	// Parts every hover-animated button has: background image, image/label, extra image.
	static GameObject AnimParts(GameObject b) { AnimParts(C<ButtonAnimate>(b)); return b; }
	/// <summary>
	/// Adds three image children, Background, Icon and Extra, and sets the hover scale to 0.75 and
	/// 0.85 on every button it is used for.
	/// </summary>
	static void AnimParts(ButtonAnimate a)
	{
		a.buttonBackground = Img("Background", a.gameObject); a.buttonImage = Img("Icon", a.gameObject); a.buttonExtraImage = Img("Extra", a.gameObject);
		a.scaleFrom = 0.75f; a.scaleTo = 0.85f;
	}

	static void CreditButton(string name, GameObject parent, int type)
	{
		var b = Btn(name, parent, null, null, typeof(ButtonCredits)); var c = C<ButtonCredits>(b);
		c.type = type; c.buttonBackground = Img("Background", b); c.buttonImage = Txt("Label", b, name.Substring(15).ToUpper());
		C<Button>(b).onClick.AddListener(() => c.OnClick());
	}

	// Coin counter button: text (tag CoinText, parent = this ButtonCoin), image, change text,
	// double-coin badge, rays, particles, promotion bubble.
	static GameObject CoinButton(string name, GameObject parent, GameObject earn, bool inGame)
	{
		// earn is the panel the button opens; inGame is true only for the copy in the game-over
		// panel. The Coin Text, Coin Image and Coin Earned Text children carry their own tags, and
		// the badge, particles and bubble start inactive.
		var b = Btn(name, parent, null, null, typeof(ButtonCoin)); var c = C<ButtonCoin>(b);
		c.panelEarnBonus = earn; c.panelInGameCoinButton = inGame; c.scaleFrom = 0.65f; c.scaleTo = 0.7f;
		c.buttonBackground = Img("Background", b); c.buttonImage = Txt("Label", b, "+"); c.buttonExtraImage = Img("Extra", b); c.buttonExtraImage2 = Img("Extra 2", b);
		c.coinText = Txt("Coin Text", b, "0", "CoinText"); c.coinImage = Img("Coin Image", b, "CoinImage"); c.coinEarnedText = Txt("Coin Earned Text", b, "", "CoinEarnedText");
		var badge = Off(Img("Double Coin Badge", b)); c.doubleCoinTimerText = Txt("Double Coin Timer", badge, "");
		c.rays = Img("Rays", b, null, typeof(Canvas), typeof(CanvasGroup)); c.coinParticles = Off(PS("Coin Particles", b));
		c.bubble = Off(Img("Coin Bubble", b, "PromotionBubble")); Txt("Bubble Text", c.bubble, "Earn <b>coins!</b>");
		C<Button>(b).onClick.AddListener(() => c.OnClick());
		return b;
	}

	/// <summary>
	/// Reuses the coin button's text and image as the panel's own coinText and coinImage, while its
	/// rays, particles, background and bubble are separate objects.
	/// </summary>
	static GameObject BuildPanelCoin(GameObject canvas, GameObject earn)
	{
		var p = Panel("Panel Coin", canvas, typeof(PanelCoin), "PanelCoin"); var pc = C<PanelCoin>(p);
		pc.coinButton = CoinButton("Button Coin", p, earn, false);
		var cb = C<ButtonCoin>(pc.coinButton);
		pc.coinText = cb.coinText; pc.coinImage = cb.coinImage; pc.rays = Img("Panel Coin Rays", p, null, typeof(Canvas), typeof(CanvasGroup));
		pc.coinParticles = Off(PS("Panel Coin Particles", p)); pc.coinBackground = Img("Coin Background", p);
		pc.bubble = Off(Img("Panel Coin Bubble", p, "PromotionBubble"));
		return p;
	}

	/// <summary>
	/// Needs the Leaf already built, since it hands the Leaf its score, timer and My Score texts;
	/// the game-over panel is a nested Panel with no script.
	/// </summary>
	static GameObject BuildPanelInGame(GameObject canvas, GameObject leaf, GameObject ground, GameObject water, GameObject circleOfDeath, Leaf L, GameObject earn)
	{
		var p = Panel("Panel In Game", canvas, typeof(PanelInGame)); var s = C<PanelInGame>(p);
		s.water = water; s.circleOfDeath = circleOfDeath;
		s.scoreText = Txt("Score Text", p, "", "ScoreText");
		// Only the timer's text component is disabled; its object stays active.
		var timer = Txt("Timer Text", p, "", "TimerText"); C<TextMeshProUGUI>(timer).enabled = false;
		L.scoreText = s.scoreText; L.timerText = timer; L.myScore = Txt("My Score", p, "");
		Txt("Opponent Score", p, "", "OpponentScore");
		s.gameOverPanel = Panel("Game Over Panel", p, null);
		var go = s.gameOverPanel;
		s.gameOverText = Txt("Game Over", go, "GAME OVER");
		s.gameOverScoreText = Txt("Game Over Score", go, ""); s.gameOverBestText = Txt("Game Over Best", go, "");
		// The badge, its text and its shine all start with their components disabled, and Ground
		// gets the badge and text.
		var badge = s.bestBadge = Img("Best Badge", go); C<Image>(badge).enabled = false;
		var bestText = Txt("Best Text", badge, ""); C<TextMeshProUGUI>(bestText).enabled = false;
		var badgeShine = Img("Best Badge Shine", badge); C<Image>(badgeShine).enabled = false;
		var gr = C<Ground>(ground); gr.bestBadge = badge; gr.bestText = bestText;
		s.coinIndicator = CoinButton("Button Coin In Game", go, earn, true);
		s.birdBubble = Off(Img("Bird Bubble In Game", go, "PromotionBubble"));
		var shareB = s.shareButton = Btn("Button Share", go, null, null, typeof(ButtonAnimate), typeof(ButtonShare)); AnimParts(C<ButtonAnimate>(shareB));
		// One click runs OnClick and then TakePicture, in that order.
		C<Button>(shareB).onClick.AddListener(() => { C<ButtonShare>(shareB).OnClick(); C<ButtonShare>(shareB).TakePicture(); });
		var restart = Btn("Button Restart", go, null, null, typeof(ButtonRestart)); var r = C<ButtonRestart>(restart);
		r.background = Img("Background", restart); r.text = Txt("Label", restart, "CONTINUE"); r.icon = Img("Icon", restart);
		C<Button>(restart).onClick.AddListener(() => r.OnClick());
		// Camera.main is looked up when the button is clicked, not when it is built.
		var menuB = s.backButtonGameOver = Btn("Button Main Menu", go, () => Camera.main.GetComponent<MainCamera>().BackToMainMenu(), null, typeof(ButtonAnimate)); AnimParts(C<ButtonAnimate>(menuB));
		s.backButton = Btn("Button Back", p, () => Camera.main.GetComponent<MainCamera>().HitBackButton(), null, typeof(ButtonAnimate)); AnimParts(C<ButtonAnimate>(s.backButton));
		s.bonusTag = Img("Bonus Tag", go);
		s.tip = Off(Txt("Tip", go, "", null, typeof(Tip)));
		C<Tip>(s.tip).text = C<TextMeshProUGUI>(s.tip);
		C<Tip>(s.tip).tips = new[] { "Tip: touch the <b>left</b> or <b>right</b> side to steer.", "Tip: dive into the water to <b>slow down</b>.", "Tip: catch circles in a row for a <b>combo</b>.", "Tip: <b>red</b> circles end the round." };
		s.offerBanner1 = Banner("Offer Banner 1", go, 1, restart, leaf);
		s.offerBanner2 = Banner("Offer Banner 2", go, 2, restart, leaf);
		s.offerBannerTrial = Banner("Offer Banner Trial", go, 1, restart, leaf, true);
		s.offerBannerBasic = Banner("Offer Banner Basic", go, 1, restart, leaf);
		s.offerBannerDouble = Banner("Offer Banner Double", go, 1, restart, leaf);
		// Banners 1 and 2 point at each other.
		C<OfferBanner>(s.offerBanner1).otherBanner = s.offerBanner2; C<OfferBanner>(s.offerBanner2).otherBanner = s.offerBanner1;
		// Only three banners get a type here; the basic and double buttons get a bonusIndex equal
		// to their banner's type, while the trial buttons got 7 inside Banner.
		C<OfferBanner>(s.offerBannerBasic).type = 8; C<OfferBanner>(s.offerBannerDouble).type = 10; C<OfferBanner>(s.offerBannerTrial).type = 7;
		C<ButtonBonus>(C<OfferBanner>(s.offerBannerBasic).button1).bonusIndex = 8; C<ButtonBonus>(C<OfferBanner>(s.offerBannerDouble).button1).bonusIndex = 10;
		// The basic banner's price label and icon are its button's own (ButtonBonus 8 reads "UNLOCK"/"SELECT" from its label).
		var basicButton = C<ButtonBonus>(C<OfferBanner>(s.offerBannerBasic).button1); C<OfferBanner>(s.offerBannerBasic).textPrice = basicButton.text; C<OfferBanner>(s.offerBannerBasic).offerIcon = basicButton.coinImage;
		// Rank toast, tutorial text sit on the canvas; the rewind offer is found through the Leaf.
		C<CanvasGroup>(go).alpha = 0;
		return p;
	}

	// Offer banner: Image + OfferBanner; text, price, icon, glare, bonus button(s).
	static GameObject Banner(string name, GameObject parent, int offerIndex, GameObject restart, GameObject leaf, bool trial = false)
	{
		// Banners start inactive and are children, so Off deactivates them directly. A trial
		// banner holds three bonus buttons under a Trial Birds holder, all with bonusIndex 7; any
		// other banner holds one, left at its default bonusIndex.
		var b = Off(Img(name, parent, null, typeof(OfferBanner))); var o = C<OfferBanner>(b);
		o.offerIndex = (sbyte)offerIndex;
		o.text = Txt("Text", b, "", null, typeof(ContentSizeFitter)); o.textPrice = Txt("Price", b, "");
		o.offerIcon = Img("Offer Icon", b); o.glare = Img("Glare", b);
		o.lockSprite = new Sprite(); o.coinSprite = new Sprite(); o.watchSprite = new Sprite();
		if (!trial) o.button1 = BonusButton("Button Bonus", b, restart, leaf);
		else
		{
			var birds = UI("Trial Birds", b);
			o.button1 = BonusButton("Button Bonus", birds, restart, leaf); o.button2 = BonusButton("Button Bonus 2", birds, restart, leaf); o.button3 = BonusButton("Button Bonus 3", birds, restart, leaf);
			foreach (var bb in new[] { o.button1, o.button2, o.button3 }) C<ButtonBonus>(bb).bonusIndex = 7;
		}
		return b;
	}

	static GameObject BonusButton(string name, GameObject parent, GameObject restart, GameObject leaf)
	{
		// Each bonus button has its own trial bird and points at the player's bird and the restart
		// button; its click calls the script's OnClick.
		var b = Btn(name, parent, null, null, typeof(ButtonBonus)); var s = C<ButtonBonus>(b);
		s.background = Img("Background", b); s.arrow = Img("Arrow", b); s.text = Txt("Label", b, ""); s.image = Img("Image", b); s.coinImage = Img("Coin Image", b);
		s.trialBird = TrialBird("Trial Bird", b); s.bird = leaf; s.buttonRestart = restart;
		C<Button>(b).onClick.AddListener(() => s.OnClick());
		return b;
	}

	static GameObject BuildPanelMainMenu(GameObject canvas, GameObject leaf, GameObject earn)
	{
		var p = Panel("Panel Main Menu", canvas, typeof(PanelMainMenu), "PanelMainMenu"); var m = C<PanelMainMenu>(p);
		m.logo = Img("Logo", p);
		m.logoText = UI("Logo Text", m.logo, null, typeof(AudioSource), typeof(OpenUpScript)); C<OpenUpScript>(m.logoText).pops = Clips(4);
		string title = "CIRCLECATCHER";
		// One CharButton per letter of the 13-letter title. index is the letter's position,
		// popIndex cycles 0 to 3, and pitchIndex rises by 0.05, from 1 for the first letter to 1.6
		// for the thirteenth. Repeated letters give children with the same name.
		for (int i = 0; i < title.Length; i++) { var ch = Txt("Char " + title[i], m.logoText, title.Substring(i, 1), null, typeof(CharButton)); var cb = C<CharButton>(ch); cb.index = (sbyte)i; cb.popIndex = (sbyte)(i % 4); cb.pitchIndex = 1 + i * 0.05f; }
		m.menu = UI("Menu", p, null, typeof(CanvasGroup));
		m.info = Txt("Info", p, "", "Info", typeof(Info));
		Img("Glow", p, "Glow"); Img("Glow Back", p, "Glow");
		// Its handler calls SetSinglePlayerMenu(false), the counterpart of the Play button's
		// SetSinglePlayerMenu(true).
		m.backButton = Off(Btn("Button Back Menu", p, () => m.SetSinglePlayerMenu(false), null, typeof(CanvasGroup)));
		m.coinIndicator = CoinButton("Button Coin Menu", p, earn, false);
		m.birdBubble = Off(Img("Bird Bubble", p, "PromotionBubble")); Txt("Bubble Text", m.birdBubble, "New <b>birds!</b>");
		m.gpgsBubble = Off(Img("GPGS Bubble", p, "PromotionBubble")); Txt("Bubble Text", m.gpgsBubble, "", "ColoredText");
		m.donationBubble = Off(Img("Donation Bubble", p, "PromotionBubble")); Txt("Bubble Text", m.donationBubble, "Help <b>birds!</b>");
		m.mainMenuBird = UI("Main Menu Bird", p);
		// The body carries the Animator, sound and MainMenuBird scripts, with a Hair particle
		// system child.
		var mbBody = UI("Main Menu Bird Body", m.mainMenuBird, null, typeof(Image), typeof(Animator), typeof(AudioSource), typeof(BirdSound), typeof(MainMenuBird));
		C<MainMenuBird>(mbBody).hair = PS("Hair", mbBody);
		// Its animator: landing and flapping end on the title perch (where a tap flaps again).
		C<Animator>(mbBody).exits["LandOnTitle"] = new KeyValuePair<string, float>("IdleOnTitle", 1f);
		C<Animator>(mbBody).exits["FlapOnTitle"] = new KeyValuePair<string, float>("IdleOnTitle", 0.5f);
		Btn("Button Main Menu Bird", m.mainMenuBird, () => m.MainMenuBirdFlap());
		m.mainMenuBirdBody = mbBody; m.mainMenuBirdHead = Img("Head", mbBody); m.mainMenuBirdWing = Img("Wing", mbBody); m.mainMenuBirdTail = Img("Tail", mbBody);
		m.mainMenuBirdLegs = Img("Legs", mbBody); m.mainMenuBirdEye = Img("Eye", mbBody); m.mainMenuBirdBeakUpper = Img("Beak Upper", mbBody); m.mainMenuBirdBeakLower = Img("Beak Lower", mbBody);
		m.mainMenuBirdSantaHat = Off(Img("Santa Hat", mbBody));
		// The opponent copy starts inactive, with parts named like the player's but under its own
		// body.
		m.opponentBird = Off(UI("Opponent Bird", p));
		var obBody = UI("Opponent Bird Body", m.opponentBird, null, typeof(Image), typeof(Animator));
		m.mainMenuBirdBodyOpponent = obBody; m.mainMenuBirdHeadOpponent = Img("Head", obBody); m.mainMenuBirdWingOpponent = Img("Wing", obBody); m.mainMenuBirdTailOpponent = Img("Tail", obBody);
		m.mainMenuBirdLegsOpponent = Img("Legs", obBody); m.mainMenuBirdEyeOpponent = Img("Eye", obBody); m.mainMenuBirdBeakUpperOpponent = Img("Beak Upper", obBody); m.mainMenuBirdBeakLowerOpponent = Img("Beak Lower", obBody);
		m.mainMenuBirdSantaHatOpponent = Off(Img("Santa Hat", obBody));
		m.poops = new GameObject[3]; for (int i = 0; i < 3; i++) m.poops[i] = Off(Img("Poop " + i, p));
		m.newPoop = Off(Img("New Poop", p));
		m.iosLeaderboardSprite = new Sprite(); m.iosAchievementSprite = new Sprite();

		// Main buttons (in "Menu"): single player (opens the mode picker), multiplayer, quests,
		// achievements, leaderboards, shop.
		var sp = m.singlePlayerButton = Btn("Button Single Player", m.menu, () => m.SetSinglePlayerMenu(true), null, typeof(ButtonSinglePlayer));
		var sps = C<ButtonSinglePlayer>(sp); sps.leaf = leaf; sps.buttonBackground = Img("Background", sp); sps.buttonImage = Txt("Label", sp, "PLAY"); sps.buttonExtraImage = Img("Extra", sp); sps.scaleFrom = 0.65f; sps.scaleTo = 0.75f;
		var mp = m.multiplayerButton = Btn("Button Multiplayer", m.menu, null, null, typeof(ButtonMultiplayer));
		var mps = C<ButtonMultiplayer>(mp); mps.buttonBackground = Img("Background", mp); mps.buttonImage = Txt("Label", mp, "MULTIPLAYER"); mps.buttonExtraImage = Img("Extra", mp); mps.lockedText = Txt("Locked Text", mp, ""); mps.scaleFrom = 0.65f; mps.scaleTo = 0.75f;
		C<Button>(mp).onClick.AddListener(() => mps.OnClick());
		var q = m.questsButton = Btn("Button Quests", m.menu, null, null, typeof(ButtonQuest)); var qs = C<ButtonQuest>(q); qs.buttonBackground = Img("Background", q); qs.buttonImage = Img("Icon", q);
		C<Button>(q).onClick.AddListener(() => qs.OnClick());
		var a = m.achievementsButton = Btn("Button Achievements", m.menu, null, null, typeof(ButtonAchievement)); var acs = C<ButtonAchievement>(a); acs.buttonBackground = Img("Background", a); acs.buttonImage = Img("Icon", a);
		C<Button>(a).onClick.AddListener(() => acs.OnClick());
		var lb = m.leaderboardsButton = Btn("Button Leaderboards", m.menu, null, null, typeof(ButtonLeaderboard)); var lbs = C<ButtonLeaderboard>(lb); lbs.buttonBackground = Img("Background", lb); lbs.buttonImage = Img("Icon", lb);
		C<Button>(lb).onClick.AddListener(() => lbs.OnClick());
		var quit = Btn("Button Quit", m.menu, null, null, typeof(ButtonQuit)); C<Button>(quit).onClick.AddListener(() => C<ButtonQuit>(quit).QuitGame());

		// The mode picker: Classic, Timer, Hazard, Calm (Free). Each starts a round.
		m.singlePlayerMenu = Off(UI("Single Player Menu", p, null, typeof(CanvasGroup)));
		m.classicButton = ModeButton("Button Classic", m, 0, true);
		m.timerButton = ModeButton("Button Timer", m, 1, false);
		m.hazardButton = ModeButton("Button Hazard", m, 2, false);
		m.freeButton = ModeButton("Button Calm", m, 3, false);
		return p;
	}

	// Mode button: child 1 is its label; a click starts a round of that mode (what the mode
	// button's onClick list does: hide the menu, mark the round tapped, start, show the in-game panel).
	static GameObject ModeButton(string name, PanelMainMenu m, int index, bool classic)
	{
		// Labels drop the first seven characters, "Button ", so "Button Hazard" reads HAZARD and
		// its text is "Hazard mode"; the description starts scaled to 0.
		var b = Btn(name, m.singlePlayerMenu, null, null, typeof(ButtonMode)); var s = C<ButtonMode>(b);
		s.classicModeButton = classic; s.scaleFrom = 0.75f; s.scaleTo = 0.8f;
		s.buttonBackground = Img("Background", b); s.buttonImage = Txt("Label", b, name.Substring(7).ToUpper()); s.buttonExtraImage = Img("Extra", b);
		s.description = Scale(Img("Description", b), 0); Txt("Description Text", s.description, "");
		s.myText = name.Substring(7) + " mode"; s.myTextLocked = "Reach <b>50</b> in the previous mode to unlock.";
		// PanelInGame.instance and the Play button's script are looked up at click time; index is
		// 0 to 3 as passed by BuildPanelMainMenu.
		C<Button>(b).onClick.AddListener(() => {
			m.SetStatus(false);
			PanelInGame.instance.Tapped();
			m.singlePlayerButton.GetComponent<ButtonSinglePlayer>().OnClick(index);
			PanelInGame.instance.SetStatus(true);
		});
		return b;
	}

	static GameObject BuildPanelPause(GameObject canvas)
	{
		var p = Panel("Panel Pause", canvas, typeof(PanelPauseGame), "PanelPauseGame"); var s = C<PanelPauseGame>(p);
		Img("Pause Tint", p);
		s.dialog = UI("Dialog", p, null, typeof(CanvasGroup));
		s.quitText = Txt("Quit Text", s.dialog, "");
		// Yes and No are text objects with a Button component but no Image.
		s.buttonYes = Txt("Button Yes", s.dialog, "YES", null, typeof(Button)); C<Button>(s.buttonYes).onClick.AddListener(() => s.OnClickYes());
		s.buttonNo = Txt("Button No", s.dialog, "NO", null, typeof(Button)); C<Button>(s.buttonNo).onClick.AddListener(() => s.OnClickNo());
		var settings = s.settings = UI("Settings", p, null, typeof(CanvasGroup), typeof(PanelSettings)); var ps = C<PanelSettings>(settings);
		C<CanvasGroup>(settings).alpha = 0;
		// The volume slider runs from 0 to 5 in whole steps; the host's set command writes its
		// value.
		ps.slider = UI("Volume Slider", settings, null, typeof(Slider)).GetComponent<Slider>(); ps.slider.minValue = 0; ps.slider.maxValue = 5; ps.slider.wholeNumbers = true;
		ps.controlText = SettingButton("Button Controls", settings, () => ps.OnPressControlButton());
		ps.holidayModeText = SettingButton("Button Holiday Mode", settings, () => ps.OnPressHolidayButton());
		ps.birdSpecialtiesText = SettingButton("Button Bird Specialties", settings, () => ps.OnPressSpecialtyButton());
		ps.effectsText = SettingButton("Button Effects", settings, () => ps.OnPressEffectsButton());
		ps.restoreButton = Btn("Button Restore", settings, () => ps.OnPressRestore());
		var bset = s.buttonSettings = Btn("Button Settings", p, null, null, typeof(ButtonSettings)); var bss = C<ButtonSettings>(bset);
		bss.icon = Img("Icon", bset); bss.gear = new Sprite(); bss.backArrow = new Sprite(); bss.buttonBackground = Img("Background", bset); bss.buttonImage = bss.icon; bss.scaleFrom = 0.8f; bss.scaleTo = 0.9f;
		C<Button>(bset).onClick.AddListener(() => { bss.PressButton(); bss.TogglePanel(); });
		return p;
	}
	/// <summary>
	/// Returns the button's Value text child, not the button, so the settings script holds the
	/// texts.
	/// </summary>
	static GameObject SettingButton(string name, GameObject parent, Action onClick) { var b = Btn(name, parent, onClick); return Txt("Value", b, ""); }

	static GameObject BuildPanelRate(GameObject canvas)
	{
		var p = Panel("Panel Rate", canvas, typeof(PanelRateGame)); var s = C<PanelRateGame>(p);
		Img("Rate Tint", p);
		s.rateText = Txt("Rate Text", p, "Do you like the game?");
		var yes = Btn("Button Rate Yes", p, () => s.OnClickYes(), "TintedButton"); s.rateButtonText = Txt("Label", yes, "YES");
		var no = Btn("Button Rate No", p, () => s.OnClickNo(), "TintedButton"); s.noButtonText = Txt("Label", no, "NO");
		// The review bird has a MainMenuBird script and a Hair particle child, like the other menu
		// birds.
		s.bonusTag = Img("Bonus Tag", p); s.reviewBird = UI("Review Bird", p, null, typeof(Image), typeof(Animator), typeof(MainMenuBird));
		C<MainMenuBird>(s.reviewBird).hair = PS("Hair", s.reviewBird);
		s.reviewBubble = Off(Img("Review Bubble", p));
		return p;
	}

	static GameObject BuildPanelShop(GameObject canvas, GameObject leaf, GameObject earn)
	{
		var p = Panel("Panel Shop", canvas, typeof(PanelShop)); var s = C<PanelShop>(p);
		var scroll = s.scrollRectObj = UI("Skin Scroll", p, "SkinScrollPanel", typeof(ScrollRect), typeof(AudioSource), typeof(SkinScrollPanel));
		var content = UI("Content", scroll); var ssp = C<SkinScrollPanel>(scroll);
		ssp.content = C<RectTransform>(content); ssp.spacing = 300f; ssp.birdName = C<TextMeshProUGUI>(Txt("Bird Name", p, ""));
		// Without a DataScript instance it falls back to 26 slots, the number of birds FillData
		// builds.
		var birds = DataScript.instance != null ? DataScript.instance.birds.Length : 26;
		s.birds = new GameObject[birds]; s.shopSantaHats = new GameObject[birds];
		for (int i = 0; i < birds; i++)
		{
			// Slots sit 300 apart in x, matching the scroll panel's spacing: slot 3 is at 900.
			var slot = s.birds[i] = UI("Shop Bird " + i, content); C<RectTransform>(slot).anchoredPosition = new Vector2(i * 300f, 0);
			var fig = UI("Figure", slot, null, typeof(Image), typeof(Animator));
			s.shopSantaHats[i] = Off(Img("Santa Hat", fig));
		}
		// The info button (a grandchild of the scroll panel) recolours on hover; when the hover ends, the scroll panel shows the centred bird's name and state.
		var info = Btn("Button Info", UI("Info Holder", scroll), null, null, typeof(ButtonInfo)); var bi = C<ButtonInfo>(info);
		bi.buttonBackground = Img("Background", info); bi.buttonImage = Img("Icon", info); bi.buttonImage2 = Img("Icon 2", info);
		bi.buttonText1 = Txt("Text 1", info, ""); bi.buttonText2 = Txt("Text 2", info, ""); bi.buttonText3 = Txt("Text 3", info, ""); bi.buttonText4 = Txt("Text 4", info, "");
		bi.scaleFrom = 0.5f; bi.scaleTo = 0.55f;
		s.coinIndicator = CoinButton("Button Coin Shop", p, earn, false);
		var sel = Btn("Button Select Skin", p, null, null, typeof(ButtonSelectSkin)); var ss = C<ButtonSelectSkin>(sel);
		ss.buttonBackground = Img("Background", sel); ss.buttonText = Txt("Label", sel, "SELECT"); ss.buttonImage = Img("Icon", sel); ss.birdGlow = Img("Bird Glow", p);
		ss.scaleFrom = 0.75f; ss.scaleTo = 0.85f; ss.skinScrollRect = scroll; ss.bird = leaf;
		// Select button and scroll panel are linked both ways: the button holds the scroll object
		// and the scroll panel holds the button.
		C<Button>(sel).onClick.AddListener(() => ss.OnClick()); ssp.selectButton = ss;
		Btn("Button Shop Back", p, () => Camera.main.GetComponent<MainCamera>().HitBackButton());
		return p;
	}

	static GameObject BuildPanelGift(GameObject canvas, GameObject mainMenu)
	{
		var p = Panel("Panel Gift", canvas, typeof(PanelGift)); var s = C<PanelGift>(p);
		// Gift Box is a root taken out of the queue, so the box and its physics gift stay inactive
		// after Wake.
		var box = s.giftBox = Off(Root("Gift Box"));
		var g = Spr("Gift", box, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(GiftBox)); var gb = C<GiftBox>(g);
		gb.giftSprite = Spr("Gift Sprite", box); gb.giftRays = Obj("Gift Rays", box);
		for (int i = 0; i < 6; i++) Spr("Ray " + i, gb.giftRays);
		gb.uiGiftName = Txt("Gift Name", p, ""); gb.uiGiftInfo = Txt("Gift Info", p, ""); gb.panelGift = p; gb.panelMainMenu = mainMenu;
		return p;
	}

	static GameObject BuildPanelDailyBonus(GameObject canvas, GameObject earn)
	{
		var p = Panel("Panel Daily Bonus", canvas, typeof(PanelDailyBonus)); var s = C<PanelDailyBonus>(p);
		s.dailyBonusText = Img("Daily Bonus Text", p);
		// Five day images with labels DAY 1 to DAY 5.
		s.day = new GameObject[5]; for (int i = 0; i < 5; i++) { s.day[i] = Img("Day " + (i + 1), p); Txt("Label", s.day[i], "DAY " + (i + 1)); }
		s.coinIndicator = CoinButton("Button Coin Daily", p, earn, false);
		Btn("Button Collect", p, () => s.Collect());
		return p;
	}

	static GameObject BuildPanelEarnBonus(GameObject canvas)
	{
		var p = Panel("Panel Earn Bonus", canvas, typeof(PanelEarnBonus)); var s = C<PanelEarnBonus>(p);
		s.scrollRectObj = UI("Earn Scroll", p, null, typeof(ScrollRect));
		s.header = Img("Header", p);
		s.buttonsRectObj = UI("Earn Buttons", s.scrollRectObj);
		string[] intents = { "watchad", "download", "takeoffer", "like", "follow", "review", "quests", "achievements" };
		// intents and prizes are read by the same index, so they must keep the same length and
		// order; order numbers run from 1 to 8.
		int[] prizes = { 0, 0, 0, 50, 50, 50, 0, 0 };
		s.bonuses = new GameObject[intents.Length];
		for (int i = 0; i < intents.Length; i++)
		{
			string intent = intents[i];
			var b = s.bonuses[i] = Btn("Button Earn " + intent, s.buttonsRectObj, null, null, typeof(ButtonEarnCoin)); var e = C<ButtonEarnCoin>(b);
			e.order = i + 1; e.panelEarnBonus = p; e.coinPrize = prizes[i]; Txt("Label", b, intent.ToUpper());
			// intent is a per-iteration local, so each button passes its own intent string.
			C<Button>(b).onClick.AddListener(() => e.OnClick(intent));
		}
		// This coin button opens its own panel, and earnCoinMenu marks it as the one in the earn
		// menu.
		s.coinIndicator = CoinButton("Button Coin Earn", p, p, false);
		C<ButtonCoin>(s.coinIndicator).earnCoinMenu = true;
		Btn("Button Earn Back", p, () => Camera.main.GetComponent<MainCamera>().HitBackButton());
		return p;
	}

	static GameObject BuildPanelDonation(GameObject canvas, GameObject mainMenu)
	{
		var p = Panel("Panel Donation", canvas, typeof(PanelDonation)); var s = C<PanelDonation>(p);
		// Local helper: a UI bird with image, animator, audio and MainMenuBird, plus a Hair
		// particle child, parented to this panel.
		GameObject Bird(string n) { var b = UI(n, p, null, typeof(Image), typeof(Animator), typeof(AudioSource), typeof(MainMenuBird)); C<MainMenuBird>(b).hair = PS("Hair", b); return b; }
		s.donationBird = Bird("Donation Bird 1"); s.donationBird2 = Bird("Donation Bird 2"); s.donationBird3 = Bird("Donation Bird 3");
		s.donationBubble = Off(Img("Donation Bubble", p));
		s.soundFinch = new AudioClip(); s.soundMacaw = new AudioClip(); s.soundParakeet = new AudioClip();
		// DonationText opens the link of 25 characters (American Bird Conservancy).
		C<RectTransform>(Txt("Donation Text", p, "Help the birds: <link=\"abc\">American Bird Conservancy</link> <link=\"charity\">Charity Navigator</link>", null, typeof(DonationText))).sizeDelta = new Vector2(600, 200);
		// These handlers find the text by name at click time, and GameObject.Find returns it only
		// while it is active.
		s.buttonShare = Btn("Button Donation Share", p, () => C<DonationText>(GameObject.Find("Donation Text")).Share());
		Btn("Button Donate", p, () => C<DonationText>(GameObject.Find("Donation Text")).Donate());
		Btn("Button Charity Navigator", p, () => C<DonationText>(GameObject.Find("Donation Text")).GoToCharityNavigator());
		Btn("Button Donation Back", p, () => Camera.main.GetComponent<MainCamera>().HitBackButton());
		return p;
	}

	// Multiplayer pieces: GPGS panel (PanelToggle) with inbox counter and the three match
	// buttons, avatars, chat, opponent profile.
	static void BuildMultiplayerUI(GameObject canvas)
	{
		var gpgs = Panel("GPGS Panel", canvas, typeof(PanelToggle), "PanelGPGS"); var pt = C<PanelToggle>(gpgs);
		// The GPGS toggle button and its inbox counter sit on the main canvas, outside the panel,
		// whose canvas is hidden at the end of BuildGame.
		pt.myButton = Btn("Button GPGS", canvas, () => pt.SwitchPanel());
		var inbox = Img("Inbox Counter", pt.myButton, null, typeof(InboxCounter)); var ic = C<InboxCounter>(inbox);
		ic.panelGPGS = gpgs; ic.inboxCounterText = Txt("Inbox Count", inbox, "");
		string[] names = { "Button Quick Match", "Button Invite", "Button Inbox" };
		for (int i = 0; i < 3; i++)
		{
			var b = Btn(names[i], gpgs, null, null, typeof(ButtonMultiplayer)); var s = C<ButtonMultiplayer>(b);
			// Types 0, 1 and 2 follow the order of names, and labels drop "Button ", so the first
			// reads QUICK MATCH.
			s.type = i; s.buttonBackground = Img("Background", b); s.buttonImage = Txt("Label", b, names[i].Substring(7).ToUpper()); s.buttonExtraImage = Img("Extra", b); s.lockedText = Txt("Locked Text", b, "");
			s.scaleFrom = 0.65f; s.scaleTo = 0.75f;
			C<Button>(b).onClick.AddListener(() => s.OnClick());
		}
		var myAvatar = Img("My Avatar", canvas, "MyAvatarMask", typeof(Avatar)); var opAvatar = Img("Opponent Avatar", canvas, "OpponentAvatarMask", typeof(Avatar));
		// Both avatars get a disabled Wreath image and inactive Disconnected and Rematch tags.
		foreach (var av in new[] { myAvatar, opAvatar })
		{
			var a = C<Avatar>(av);
			C<Image>(Img("Wreath", av, "Wreath")).enabled = false;
			a.disconnectedTag = Off(Img("Disconnected Tag", av)); a.rematchTag = Off(Img("Rematch Tag", av)); Img("Rematch Tag Image", a.rematchTag);
		}
		var chat = Panel("Panel Chat", canvas, typeof(PanelChat)); var pc = C<PanelChat>(chat);
		var bubble = Img("Chat Bubble", canvas, null, typeof(ChatBubble)); var cb = C<ChatBubble>(bubble);
		// Only the player's bubble is marked mine; each bubble points at its own avatar.
		cb.chatMessage = Txt("Chat Message", bubble, ""); cb.avatar = myAvatar; cb.mine = true; pc.chatBubble = bubble;
		var opBubble = Img("Opponent Chat Bubble", canvas, null, typeof(ChatBubble)); var ocb = C<ChatBubble>(opBubble);
		ocb.chatMessage = Txt("Chat Message", opBubble, ""); ocb.avatar = opAvatar;
		string[] chats = { "Hi!", "Good luck!", "Nice!", "Rematch?" };
		// k copies i because a for-loop variable is one variable shared by all iterations;
		// capturing i itself would give every button the final value 4.
		for (int i = 0; i < chats.Length; i++) { int k = i; Btn("Button Chat " + i, chat, () => pc.SendChatMessage(k)); }
		// The chat panel switches itself off once folded; its button switches it on again first.
		Btn("Button Chat", canvas, () => { chat.SetActive(true); pc.SwitchState(); });
		var prof = UI("Opponent Profile", canvas, null, typeof(CanvasGroup), typeof(Image), typeof(Button), typeof(OpponentProfile));
		// The profile's own Button shows the stats, written into its Opponent Stats text child.
		C<Button>(prof).onClick.AddListener(() => C<OpponentProfile>(prof).ShowStats());
		C<OpponentProfile>(prof).opponentStats = Txt("Opponent Stats", prof, "");
		// The rematch button finds itself by name when clicked.
		Btn("Button Rematch", canvas, () => C<ButtonRematch>(GameObject.Find("Button Rematch")).Rematch(), null, typeof(ButtonRematch));
	}
}
