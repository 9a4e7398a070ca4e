/*
 * Drives a Run through scoring rounds and checks the scores, the State number, the sound lines
 * logged to Out, GUI values and saved settings. The first test has the opponent score once and the
 * player hit the referee. State then goes from 2 back to 1 with the players laid out again, and
 * the opponent scores a second time. The second test plays one match won by the player and then
 * continues, and another match lost five to nothing.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ScoreTests {
	[Fact]
	public void RoundsScoreForThePlayerAndTheOpponent() {
		using (Run r = new Run(prefs: Run.Level(1))) {
			r.Wait(30);
			r.Begin();
			r.Up(480, 100);
			r.Wait(60);
			Assert.Equal(1, r.OpponentScore);
			Assert.Contains("sound round-lost-2", r.Out);
			// The player's position is kept before the referee hit so the later check can show
			// that the players were moved for the next round.
			Vector3 layout = r.Players[0].position;
			r.ScoreOnReferee();
			Assert.Equal(1, r.PlayerScore);
			Assert.Contains("sound hit-referee", r.Out);
			Assert.Equal(Color.green, r.s.gui.matchInfoMaterial.color);
			Assert.Equal(2, r.State);
			// After this wait State has gone from 2 back to 1.
			r.Wait(31);
			Assert.Equal(1, r.State);
			Assert.NotEqual(layout, r.Players[0].position);
			Transform opponent = r.s.opponentTeam.GetPositions()[0];
			r.Clear();
			// The second loss logs round-lost-1 and not round-lost-2, so the sound differs from
			// the first loss.
			r.Shoot(opponent.position);
			r.Wait(20);
			Assert.Equal(2, r.OpponentScore);
			Assert.Contains("sound round-lost-1", r.Out);
			Assert.DoesNotContain("sound round-lost-2", r.Out);
		}
	}

	[Fact]
	public void FirstToFiveFinishesTheMatch() {
		using (Run r = new Run()) {
			// A win ends in State 3 and raises GetMaxLevel to 1, while the loss in the second Run
			// leaves it at 0.
			r.WinMatch(false);
			Assert.Equal(3, r.State);
			Assert.Equal("PLAYER WINS", r.s.gui.matchScoreTextTitle.text);
			Assert.Contains("Take snapshot", r.Out);
			Assert.Contains("sound win-plus", r.Out);
			Assert.Equal(1, Settings.GetMaxLevel());
			Assert.True(r.s.gui.newPowerUp.renderer.enabled);
			// Continuing from the score pane returns State to 0 at level 1.
			r.Tap(r.s.gui.scorePaneContinue);
			r.Wait(60);
			Assert.Equal(0, r.State);
			Assert.Equal(1, r.s.game.GetLevel());
			Assert.True(r.s.gui.talnotia.enabled);
		}
		using (Run r = new Run()) {
			r.Wait(30);
			r.Begin();
			r.Up(480, 100);
			r.Wait(60);
			// The opponent already has one point from the opening round, so four more give five.
			for (int i = 0; i < 4; i++) r.ShootAway();
			Assert.Equal(5, r.OpponentScore);
			r.Wait(60);
			Assert.Equal("COMPUTER WINS", r.s.gui.matchScoreTextTitle.text);
			Assert.Contains("sound loose", r.Out);
			Assert.Equal(0, Settings.GetMaxLevel());
		}
	}
}
