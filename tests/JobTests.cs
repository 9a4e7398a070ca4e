using System.IO;
using UnityEngine;
using Xunit;

// One test for each job of the game, driven as a player drives it.
public class JobTests {
	[Fact]
	public void StartShowsTheTitleWithSavedSettings() {
		using (Run r = new Run()) {
			Assert.Contains("Initializing save game.", r.Out);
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
