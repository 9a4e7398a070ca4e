// Stand-in of the Unity engine (UnityEngine): application, screen, input, time, saved prefs,
// resources, sound and the log. Nothing is heard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, FlashPlayer = 15
	}

	public enum KeyCode { None = 0, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		// This build is run as it was compiled, never altered after it was built.
		public static bool genuine { get { return true; } }
		public static int targetFrameRate = -1;
		public static string persistentDataPath = ".";
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		internal static bool quit;
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static void Quit() { quit = true; }
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }

		public static void CaptureScreenshot(string filename) {
			Texture2D shot = new Texture2D(Screen.width, Screen.height);
			shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), shot.EncodeToPNG());
		}

		public static void LoadLevelAdditiveAsync(string name) {
			Action loader;
			// The registered loader runs at once, inside this call, whereas Unity loads the scene
			// asynchronously over later frames.
			if (scenes.TryGetValue(name, out loader)) loader();
			else Debug.LogWarning("Scene " + name + " is not registered.");
		}
	}

	public static class Screen {
		public static int width = 960;
		public static int height = 640;
		public static float dpi = 160;
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool button, down, up;
		internal static KeyCode key;

		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && up; }
		public static bool GetKeyDown(KeyCode k) { return k == key; }

		internal static void EndFrame() {
			down = up = false;
			key = KeyCode.None;
		}
	}

	// Kept in a file under persistentDataPath, a key and a value a line.
	public static class PlayerPrefs {
		static Dictionary<string, int> values;
		static string File_ { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, int>();
					if (File.Exists(File_)) {
						foreach (string line in File.ReadAllLines(File_)) {
							int eq = line.LastIndexOf('=');
							if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
						}
					}
				}
				return values;
			}
		}

		static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in Values) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(File_, lines);
		}

		internal static void Unload() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { int v; return Values.TryGetValue(key, out v) ? v : 0; }
		/// <summary>
		/// Every change rewrites the whole file straight away. Unity keeps changes in memory until
		/// PlayerPrefs.Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	// A Texture2D for each Resources/<path>.png beside the program; the pixels are not read.
	public static class Resources {
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!File.Exists(file)) return null;
			byte[] head = new byte[24];
			using (FileStream f = File.OpenRead(file)) f.Read(head, 0, 24);
			int w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
			int h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
			return new Texture2D(w, h) { name = Path.GetFileName(path) };
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public class AudioClip : Object {
		public int frequency;
		public int samples;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		public float pitch = 1;
		public bool isPlaying { get; private set; }
		float position;

		public int timeSamples {
			get {
				if (clip == null) return 0;
				int t = (int)position;
				return clip.samples > 0 ? t % clip.samples : t;
			}
		}

		internal void Advance(float dt) {
			if (isPlaying && clip != null) position += dt * clip.frequency * pitch;
		}

		public void Play() {
			isPlaying = clip != null;
			Started(clip);
		}

		public void Stop() { isPlaying = false; position = 0; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { Started(c); }

		void Started(AudioClip c) {
			if (c != null && !mute) Console.WriteLine("sound " + c.name);
		}
	}
}
