/*
 * Power-up that freezes the opposing team, switches sound to stop mode, sends the ball to the
 * closest player and schedules the end sound. Finish and Abort lift the stop and cancel a pending
 * end sound.
 */
using UnityEngine;

public class Stop : PowerUp {
	
	public Renderer laserRenderer;
	
	float originalFog;
	
	public override void Finish() {	
		opponentTeam.ToggleStop(false);
		soundAndAnimation.ToggleStop(false);
		CancelInvoke("PlayEndSFX");
	}
	
	public override void Abort() {
		opponentTeam.ToggleStop(false);
		soundAndAnimation.ToggleStop(false);
		CancelInvoke("PlayEndSFX");
	}
	
	void PlayEndSFX () {
		soundAndAnimation.PlayStopEnd();
	}
	
	public override void StartEffect () {
		opponentTeam.ToggleStop(true);
		soundAndAnimation.ToggleStop(true);		
		powerUpManager.BallToClosest();
		originalFog = RenderSettings.fogStartDistance;
		soundAndAnimation.PlayStop();
		// The end sound plays 0.4 s before runningTime runs out, which is 2.6 s with the default
		// of 3.
		Invoke("PlayEndSFX",runningTime-0.4f);
	}
}
