using System.IO;
using UnityEngine;
using Xunit;

public class TimeModeTests {
	[Fact]
	public void TokensCountUntilTheTimeIsUp() {
		using (Run r = new Run(seed: 5, prefs: Run.Level(10))) {
			r.Wait(30);
			r.Begin();
			r.Up(480, 100);
			r.Wait(90);
			Assert.Equal(1, r.OpponentScore);
			Assert.Equal("0000", r.s.gui.tokenText.text);
			Assert.True(r.s.gui.timeTextSeconds.enabled);

			// the clock runs from the first shot of each round
			// token 10 lies halfway between the holder, player 10, and one of its neighbours
			Transform[] players = r.Players;
			Vector3 token = GameObject.Find("10").transform.position;
			int mate = -1;
			for (int i = 0; i < 10; i++) {
				Vector3 d = 0.5f * (players[10].position + players[i].position) - token;
				if (new Vector3(d.x, 0, d.z).magnitude < 0.01f) mate = i;
			}
			r.Shoot(players[mate].position);
			r.Wait(20);
			// the wait between the rounds is given back
			Assert.True(r.Field<float>(r.s.game, "levelTime") > 30.5f);
			Assert.Equal("0010", r.s.gui.tokenText.text);
			Assert.Contains("sound bing", r.Out);
			while (r.State != 3) {
				if (r.State == 1 && r.s.ball.IsShootable() && !r.Field<bool>(r.s.game, "matchStarted")) r.ShootAway();
				r.Wait(1);
			}
			Assert.Equal("00", r.s.gui.timeTextSeconds.text);
			r.Wait(30);
			Assert.Equal("10 POINTS", r.s.gui.matchScoreTextTitle.text);
			Assert.True(r.s.gui.scorePaneNewHighscore.enabled);
			Assert.Contains("dataHighscore30=10", File.ReadAllText(Path.Combine(r.dir, "playerprefs.txt")));
		}
	}
}
