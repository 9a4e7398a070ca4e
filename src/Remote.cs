/*
 * Power-up that turns on remote mode in both game and ball, shows the magic renderer, starts
 * powerup loop 0, makes the referee nervous and switches the laser off. Finish and Abort run the
 * same teardown: remote off, nervosity off, loop stopped, then the ball is shot at the closest
 * player.
 */
using UnityEngine;

public class Remote : PowerUp {
	
	public override void Finish() {	
		Debug.Log ("Finish magnet.");
		game.ToggleRemote(false);
		ball.ToggleRemote(false);
		opponentTeam.SetRefereeNervosity(false);
		soundAndAnimation.TogglePowerupLoop(false,0);
		ball.ShotAtClosestPlayer();
	}
	
	public override void Abort() {	
		Debug.Log ("Abort magnet.");
		game.ToggleRemote(false);
		ball.ToggleRemote(false);
		opponentTeam.SetRefereeNervosity(false);
		soundAndAnimation.TogglePowerupLoop(false,0);
		ball.ShotAtClosestPlayer();
	}
	
	public override void StartEffect () {
		game.ToggleRemote(true);
		ball.ToggleRemote(true);
		powerUpManager.ShowMagicRenderer();
		soundAndAnimation.TogglePowerupLoop(true,0);
		opponentTeam.SetRefereeNervosity(true);
		powerUpManager.ToggleLaser(false);
	}
	
	
}
