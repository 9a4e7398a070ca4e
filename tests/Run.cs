using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's world is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game: the scene that play builds, driven by mouse input and frames.
public class Run : IDisposable {
	public Scene s;
	public string dir;
	StringWriter output = new StringWriter();
	TextWriter console = Console.Out;

	public Run(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, int seed = 1, string prefs = null) {
		dir = Path.Combine(Path.GetTempPath(), "football-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (prefs != null) File.WriteAllText(Path.Combine(dir, "playerprefs.txt"), prefs.Replace(' ', '\n'));
		Console.SetOut(output);
		typeof(Settings).TypeInitializer.Invoke(null, null);
		Host.NewWorld(dir, platform, seed);
		s = Scene.Build();
		Host.Frame();
	}

	// A saved game at this level, with this level the best reached.
	public static string Level(int level) {
		return "dataInit=1 dataMusicOn=1 dataSFXOn=1 dataMaxLevel=" + level + " dataSelectedLevel=" + level + " dataLevelTime=0 dataTutorialStep=4";
	}

	public string Out { get { return output.ToString(); } }
	public void Clear() { output.GetStringBuilder().Clear(); }

	public void Wait(int frames) { for (int i = 0; i < frames; i++) Host.Frame(); }
	public void Down(float x, float y) { Host.Mouse(x, y, true); Host.Frame(); }
	public void Move(float x, float y) { Host.Mouse(x, y, true); Host.Frame(); }
	public void Up(float x, float y) { Host.Mouse(x, y, false); Host.Frame(); }
	public void Tap(float x, float y) { Down(x, y); Up(x, y); }
	public void Tap(GUITexture b) { Rect r = b.GetScreenRect(); Tap(r.x + r.width / 2, r.y + r.height / 2); }

	public Vector3 OnScreen(Vector3 world) {
		Vector3 v = Camera.main.WorldToViewportPoint(world);
		return new Vector3(v.x * Screen.width, v.y * Screen.height, 0);
	}

	public T Field<T>(object o, string name) {
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	public int State { get { return Field<int>(s.game, "state"); } }
	public int PlayerScore { get { return Field<int>(s.game, "playerScore"); } }
	public int OpponentScore { get { return Field<int>(s.game, "opponentScore"); } }
	public Vector3 Ball { get { return s.ball.transform.position; } }
	public Transform[] Players { get { return s.game.GetPlayers(); } }

	// The drag on the title screen that starts the match; the finger stays down.
	public void Begin() {
		Down(480, 200);
		Move(480, 100);
	}

	// Drags away from target (behind the ball, as with a slingshot) and releases.
	public void Shoot(Vector3 target, bool pressFirst = true) {
		if (pressFirst) {
			Down(100, 300);
			Move(300, 300);
		}
		Vector3 p = Vector3.zero;
		for (int i = 0; i < 4; i++) {
			Vector3 d = target - Ball;
			d.y = 0;
			Vector3 aim = Ball - d.normalized * 0.3f;
			aim.y = 0;
			p = OnScreen(aim);
			Move(p.x, p.y);
		}
		Up(p.x, p.y);
	}

	// Starts a match and passes to teammate i.
	public void BeginAndPass(int i) {
		Begin();
		Shoot(Players[i].position, false);
	}

	public int Closest(Vector3 to, Func<Transform, bool> allowed) {
		int best = -1;
		for (int i = 0; i < Players.Length; i++) {
			if (!allowed(Players[i])) continue;
			if (best < 0 || Vector3.Distance(Players[i].position, to) < Vector3.Distance(Players[best].position, to)) best = i;
		}
		return best;
	}

	public void Dispose() {
		Console.SetOut(console);
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
