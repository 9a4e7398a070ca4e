/*
 * Wins a match from saved levels five and nine, each in a fresh Run, and checks which dialog opens
 * and where its abort button leads.
 */
using UnityEngine;
using Xunit;

public class DialogTests {
	[Fact]
	public void FirstWinsOfLevelFiveAndNineOpenTheirDialogs() {
		using (Run r = new Run(RuntimePlatform.Android, 1, Run.Level(5))) {
			r.WinMatch();
			Assert.True(r.s.gui.dialogObject.activeSelf);
			Assert.StartsWith("PLEASE RATE", r.s.gui.dialogText.text);
			r.Tap(r.s.gui.dialogAbortButton);
			Assert.Contains("open market://details?id=YOUR_PACKAGE_ID", r.Out);
			r.Wait(30);
			Assert.False(r.s.gui.dialogObject.activeSelf);
			Assert.Equal(0, r.State);
		}
		// The same win at level five on the default Linux platform opens no dialog, so the rating
		// prompt depends on the platform.
		using (Run r = new Run(prefs: Run.Level(5))) {
			r.WinMatch();
			Assert.False(r.s.gui.dialogObject.activeSelf);
		}
		using (Run r = new Run(prefs: Run.Level(9))) {
			r.WinMatch();
			Assert.StartsWith("TIME MODE", r.s.gui.dialogText.text);
			r.Tap(r.s.gui.dialogAbortButton);
			Assert.False(r.s.gui.dialogObject.activeSelf);
			Assert.Equal(5, r.State);
			Assert.True(r.s.options.gameObject.activeSelf);
		}
	}
}
