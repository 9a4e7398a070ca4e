/*
 * Checks sharing, screenshots, title links and off-screen indicators, each on a fresh Run, some
 * built for a given platform. The assertions read files written under r.dir and lines logged to
 * r.Out.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenTests {
	[Fact]
	public void ShareSavesTheSnapshotAndHandsItOn() {
		// This Run is built for the iPhone platform, and after the win the share button must be
		// enabled.
		using (Run r = new Run(RuntimePlatform.IPhonePlayer, 1, Run.Level(0))) {
			r.WinMatch(false);
			Assert.True(r.s.gui.scorePaneShare.enabled);
			r.Tap(r.s.gui.scorePaneShare);
			string file = Path.Combine(r.dir, "kindofsoccer.png");
			Assert.True(File.Exists(file));
			// The first byte matches the start of the PNG signature, so the file holds an encoded
			// image and is not merely present.
			Assert.Equal(0x89, File.ReadAllBytes(file)[0]);
			// The shared text carries both scores and a file URL pointing at the snapshot saved in
			// r.dir.
			Assert.Contains("share Me 5 - Referee " + r.OpponentScore + "\n#kindofsoccer www.pitchgame.example file://" + r.dir + "/kindofsoccer.png", r.Out);
		}
	}

	[Fact]
	public void KeySTakesAScreenshot() {
		using (Run r = new Run()) {
			Host.Key(KeyCode.S);
			Host.Frame();
			// The screenshot is named after the frame count at the time of the check.
			Assert.True(File.Exists(Path.Combine(r.dir, Time.frameCount + ".png")));
		}
	}

	[Fact]
	public void TitleLinksOpenTheirAddresses() {
		using (Run r = new Run()) {
			r.Tap(900, 50);
			r.Tap(900, 130);
			r.Tap(400, 600);
			Assert.Contains("open https://itunes.apple.com/app/idYOUR_APP_ID", r.Out);
			Assert.Contains("open https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID", r.Out);
			Assert.Contains("open http://www.norronor.com", r.Out);
		}
		// On Android the same taps must log no open line at all.
		using (Run r = new Run(RuntimePlatform.Android)) {
			r.Tap(900, 50);
			r.Tap(400, 600);
			Assert.DoesNotContain("open", r.Out);
		}
	}

	[Fact]
	public void PlayersOutOfViewGetAnIndicatorAtTheEdge() {
		using (Run r = new Run()) {
			r.Wait(30);
			// The pass is aimed at the player closest to (2,0,0); the final check requires at
			// least one player to be out of view afterwards.
			r.BeginAndPass(r.Closest(new Vector3(2, 0, 0), t => r.Clear(t.position)));
			r.Wait(60);
			Renderer[] players = r.s.game.GetPlayerRenderers();
			int hidden = 0;
			for (int i = 0; i < players.Length; i++) {
				Vector3 p = r.s.gui.positionIndicator[i].position;
				if (players[i].isVisible) {
					// An indicator for a visible player is parked at x = 2.
					Assert.Equal(2, p.x);
				} else {
					hidden++;
					// An indicator for a hidden player must sit on one of the four edge values.
					Assert.True(p.x == 0.03f || p.x == 0.96f || p.y == 0.042f || p.y == 0.95f);
				}
			}
			Assert.True(hidden > 0);
		}
	}
}
