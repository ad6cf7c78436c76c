using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The start: does the engine player's part (see README). Registers the two scenes, loads
// "Start" and runs the player loop on typed commands, one a line, from standard input.
public static class Program
{
	public static int Main(string[] args)
	{
		// Both the thread default and the current thread get the invariant culture, so parsing in
		// F and the "0.##" formats in Show always use a dot.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		// Index 0 is the scene Scenes.Register adds first; loading it runs that builder before any
		// command is read.
		Engine.LoadScene(0);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Run(line)) break;
		}
		return 0;
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	// Runs one command; false ends the session.
	public static bool Run(string line)
	{
		// A null separator array splits on any whitespace and drops empty entries, so extra spaces
		// don't shift argument positions; a missing argument makes w[k] throw, and the catch below
		// reports it.
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w[0])
			{
				case "wait": Engine.Run(F(w[1])); break;
				case "touch":
					// The finger stays down for the given seconds; the extra step after Release
					// lets the game see the lift before the next command.
					Input.Hold(new Vector2(F(w[1]), F(w[2])));
					Engine.Run(F(w[3]));
					Input.Release();
					Engine.Step();
					break;
				case "drag":
				{
					Vector2 from = new Vector2(F(w[1]), F(w[2])), to = new Vector2(F(w[3]), F(w[4]));
					Gesture(F(w[5]), t => Vector2.Lerp(from, to, t));
					break;
				}
				case "pinch":
				{
					Vector2 centre = new Vector2(F(w[1]), F(w[2]));
					float d1 = F(w[3]), d2 = F(w[4]);
					// Both fingers sit on one horizontal line through the centre, half the
					// distance to each side: centre (100, 200) with d1 50 and d2 150 puts them at
					// (50, 200) and (150, 200) when t is 0.5.
					Gesture(F(w[5]), t => centre - Vector2.right * Mathf.Lerp(d1, d2, t) / 2, t => centre + Vector2.right * Mathf.Lerp(d1, d2, t) / 2);
					break;
				}
				case "click":
				{
					var go = GameObject.Find(Rest(line));
					if (go == null) Console.WriteLine("no active object named \"" + Rest(line) + "\"");
					else { Engine.Click(go); Engine.Step(); }
					break;
				}
				case "set":
				{
					// For "set Volume Slider 3" the name is "Volume Slider" and the value 3.
					string name = Name(line);
					var go = GameObject.Find(name);
					if (go == null || go.GetComponent<Slider>() == null) Console.WriteLine("no active slider named \"" + name + "\"");
					else { go.GetComponent<Slider>().value = F(w[w.Length - 1]); Engine.Step(); }
					break;
				}
				case "install": AndroidJavaObject.installedApps.Add(w[1]); break;
				case "quest":
				{
					// The milestone's reward data: the game's own RewardData, serialized as ButtonQuest reads it.
					Type type = typeof(ButtonQuest).Assembly.GetType("RewardData");
					object data = Activator.CreateInstance(type, true);
					type.GetField("rewardAmount").SetValue(data, int.Parse(w[w.Length - 1]));
					var stream = new MemoryStream();
					new BinaryFormatter().Serialize(stream, data);
					string name = Name(line);
					// "quest Daily Flyer 50" registers id "daily-flyer" with title "Daily Flyer"
					// and a reward of 50.
					GooglePlayGames.StandIn.AddQuest(name.ToLowerInvariant().Replace(' ', '-'), name, stream.ToArray());
					break;
				}
				case "invitations": GooglePlayGames.StandIn.invitationCount = int.Parse(w[1]); Engine.Step(); break;
				case "app": Engine.ApplicationPause(w[1] == "pause"); Engine.Step(); break;
				case "key":
					if (w.Length > 1 && w[1] == "escape") { Input.PressKey(KeyCode.Escape); Engine.Step(); }
					else Console.WriteLine("unknown key");
					break;
				case "show":
				{
					var go = GameObject.Find(Rest(line));
					if (go == null) Console.WriteLine("no active object named \"" + Rest(line) + "\"");
					else Console.WriteLine(Show(go));
					break;
				}
				case "internet":
					Application.internetReachability = w.Length > 1 && w[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "opponent" when w.Length == 2 && w[1] == "leaves": GooglePlayGames.StandIn.OpponentLeaves(); Engine.Step(); break;
				case "opponent":
				{
					// Unreliable only when there are at least three words and the second is
					// "unreliable".
					bool reliable = !(w.Length > 2 && w[1] == "unreliable");
					string hex = w[w.Length - 1];
					// Two hex digits make one byte, so "0aff" gives 10 and 255; with an odd length
					// the last digit is dropped.
					var bytes = new byte[hex.Length / 2];
					for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
					GooglePlayGames.StandIn.OpponentSends(reliable, bytes);
					Engine.Step();
					break;
				}
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + w[0] + " (wait S, touch X Y S, drag X1 Y1 X2 Y2 S, pinch X Y D1 D2 S, click NAME, set NAME VALUE, key escape, show NAME, internet on|off, install PACKAGE, quest NAME COINS, opponent [unreliable] HEX|leaves, invitations N, app pause|resume, quit)"); break;
			}
		}
		catch (Exception e) when (!(e is OutOfMemoryException))
		{
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		return !Engine.quit;
	}

	// Holds finger 0 (and finger 1, given a second path) along its path, t going from 0 to 1 over the seconds, then lifts it.
	static void Gesture(float seconds, Func<float, Vector2> first, Func<float, Vector2> second = null)
	{
		// The loop runs n steps plus the starting frame: 0.5 s with a frame time of 0.02 s gives n
		// = 25, so 26 steps with t = 0, 0.04, … 1. Any duration under half a frame still gets n =
		// 1.
		int n = Math.Max(1, (int)Math.Round(seconds / Engine.frameTime));
		for (int i = 0; i <= n && !Engine.quit; i++)
		{
			Input.Hold(first(i / (float)n));
			if (second != null) Input.Hold(second(i / (float)n), 1);
			Engine.Step();
		}
		Input.Release();
		// Both fingers are released even when only one was held, and then a step lets the game see
		// the lift.
		Input.Release(1);
		Engine.Step();
	}

	static string Rest(string line)
	{
		int i = line.IndexOf(' ');
		// Returns the text after the first space, trimmed; a line with no space gives an empty
		// name.
		return i < 0 ? "" : line.Substring(i + 1).Trim();
	}

	// The words between the command and its last word (a name with spaces, before a number).
	static string Name(string line) => Rest(line).Substring(0, Rest(line).LastIndexOf(' '));

	// The object's state and the texts under it, compactly.
	static string Show(GameObject go)
	{
		var sb = new StringBuilder();
		var p = go.transform.position;
		sb.Append(go.name).Append(go.activeInHierarchy ? " (active)" : " (inactive)")
		  .Append(" at ").Append(p.x.ToString("0.##")).Append(",").Append(p.y.ToString("0.##"));
		if (Camera.main != null && !(go.transform is RectTransform))
		{
			Vector3 s = Camera.main.WorldToScreenPoint(p);   // where touch, drag and pinch reach it
			sb.Append(" (screen ").Append(s.x.ToString("0")).Append(",").Append(s.y.ToString("0")).Append(")");
		}
		var cam = go.GetComponent<Camera>();
		if (cam != null) sb.Append(" size ").Append(cam.orthographicSize.ToString("0.##"));
		var particles = go.GetComponent<ParticleSystem>();
		if (particles != null) sb.Append(particles.isPlaying ? " playing" : " stopped");
		var canvas = go.GetComponent<Canvas>();
		if (canvas != null) sb.Append(canvas.enabled ? " shown" : " hidden");
		var group = go.GetComponent<CanvasGroup>();
		if (group != null) sb.Append(" alpha ").Append(group.alpha.ToString("0.##"));
		var button = go.GetComponent<Button>();
		if (button != null && !button.interactable) sb.Append(" (not interactable)");
		var slider = go.GetComponent<Slider>();
		if (slider != null) sb.Append(" value ").Append(slider.value.ToString("0.##"));
		var img = go.GetComponent<Image>();
		if (img != null && img.fillAmount < 1f) sb.Append(" fill ").Append(img.fillAmount.ToString("0.##"));
		foreach (var t in go.GetComponentsInChildren<TMP_Text>())
		{
			// Only non-empty texts on active objects are listed; a text is flagged hidden when its
			// component is disabled or almost fully transparent.
			if (t == null || string.IsNullOrEmpty(t.text) || !t.gameObject.activeInHierarchy) continue;
			sb.Append("\n  ").Append(t.gameObject.name).Append(": ").Append(t.text.Replace("\n", " | "));
			if (!t.enabled || t.color.a < 0.01f) sb.Append(" (hidden)");
		}
		foreach (var t in go.GetComponentsInChildren<Text>())
		{
			if (t == null || string.IsNullOrEmpty(t.text)) continue;
			sb.Append("\n  ").Append(t.gameObject.name).Append(": ").Append(t.text.Replace("\n", " | "));
		}
		return sb.ToString();
	}
}
