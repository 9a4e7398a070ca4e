// Stand-in of the Unity engine (UnityEngine): the few members that the host (play/ and the tests)
// uses in place of the engine's own player. Unity has no public form for these.
using System;

namespace UnityEngine {
	public static class Host {
		// A clean world: no objects, time at zero, default settings, prefs read anew from dataPath.
		public static void NewWorld(string dataPath, RuntimePlatform platform, int seed) {
			World.Reset();
			Application.persistentDataPath = dataPath;
			Application.platform = platform;
			Application.targetFrameRate = -1;
			Application.quit = false;
			Application.scenes.Clear();
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Time.frameCount = 0;
			Input.mousePosition = Vector3.zero;
			Input.button = false;
			Input.EndFrame();
			PlayerPrefs.Unload();
			Random.rng = new System.Random(seed);
			RenderSettings.fog = false;
			RenderSettings.fogStartDistance = 0;
			RenderSettings.fogEndDistance = 300;
			RenderTexture.active = null;
		}

		public static void Frame() { World.Frame(); }

		public static bool QuitRequested { get { return Application.quit; } }

		// The mouse at a pixel (0,0 bottom left) with the button held or not; edges last one frame.
		public static void Mouse(float x, float y, bool button) {
			Input.mousePosition = new Vector3(x, y, 0);
			if (button && !Input.button) Input.down = true;
			if (!button && Input.button) Input.up = true;
			Input.button = button;
		}

		public static void Key(KeyCode key) { Input.key = key; }

		public static void RegisterScene(string name, Action loader) { Application.scenes[name] = loader; }
	}
}
