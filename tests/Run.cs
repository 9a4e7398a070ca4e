using System;
using System.Collections.Generic;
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
	public static string Level(int level, int best = -1) {
		return "dataInit=1 dataMusicOn=1 dataSFXOn=1 dataMaxLevel=" + (best < 0 ? level : best) + " dataSelectedLevel=" + level + " dataLevelTime=0 dataTutorialStep=4";
	}

	public string Out { get { return output.ToString(); } }
	public void Clear() { output.GetStringBuilder().Clear(); }

	public void Wait(int frames) { for (int i = 0; i < frames; i++) Host.Frame(); }
	public void Down(float x, float y) { Host.Mouse(x, y, true); Host.Frame(); }
	public void Move(float x, float y) { Host.Mouse(x, y, true); Host.Frame(); }
	public void Up(float x, float y) { Host.Mouse(x, y, false); Host.Frame(); }
	public void Tap(float x, float y) { Down(x, y); Up(x, y); }
	public void Tap(GUITexture b) { Rect r = b.GetScreenRect(); Tap(r.x + r.width / 2, r.y + r.height / 2); }

	public void SetField(object o, string name, object value) {
		o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	}

	// Plays the last point of a match at match point.
	public void WinMatch(bool tap = true) {
		Wait(30);
		Begin();
		Up(480, 100);
		SetField(s.game, "playerScore", 4);
		ScoreOnReferee();
		Wait(60);
		if (!tap) return;
		Tap(s.gui.scorePaneContinue);
		Wait(60);
	}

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

	// No player, opponent or tree within reach of the line from the ball to p.
	public bool Clear(Vector3 p) { return Clear(Ball, p); }

	public bool Clear(Vector3 from, Vector3 p) {
		foreach (Collider c in (Collider[])UnityEngine.Object.FindObjectsOfType(typeof(Collider))) {
			int layer = c.gameObject.layer;
			if (layer != 9 && layer != 10 && layer != 16 || Vector3.Distance(c.transform.position, from) < 0.1f || Vector3.Distance(c.transform.position, p) < 0.1f) continue;
			Vector3 d = p - from, q = c.transform.position - from;
			float t = Mathf.Clamp(Vector3.Dot(q, d) / d.sqrMagnitude, 0, 1);
			if (Vector3.Distance(from + d * t, c.transform.position) < 0.13f) return false;
		}
		return true;
	}

	// Plays until the ball hits the referee: passes to free teammates until the referee stands
	// too far off to dodge, then shoots where it will be.
	public void ScoreOnReferee() {
		int before = PlayerScore, held = 0, passes = 0;
		for (int frame = 0; frame < 20000 && PlayerScore == before; frame++) {
			if (State != 1 || !s.ball.IsShootable()) { held = 0; Wait(1); continue; }
			// no way through in this layout: give the round up for a new one
			if (passes > 12) { passes = 0; ShootAway(); continue; }
			Transform referee = s.referee.transform;
			Vector3 r0 = referee.position;
			Wait(1);
			Vector3 p = referee.position + (referee.position - r0) * 6;
			// released on the frame that the referee decides its way, before it sees the shot
			if (Field<float>(s.referee, "distanceToBall") >= 1.5f && (Time.frameCount + 7) % 10 == 0 && Clear(p)) {
				Shoot(p);
			} else if (++held > 15) {
				List<Transform> free = new List<Transform>();
				foreach (Transform t in Players) {
					if (Vector3.Distance(t.position, Ball) > 0.2f && Clear(t.position)) free.Add(t);
				}
				// first those with a free line to the referee, then the farthest from it
				free.Sort((x, y) => Rank(y).CompareTo(Rank(x)));
				if (free.Count > 0) Shoot(free[passes++ % Mathf.Min(3, free.Count)].position);
				held = 0;
			}
		}
	}

	float Rank(Transform t) {
		Vector3 r = s.referee.transform.position;
		return Vector3.Distance(t.position, r) + (Clear(t.position, r) ? 10 : 0);
	}

	// Waits for a power-up of this name, the ball held, and shoots at it.
	public PowerUp PickUp(string name) {
		for (int frame = 0; frame < 20000; frame++) {
			PowerUpManager m = s.powerUpManager;
			PowerUp p = m.powerUp[Field<int>(m, "currentPowerUp")];
			if (m.powerUpVisible && p.name == name && State == 1 && s.ball.IsShootable() && Clear(p.transform.position)) {
				Shoot(p.transform.position);
				Wait(3);
				if (Field<int>(m, "state") == 1) return p;
			}
			if (State == 1 && s.ball.IsShootable() && !Field<bool>(m, "running")) Pass();
			Wait(1);
		}
		return null;
	}

	// Passes to the nearest teammate with a free way.
	public void Pass() {
		int to = Closest(Ball, t => Vector3.Distance(t.position, Ball) > 0.2f && Clear(t.position));
		Shoot(Players[to].position);
		Wait(20);
	}

	// Shoots where nothing stands, so the flight limit ends the round.
	public void ShootAway() {
		for (int i = 0; i < 300 && (State != 1 || !s.ball.IsShootable()); i++) Wait(1);
		for (int a = 0; a < 36; a++) {
			Vector3 p = Ball + Quaternion.Euler(0, a * 10, 0) * Vector3.forward * 3;
			if (Clear(p)) { Shoot(p); break; }
		}
		Wait(60);
	}

	public void Dispose() {
		Console.SetOut(console);
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
