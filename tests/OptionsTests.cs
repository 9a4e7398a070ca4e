/*
 * Opens the options screen, taps its buttons through Run, and checks Settings, the textures shown
 * and the lines the game prints to the captured console.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests {
	/// <summary>
	/// Relies on the options control lying under the screen point (100, 50) and on twenty frames
	/// being enough for the screen to appear.
	/// </summary>
	static void Open(Run r) {
		r.Tap(100, 50);
		r.Wait(20);
	}

	[Fact]
	public void OptionsChangeAndSaveTheSettings() {
		using (Run r = new Run(prefs: Run.Level(2))) {
			Options o = r.s.options;
			Open(r);
			Assert.Equal(5, r.State);
			Assert.True(o.gameObject.activeSelf);
			r.Tap(o.musicToggle);
			Assert.False(Settings.GetMusicOn());
			Assert.Same(o.toggleOff, o.musicToggle.texture);
			r.Tap(o.sfxToggle);
			Assert.False(Settings.GetSFXOn());
			// With a best level of 2 saved, button 4 is refused and the level stays 2, while
			// button 1 selects level 1.
			r.Tap(o.levelButton[4]);
			Assert.Equal(2, Settings.GetLevel());
			r.Tap(o.levelButton[1]);
			Assert.Equal(1, Settings.GetLevel());
			Assert.Equal(1, r.s.game.GetLevel());
			// Level 1 is shown as difficulty 2, one above the level number.
			Assert.Equal("DIFFICULTY  2", o.difficultyText.text);
			r.Tap(o.timeButton);
			Assert.Equal(1, Settings.GetLevel());
			r.Clear();
			r.Tap(o.moreGamesButton);
			Assert.Contains("open http://www.games-portal.example", r.Out);
			r.Tap(o.websiteButton);
			Assert.DoesNotContain("game-website", r.Out);

			// the team colour: touch the palette, release saves it, OK returns
			r.Tap(o.teamColorButton);
			r.Wait(20);
			// Touches a point offset from the palette's centre, turned into screen pixels with the
			// main camera; the Move sets newColor before the release saves it.
			Vector3 p = r.OnScreen(r.s.palette.transform.position + new Vector3(0.45f, 0.005f, 0.2f));
			r.Down(p.x, p.y);
			r.Move(p.x, p.y);
			Color picked = o.newColor;
			Assert.NotEqual(Color.red, picked);
			r.Up(p.x, p.y);
			// Only two decimals are compared, because the colour read back from Settings need not
			// match exactly.
			Assert.Equal(picked.r, Settings.GetColor().r, 2);
			Assert.Equal(picked.b, Settings.GetColor().b, 2);
			Assert.Equal(Settings.GetColor(), o.teamColorButton.color);
			r.Tap(o.colorMenuOkButton);
			r.Wait(20);
			Assert.False(o.colorMenu.activeSelf);

			// reset, first aborted
			r.Tap(o.resetButton);
			r.Wait(20);
			r.Tap(o.resetPromptAbortButton);
			r.Wait(20);
			Assert.Equal(2, Settings.GetMaxLevel());
			r.Tap(o.resetButton);
			r.Wait(20);
			r.Tap(o.resetPromptResetButton);
			// Reset turns music back on, although the music toggle above turned it off.
			Assert.Equal(0, Settings.GetMaxLevel());
			Assert.Equal(0, r.s.game.GetLevel());
			Assert.True(Settings.GetMusicOn());
			r.Wait(20);

			r.Tap(o.saveButton);
			r.Wait(30);
			Assert.Equal(0, r.State);
			Assert.False(o.gameObject.activeSelf);
			Assert.Equal(-1, Camera.main.cullingMask);
		}
	}

	[Fact]
	public void TimeButtonCyclesTheLengthOnceLevelTenIsOpen() {
		// The best level is 10 but level 3 is selected; the first time-button tap moves the
		// selection to 10.
		using (Run r = new Run(prefs: Run.Level(10).Replace("dataSelectedLevel=10", "dataSelectedLevel=3"))) {
			Open(r);
			Options o = r.s.options;
			r.Tap(o.timeButton);
			Assert.Equal(10, Settings.GetLevel());
			Assert.Equal(10, r.s.game.GetLevel());
			Assert.Equal(60, Settings.GetLevelTime());
			Assert.Same(o.timeTextures[1], o.timeButton.texture);
			r.Tap(o.timeButton);
			r.Tap(o.timeButton);
			r.Tap(o.timeButton);
			Assert.Equal(30, Settings.GetLevelTime());
			Assert.True(o.timeModeText.enabled);
		}
		using (Run r = new Run(RuntimePlatform.Android)) {
			Open(r);
			r.Tap(r.s.options.websiteButton);
			Assert.Contains("open http://www.game-website.example", r.Out);
		}
	}
}
