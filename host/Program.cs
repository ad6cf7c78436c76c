using System;
using System.Globalization;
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
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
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
	static bool Run(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w[0])
			{
				case "wait": Engine.Run(F(w[1])); break;
				case "touch":
					Input.Hold(new Vector2(F(w[1]), F(w[2])));
					Engine.Run(F(w[3]));
					Input.Release();
					Engine.Step();
					break;
				case "click":
				{
					var go = GameObject.Find(Rest(line));
					if (go == null) Console.WriteLine("no active object named \"" + Rest(line) + "\"");
					else { Engine.Click(go); Engine.Step(); }
					break;
				}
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
				case "opponent":
				{
					bool reliable = !(w.Length > 2 && w[1] == "unreliable");
					string hex = w[w.Length - 1];
					var bytes = new byte[hex.Length / 2];
					for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
					GooglePlayGames.StandIn.OpponentSends(reliable, bytes);
					Engine.Step();
					break;
				}
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + w[0] + " (wait S, touch X Y S, click NAME, key escape, show NAME, internet on|off, opponent [unreliable] HEX, quit)"); break;
			}
		}
		catch (Exception e) when (!(e is OutOfMemoryException))
		{
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		return !Engine.quit;
	}

	static string Rest(string line)
	{
		int i = line.IndexOf(' ');
		return i < 0 ? "" : line.Substring(i + 1).Trim();
	}

	// The object's state and the texts under it, compactly.
	static string Show(GameObject go)
	{
		var sb = new StringBuilder();
		var p = go.transform.position;
		sb.Append(go.name).Append(go.activeInHierarchy ? " (active)" : " (inactive)")
		  .Append(" at ").Append(p.x.ToString("0.##")).Append(",").Append(p.y.ToString("0.##"));
		var canvas = go.GetComponent<Canvas>();
		if (canvas != null) sb.Append(canvas.enabled ? " shown" : " hidden");
		var group = go.GetComponent<CanvasGroup>();
		if (group != null) sb.Append(" alpha ").Append(group.alpha.ToString("0.##"));
		var button = go.GetComponent<Button>();
		if (button != null && !button.interactable) sb.Append(" (not interactable)");
		var img = go.GetComponent<Image>();
		if (img != null && img.fillAmount < 1f) sb.Append(" fill ").Append(img.fillAmount.ToString("0.##"));
		foreach (var t in go.GetComponentsInChildren<TMP_Text>())
		{
			if (t == null || string.IsNullOrEmpty(t.text) || !t.gameObject.activeInHierarchy) continue;
			sb.Append("\n  ").Append(t.gameObject.name).Append(": ").Append(t.text.Replace("\n", " | "));
			if (!t.enabled) sb.Append(" (hidden)");
		}
		foreach (var t in go.GetComponentsInChildren<Text>())
		{
			if (t == null || string.IsNullOrEmpty(t.text)) continue;
			sb.Append("\n  ").Append(t.gameObject.name).Append(": ").Append(t.text.Replace("\n", " | "));
		}
		return sb.ToString();
	}
}
