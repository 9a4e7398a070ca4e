/*
 * Plays from selected level 0 with a higher best level saved, makes one pass to start, then lets
 * Run.PickUp wait for a named power-up and shoot the ball into it; the effects are read from
 * renderers, private fields and Time.timeScale.
 */
using UnityEngine;
using Xunit;

public class PowerUpTests {
	[Fact]
	public void APowerUpTouchedByTheBallRunsUntilItsTimeEnds() {
		using (Run r = new Run(prefs: Run.Level(0, 2))) {
			r.Wait(30);
			r.BeginAndPass(r.Closest(Vector3.zero, t => t.position != Vector3.zero));
			Ice ice = (Ice)r.PickUp("ICE");
			Assert.NotNull(ice);
			Assert.True(r.s.powerUpManager.powerUpText.enabled);
			Assert.Equal("ICE", r.s.powerUpManager.powerUpText.text);
			Assert.True(ice.iceField.renderer.enabled);
			Assert.True(r.Field<bool>(r.s.referee, "ice"));
			Assert.Equal(1, r.Field<float>(r.s.referee, "agility"));
			// 31 frames later only the name text has gone; 90 more end the ice, and the referee's
			// agility goes from 1 back to 20.
			r.Wait(31);
			Assert.False(r.s.powerUpManager.powerUpText.enabled);
			r.Wait(90);
			Assert.False(ice.iceField.renderer.enabled);
			Assert.False(r.Field<bool>(r.s.referee, "ice"));
			Assert.Equal(20, r.Field<float>(r.s.referee, "agility"));

			ice = (Ice)r.PickUp("ICE");
			Assert.True(ice.iceField.renderer.enabled);
			// ShootAway ends the round, which switches this second ice field off before its time
			// runs out.
			r.ShootAway();
			r.Wait(30);
			Assert.False(ice.iceField.renderer.enabled);
		}
	}
}

public class PlacedEffectTests {
	[Fact]
	public void ReinforcementsRingTheTeamAndTheWormholeStretchesFromItsStart() {
		using (Run r = new Run(prefs: Run.Level(0, 10))) {
			r.Wait(30);
			r.BeginAndPass(r.Closest(Vector3.zero, t => t.position != Vector3.zero));
			Reinforcements rf = (Reinforcements)r.PickUp("REINFORCEMENTS");
			Vector3 centre = Vector3.zero;
			foreach (Transform t in rf.soldierTransform) centre += t.position / rf.soldierTransform.Length;
			Assert.True(Vector3.Distance(centre, r.s.game.GetPlayerMedian()) < 0.001f);
			Assert.NotNull(r.PickUp("WORMHOLE"));
			Assert.True(r.s.ball.transform.localScale.x < 1.5f);
		}
	}
}

public class AcidTests {
	[Fact]
	public void AcidSlowsTimeWithATrailUntilItEnds() {
		using (Run r = new Run(prefs: Run.Level(0, 8))) {
			r.Wait(30);
			r.BeginAndPass(r.Closest(Vector3.zero, t => t.position != Vector3.zero));
			Assert.NotNull(r.PickUp("ACID"));
			Assert.True(r.s.ball.trailRenderer.enabled);
			Assert.Equal(0.2f, Time.timeScale);
			r.Wait(240);
			Assert.Equal(1, Time.timeScale);
			Assert.False(r.s.ball.trailRenderer.enabled);
		}
	}
}
