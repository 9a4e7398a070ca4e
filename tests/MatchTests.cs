/*
 * Plays the title and the start of a match through Run's simulated mouse presses and frame steps,
 * and checks game state, GUI elements and the sound lines that the game prints to the captured
 * console.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The start and a match, driven as a player drives them.
public class StartTests {
	[Fact]
	public void StartShowsTheTitleWithSavedSettings() {
		using (Run r = new Run()) {
			Assert.Contains("Initializing save game.", r.Out);
			// No prefs file is written for this Run, so this line comes from the save the game
			// makes for itself in the run's temporary directory.
			Assert.Contains("dataInit=1", File.ReadAllText(Path.Combine(r.dir, "playerprefs.txt")));
			Assert.Equal(11, r.Players.Length);
			Assert.Equal(Vector3.zero, r.Players[10].position);
			Assert.True(r.s.gui.talnotia.enabled);
			Assert.NotNull(r.s.sound.win);
			Assert.Equal(2, r.s.sound.musicLoops.Length);
			r.Wait(100);
			Assert.False(r.s.transitionCamera.camera.enabled);
			Assert.True(r.Field<float>(r.s.transitionCamera, "xPos") > 1);
		}
	}
}

public class MatchTests {
	[Fact]
	public void DragBeginsAMatchAndAShortDragDoesNot() {
		using (Run r = new Run()) {
			// A 40-pixel drag is not enough to start a match, while Begin's 100-pixel drag from
			// the same point is.
			r.Down(480, 200);
			r.Move(480, 160);
			r.Up(480, 160);
			Assert.Equal(0, r.State);
			r.Begin();
			Assert.Equal(1, r.State);
			Assert.False(r.s.gui.talnotia.enabled);
			Assert.Contains("sound music-loop-", r.Out);
			r.Wait(20);
			Assert.True(r.s.gui.titleTransform.position.y > 1.7f);
			Assert.StartsWith("Pass", r.s.tutorial.tutorialText.text);
		}
		using (Run r = new Run(RuntimePlatform.Android)) {
			r.Begin();
			Assert.True(r.s.gui.gethimTransform.renderer.enabled);
			Assert.False(r.s.tutorial.tutorialText.enabled);
		}
	}

	[Fact]
	public void PassReachesATeammate() {
		using (Run r = new Run(prefs: Run.Level(1))) {
			r.Wait(30);
			int target = r.Closest(new Vector3(0.5f, 0, 0), t => t.position != Vector3.zero);
			r.BeginAndPass(target);
			// the tutorial was done in an earlier session: the "get him" marker shows
			Assert.True(r.s.gui.gethimTransform.renderer.enabled);
			r.Wait(60);
			Assert.Contains("sound ball-hit", r.Out);
			Assert.Contains("sound ball-arrive", r.Out);
			Assert.True(Vector3.Distance(r.Ball, r.Players[target].position) < 0.1f);
			Assert.True(r.s.ball.IsShootable());
			Assert.True(r.s.gui.refereeArrowTransform.position.y < 10);
			// These private fields are read by reflection through Run.Field, so renaming them
			// fails only when this runs, not when it compiles.
			Assert.Equal(2, r.Field<int>(r.s.game, "ballWayPointsIndex"));
			Opponent opponent = r.s.opponentTeam.GetPositions()[0].GetComponent<Opponent>();
			Assert.Equal(2, r.Field<int>(opponent, "state"));
		}
	}
}
