/*
 * Power-up that records the position of the player closest to the referee as a warp target, sends
 * opponents back to formation and hands the target to the ball's wormhole mode. Finish and Abort
 * reverse both with the same stored position.
 */
using UnityEngine;

public class Wormhole : PowerUp {

	public Transform wormhole1;
	public Transform wormhole2;
	Vector3 warpPosition;
	
	public override void Finish() {	
		opponentTeam.BackToFormation(false);		
		ball.ToggleWormhole(false,warpPosition);

	}
		
	public override void Abort() {
	
		opponentTeam.BackToFormation(false);		
		ball.ToggleWormhole(false,warpPosition);

	}
	

	
	void Warp() {
		// Places the ball one unit above the target and makes it visible again.
		ballRigidbody.position = warpPosition + Vector3.up;
		ballRigidbody.renderer.enabled = true;
	}
	
	public override void StartEffect () {	
		warpPosition = game.GetClosestPlayer(game.refereeTransform.position).position;
		opponentTeam.BackToFormation(true);		
		ball.ToggleWormhole(true,warpPosition);
	}
}
