/*
 * Steps through the tutorial in one Run. It checks that each line is typed out over time and that
 * each step reached is stored by Settings and written to playerprefs.txt.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests {
	[Fact]
	public void TutorialStepsAreTypedAndSaved() {
		using (Run r = new Run()) {
			r.Wait(30);
			r.BeginAndPass(r.Closest(Vector3.zero, t => t.position != Vector3.zero));
			r.Wait(20);
			string text = r.s.tutorial.tutorialText.text;
			// Part way through, the text is a non-empty strict prefix of the full line, which
			// shows it appears a letter at a time.
			Assert.True(text.Length > 0 && text.Length < 24 && "Pass to your own players".StartsWith(text));
			r.Wait(30);
			Assert.Equal("Pass to your own players", r.s.tutorial.tutorialText.text);
			r.Pass();
			r.Pass();
			r.Wait(60);
			// Two passes move the saved step to 1.
			Assert.Equal(1, Settings.GetTutorial());
			Assert.Equal("Hit the referee with the ball", r.s.tutorial.tutorialText.text);
			r.ScoreOnReferee();
			r.Wait(40);
			Assert.Equal(2, Settings.GetTutorial());
			r.PickUp("LASER");
			r.Wait(40);
			Assert.Equal(3, Settings.GetTutorial());
			// The step is written to the prefs file as well.
			Assert.Contains("dataTutorialStep=3", File.ReadAllText(Path.Combine(r.dir, "playerprefs.txt")));
		}
	}
}
