// The host: builds the scene, then runs frames from typed commands (see README.md).
using System;
using System.IO;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		int seed = 1;
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".football-game");
		// Options are read as name and value pairs, so a last option with no value is skipped. A
		// bad platform name or seed makes Enum.Parse or int.Parse throw before any world exists.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--platform") platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			else if (args[i] == "--data") data = args[i + 1];
			else throw new ArgumentException("unknown option " + args[i]);
		}
		Directory.CreateDirectory(data);
		Host.NewWorld(data, platform, seed);
		Scene.Build();
		Host.Frame();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			switch (w[0]) {
				case "down": case "move": case "up":
					// Down and move act with the button held and up releases it at the given
					// point. A command without both coordinates throws.
					Host.Mouse(float.Parse(w[1]), float.Parse(w[2]), w[0] != "up");
					Host.Frame();
					break;
				case "key":
					Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
					Host.Frame();
					break;
				case "wait":
					// A count of zero or less runs no frame, and the loop stops early once the
					// game asks to quit.
					for (int n = int.Parse(w[1]); n > 0 && !Host.QuitRequested; n--) Host.Frame();
					break;
				case "look":
					Look();
					break;
				default:
					Console.WriteLine("unknown command " + w[0]);
					break;
			}
		}
	}

	// What a screen would show, as text.
	static void Look() {
		foreach (GUIText t in (GUIText[])UnityEngine.Object.FindObjectsOfType(typeof(GUIText))) {
			// Newlines become " / " so that each text stays on one output line.
			if (t.enabled && t.text != "") Console.WriteLine("text " + t.name + ": " + t.text.Replace("\n", " / "));
		}
		foreach (GUITexture t in (GUITexture[])UnityEngine.Object.FindObjectsOfType(typeof(GUITexture))) {
			Rect r = t.GetScreenRect();
			// A button is listed only if its screen rectangle overlaps the screen at least in
			// part.
			if (t.enabled && r.x < Screen.width && r.y < Screen.height && r.x + r.width > 0 && r.y + r.height > 0) {
				Console.WriteLine("button " + t.name + " at " + (int)r.x + " " + (int)r.y + " size " + (int)r.width + " " + (int)r.height);
			}
		}
		foreach (Renderer r in (Renderer[])UnityEngine.Object.FindObjectsOfType(typeof(Renderer))) {
			if (!r.isVisible) continue;
			Vector3 v = Camera.main.WorldToViewportPoint(r.transform.position);
			// Viewport coordinates run from 0 to 1 and are scaled here to pixels, so an object at
			// the screen centre prints at half the width and half the height.
			Console.WriteLine("see " + Kind(r.gameObject) + r.name + " at " + (int)(v.x * Screen.width) + " " + (int)(v.y * Screen.height));
		}
	}

	static string Kind(GameObject go) {
		switch (go.layer) {
			// These layers match the ones Scene sets: 9 for players and for the soldier pieces,
			// which print with no prefix, 10 for opponents and 18 for tokens.
			case 9: return go.CompareTag("soldier") ? "" : "player ";
			case 10: return "opponent ";
			case 18: return "token ";
			default: return "";
		}
	}
}
