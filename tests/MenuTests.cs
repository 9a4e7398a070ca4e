/*
 * Taps the pause buttons and the loudspeaker through Run, which presses and releases at each
 * GUITexture's screen centre, and checks state, Time and Settings after each tap.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void PauseStopsTimeAndExitGoesToTheTitle() {
		using (Run r = new Run()) {
			r.Wait(30);
			r.BeginAndPass(r.Closest(Vector3.zero, t => t.position != Vector3.zero));
			r.Wait(10);
			r.Tap(r.s.game.pauseButton);
			Assert.Equal(4, r.State);
			Assert.Equal(0, Time.timeScale);
			Assert.True(r.s.gui.pauseText.enabled);
			float time = Time.time;
			r.Wait(10);
			Assert.Equal(time, Time.time);
			r.Tap(r.s.game.pauseButtonResume);
			Assert.Equal(1, r.State);
			Assert.Equal(1, Time.timeScale);
			r.Tap(r.s.game.pauseButton);
			r.Tap(r.s.game.pauseButtonExit);
			Assert.Equal(0, r.State);
			Assert.True(r.s.gui.talnotia.enabled);
			Assert.False(r.s.gui.pauseObject.activeSelf);
		}
	}

	[Fact]
	public void LoudspeakerTogglesMusicAndEffectsEverywhere() {
		using (Run r = new Run()) {
			r.Tap(r.s.gui.loudspeaker);
			Assert.False(Settings.GetMusicOn() || Settings.GetSFXOn());
			Assert.Contains("dataMusicOn=0", File.ReadAllText(Path.Combine(r.dir, "playerprefs.txt")));
			Assert.Same(r.s.gui.loudspeakerOff, r.s.gui.loudspeaker.texture);
			r.Begin();
			// Releases the finger that Begin leaves down, so the next tap starts a new press.
			r.Up(480, 100);
			r.Tap(r.s.gui.loudspeaker);
			Assert.True(Settings.GetMusicOn() && Settings.GetSFXOn());
			r.Tap(r.s.game.pauseButton);
			// The output is cleared first, so the last check sees only what the toggle printed
			// while paused.
			r.Clear();
			r.Tap(r.s.gui.loudspeaker);
			Assert.False(Settings.GetMusicOn() || Settings.GetSFXOn());
			Assert.DoesNotContain("sound", r.Out);
		}
	}
}
