/*
 * Pins game rules by calling Settings, Sorter, Positions and the scene's components directly, with
 * little or no simulated input. Most cases still build a full Run, which resets Settings' static
 * state, points the prefs file at a fresh directory and builds the scene. Private fields are set
 * and read by reflection, so their names matter here.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SettingsRules {
	[Fact]
	public void LevelsUnlockOnlyAtOrAboveTheBest() {
		// Traced from a best of 3: winning level 2 is refused, winning 3 raises the best to 4 and
		// selects it, and winning 10 lifts the best straight to 10 and saves it.
		using (Run r = new Run(prefs: Run.Level(3))) {
			Assert.False(Settings.WinLevel(2));
			Assert.Equal(3, Settings.GetMaxLevel());
			Assert.True(Settings.WinLevel(3));
			Assert.Equal(4, Settings.GetMaxLevel());
			Assert.Equal(4, Settings.GetLevel());
			Assert.True(Settings.WinLevel(10));
			Assert.Equal(10, Settings.GetMaxLevel());
			Assert.Contains("dataMaxLevel=10", File.ReadAllText(Path.Combine(r.dir, "playerprefs.txt")));
		}
	}

	[Fact]
	public void MusicAndEffectsToggleTogether() {
		using (Run r = new Run()) {
			// Only the effects are switched off first; the joint toggle then reports false and
			// turns both off, and the next call reports true and turns both on.
			Settings.ToggleSFXOn();
			Assert.False(Settings.ToggleMusicAndSFX());
			Assert.False(Settings.GetMusicOn() || Settings.GetSFXOn());
			Assert.True(Settings.ToggleMusicAndSFX());
			Assert.True(Settings.GetMusicOn() && Settings.GetSFXOn());
		}
	}

	[Fact]
	public void HighScoresAreKeptPerLengthAndTiesDoNotCount() {
		using (Run r = new Run(prefs: Run.Level(10))) {
			// At time index 0 a match lasts 30 seconds; the first 50 is a new best (1), while an
			// equal 50 and a lower 40 return 0.
			Assert.Equal(30, Settings.GetLevelTime());
			Assert.Equal(1, Settings.ReportScore(50));
			Assert.Equal(0, Settings.ReportScore(50));
			Assert.Equal(0, Settings.ReportScore(40));
			// ToggleLevelTime returns the new index, cycling 1 (60 seconds), 2, 3 (300 seconds)
			// and back to 0, where the 50 set for 30 seconds is still the best; each length is
			// saved under its own key.
			Assert.Equal(1, Settings.ToggleLevelTime());
			Assert.Equal("1 minute", Settings.GetTimename());
			Assert.Equal(0, Settings.GetHighscore());
			Assert.Equal(1, Settings.ReportScore(10));
			Settings.ToggleLevelTime();
			Assert.Equal(3, Settings.ToggleLevelTime());
			Assert.Equal(300, Settings.GetLevelTime());
			Assert.Equal(0, Settings.ToggleLevelTime());
			Assert.Equal(50, Settings.GetHighscore());
			string prefs = File.ReadAllText(Path.Combine(r.dir, "playerprefs.txt"));
			Assert.Contains("dataHighscore30=50", prefs);
			Assert.Contains("dataHighscore60=10", prefs);
		}
	}

	[Fact]
	public void ColourPacksBothWaysAndResetRestoresTheDefaults() {
		using (Run r = new Run(prefs: Run.Level(4))) {
			// The prefs written by Run.Level hold no colour, so this red is the default.
			Assert.Equal(new Color(1, 0, 0, 1), Settings.GetColor());
			Color c = new Color(0.2f, 0.6f, 1, 1);
			Settings.SetColor(c);
			Color back = Settings.GetColor();
			Assert.Equal(c.r, back.r, 2);
			Assert.Equal(c.g, back.g, 2);
			Assert.Equal(c.b, back.b, 2);
			Assert.Equal(1, back.a, 2);
			Settings.ToggleMusicOn();
			Settings.NextTutorialStep(2);
			Settings.Reset();
			Assert.Equal(0, Settings.GetMaxLevel());
			Assert.Equal(0, Settings.GetLevel());
			Assert.True(Settings.GetMusicOn());
			Assert.Equal(60, Settings.GetLevelTime());
			Assert.Equal(new Color(1, 0, 0, 1), Settings.GetColor());
			Assert.Equal(0, Settings.GetTutorial());
		}
	}
}

public class PlacementRules {
	[Fact]
	public void SorterOrdersByDistanceAndKeepsThePairs() {
		// The two distances of 1 keep their index order, 1 before 3, and each index moves with its
		// distance.
		float[] d = { 3, 1, 2, 1 };
		int[] i = { 0, 1, 2, 3 };
		Sorter.Sort(ref d, ref i);
		Assert.Equal(new float[] { 1, 1, 2, 3 }, d);
		Assert.Equal(new int[] { 1, 3, 2, 0 }, i);
	}

	[Fact]
	public void PositionsComeFromTheStoredRowsOrTheFormula() {
		using (Run r = new Run(seed: 7)) {
			// The loop accepts the random formation if any stored row from 1 to 18 matches it
			// point by point, with x and z swapped, scaled by 1.2, signs ignored and y zero.
			Vector3[,] rows = (Vector3[,])typeof(Positions).GetField("positions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Vector3[] p = Positions.GetRandomPosition();
			Assert.Equal(10, p.Length);
			bool found = false;
			for (int row = 1; row < 19 && !found; row++) {
				found = true;
				for (int k = 0; k < 10; k++) {
					found &= p[k].y == 0 && System.Math.Abs(System.Math.Abs(p[k].x) - System.Math.Abs(rows[row, k].z) * 1.2f) < 1e-5f && System.Math.Abs(System.Math.Abs(p[k].z) - System.Math.Abs(rows[row, k].x) * 1.2f) < 1e-5f;
				}
			}
			Assert.True(found);
			Vector3[] o = Positions.GetPosition(0);
			Assert.Equal(11, o.Length);
			Assert.Equal(new Vector3(-1.336f, 0, -0.905f), o[0]);
			Assert.Equal(new Vector3(-0.846f, 0, 0.105f), o[3]);
			Assert.Equal(1.114f, o[10].x, 4);
		}
	}
}

public class DisplayRules {
	[Fact]
	public void ClockAndTokenTextsArePadded() {
		using (Run r = new Run()) {
			GUIScript g = r.s.gui;
			g.UpdateTime(75.4f);
			Assert.Equal("1  :", g.timeTextMinutes.text);
			Assert.Equal("15", g.timeTextSeconds.text);
			Assert.Equal(Color.white, g.timeTextSeconds.color);
			r.Clear();
			g.UpdateTime(5.5f);
			Assert.Equal("0  :", g.timeTextMinutes.text);
			Assert.Equal("05", g.timeTextSeconds.text);
			Assert.Equal(Color.red, g.timeTextSeconds.color);
			// Splitting on the tick line gives two parts, so only one tick was printed since
			// Clear, across the calls for 5.5 and 5.2.
			g.UpdateTime(5.2f);
			Assert.Equal(2, r.Out.Split("sound tick").Length);
			g.UpdateToken(7);
			Assert.Equal("0007", g.tokenText.text);
			g.UpdateToken(42);
			Assert.Equal("0042", g.tokenText.text);
			g.UpdateToken(250);
			Assert.Equal("0250", g.tokenText.text);
			g.UpdateToken(1234);
			Assert.Equal("1234", g.tokenText.text);
		}
	}

	[Fact]
	public void ScorePaneTitlesFollowTheResult() {
		using (Run r = new Run()) {
			GUIScript g = r.s.gui;
			// Traced by the first two values: 5 to 0 gives PERFECT, 5 to 3 PLAYER WINS, 2 to 5
			// COMPUTER WINS, and with both 0 the third value, 70, becomes the title.
			g.FadeInMatchScore(5, 0, 0, -2);
			Assert.Equal("PERFECT", g.matchScoreTextTitle.text);
			g.FadeInMatchScore(5, 3, 0, -1);
			Assert.Equal("PLAYER WINS", g.matchScoreTextTitle.text);
			g.FadeInMatchScore(2, 5, 0, -2);
			Assert.Equal("COMPUTER WINS", g.matchScoreTextTitle.text);
			g.FadeInMatchScore(0, 0, 70, 0);
			Assert.Equal("70 POINTS", g.matchScoreTextTitle.text);
		}
	}

	[Fact]
	public void TokenScoreNeverDropsBelowZero() {
		using (Run r = new Run()) {
			Tokens t = r.s.tokens;
			t.StartCount();
			t.Loose();
			Assert.Equal(0, t.GetScore());
			t.Win();
			t.Loose();
			Assert.Equal(50, t.GetScore());
			t.Loose();
			t.Loose();
			Assert.Equal(0, t.GetScore());
			Assert.Equal("0000", r.s.gui.tokenText.text);
		}
	}
}

public class PlayRules {
	[Fact]
	public void RefereeCallsShotsOutAndDodgesCloseOnes() {
		using (Run r = new Run()) {
			Referee referee = r.s.referee;
			// With the referee at z 1: a shot along +x returns false; shots toward it return true,
			// but the referee stays in state -1 while iced or with the ball 1.6 away, and only at
			// 1.0 without ice does it switch to state 1, moving mostly along -x.
			referee.transform.position = new Vector3(0, 0, 1);
			r.SetField(referee, "speed", 0.3f);
			r.SetField(referee, "distanceToBall", 1.0f);
			Assert.False(referee.BallShot(new Vector3(1, 0.7f, 0)));
			Assert.Equal(-1, r.Field<int>(referee, "state"));
			r.SetField(referee, "ice", true);
			Assert.True(referee.BallShot(new Vector3(0, 0.7f, 4)));
			Assert.Equal(-1, r.Field<int>(referee, "state"));
			r.SetField(referee, "ice", false);
			r.SetField(referee, "distanceToBall", 1.6f);
			Assert.True(referee.BallShot(new Vector3(0, 0.7f, 4)));
			Assert.Equal(-1, r.Field<int>(referee, "state"));
			r.SetField(referee, "distanceToBall", 1.0f);
			Assert.True(referee.BallShot(new Vector3(0.2f, 0.7f, 4)));
			Assert.Equal(1, r.Field<int>(referee, "state"));
			Vector3 v = r.Field<Vector3>(referee, "velocity");
			Assert.True(v.x < 0 && System.Math.Abs(v.z) < System.Math.Abs(v.x));
			// with no place given it stands 0.9 from the team
			referee.Reset(Vector3.zero);
			Vector3 d = referee.transform.position - r.s.game.GetPlayerMedian();
			Assert.Equal(0.9f, new Vector3(d.x, 0, d.z).magnitude, 3);
		}
	}

	[Fact]
	public void ShotsReportOutCloseOrOpen() {
		using (Run r = new Run()) {
			Ball ball = r.s.ball;
			// With the referee 1.5 ahead and the ball 2.0 away, a backward shot returns -1 and one
			// straight at it returns 1 with a z speed of 4 over the ball's mass; the next Shoot,
			// made while the ball is not shootable, returns 0 and keeps that velocity.
			r.SetField(r.s.referee, "distanceToBall", 2.0f);
			r.s.referee.transform.position = new Vector3(0, 0, 1.5f);
			Assert.Equal(-1, ball.Shoot(new Vector3(0, 0, -1), 1, Vector3.zero));
			ball.Reset(Vector3.zero);
			Assert.Equal(1, ball.Shoot(new Vector3(0, 0, 1), 1, Vector3.zero));
			Assert.False(ball.IsShootable());
			Assert.Equal(4 / ball.rigidbody.mass, ball.rigidbody.velocity.z, 3);
			Vector3 v = ball.rigidbody.velocity;
			r.s.referee.transform.position = new Vector3(0, 0, 0.5f);
			Assert.Equal(0, ball.Shoot(new Vector3(1, 0, 0), 1, Vector3.zero));
			Assert.Equal(v, ball.rigidbody.velocity);
		}
	}

	[Fact]
	public void NoLaserIsDrawnWhileTheLaserIsOnOrInLevelTen() {
		using (Run r = new Run(prefs: Run.Level(0))) {
			r.Wait(30);
			r.BeginAndPass(r.Closest(Vector3.zero, t => t.position != Vector3.zero));
			r.s.powerUpManager.ToggleLaser(true);
			r.Wait(90);
			Assert.False(r.s.powerUpManager.powerUpVisible);
			Assert.DoesNotContain("Power-up type", r.Out);
		}
		// Forcing timeForNextAction to 0 before each of 100 frames makes the manager choose again
		// and again; a currentPowerUp of 0 counts as the laser, expected at best level 3 and never
		// at 10.
		foreach (int best in new int[] { 3, 10 }) {
			using (Run r = new Run(prefs: Run.Level(0, best))) {
				r.Wait(30);
				r.BeginAndPass(r.Closest(Vector3.zero, t => t.position != Vector3.zero));
				bool laser = false;
				for (int i = 0; i < 100; i++) {
					r.SetField(r.s.powerUpManager, "timeForNextAction", 0f);
					r.Wait(1);
					laser |= r.Field<int>(r.s.powerUpManager, "currentPowerUp") == 0;
				}
				Assert.Equal(best < 10, laser);
			}
		}
	}

	[Fact]
	public void OpponentsRefuseOrdersWhileIcedStoppedOrBombed() {
		using (Run r = new Run(prefs: Run.Level(1))) {
			r.Wait(2);
			Opponent o = r.s.opponentTeam.GetPositions()[0].GetComponent<Opponent>();
			// Iced, the opponent ends in state 4 after SetPosition, GetBall and Idle; thawed,
			// SetPosition gives 2; stopped, GetBall gives 4; once bombed, ice and orders leave it
			// in state 5, and 70 frames later it is not drawn.
			o.ToggleIce(true);
			o.SetPosition(Vector3.one);
			o.GetBall();
			o.Idle();
			Assert.Equal(4, r.Field<int>(o, "state"));
			o.ToggleIce(false);
			o.SetPosition(Vector3.one);
			Assert.Equal(2, r.Field<int>(o, "state"));
			o.ToggleStop(true);
			o.GetBall();
			Assert.Equal(4, r.Field<int>(o, "state"));
			o.ToggleStop(false);
			o.Bomb();
			o.ToggleIce(true);
			o.GetBall();
			o.SetPosition(Vector3.one);
			Assert.Equal(5, r.Field<int>(o, "state"));
			r.Wait(70);
			Assert.False(o.renderer.enabled);
		}
	}
}
