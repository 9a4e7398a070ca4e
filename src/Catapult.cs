using UnityEngine;

/// <summary>
/// Stops the ball at a catapult graphic and widens the view until the ball lands.
/// </summary>
public class Catapult : PowerUp
{
	float originalFOV;
	public Transform catapult;
	public Transform catapultOpen;
	
	/// <summary>
	/// Catapult has landed
	/// </summary>
	public override void Finish()
	{
		// Restores the field of view saved in StartEffect.
		Camera.main.fieldOfView = originalFOV;
		ball.MakeCatapult(false);
		game.ToggleCatapult(false);
		opponentTeam.ToggleCatapult(false);
		opponentTeam.ToggleWait(false);
		// -200 on every axis parks both graphics off the field.
		catapultOpen.position = new Vector3(-200,-200,-200);
		catapult.position = new Vector3(-200,-200,-200);
	}
	
	/// <summary>
	/// The powerup was aborted
	/// </summary>
	public override void Abort()
	{
		Camera.main.fieldOfView = originalFOV;
		ball.MakeCatapult(false);
		game.ToggleCatapult(false);
		opponentTeam.ToggleCatapult(false);
		opponentTeam.ToggleWait(false);
		catapultOpen.position = new Vector3(-200, -200, -200);
		catapult.position = new Vector3(-200, -200, -200);
	}

	/// <summary>
	/// Move to catapult graphic away
	/// </summary>
	public void ShootCatapult()
	{
		// Swaps the closed graphic for the open one at the same spot.
		catapultOpen.position = catapult.position;
		catapult.position = new Vector3(-200, -200, -200);
	}
	
	/// <summary>
	/// Powerup started -- stop the ball, place the catapult at it, widen the camera view
	/// </summary>
	public override void StartEffect()
	{
		// Must be saved before the field of view is changed below.
		originalFOV = Camera.main.fieldOfView;
		ball.MakeCatapult(true);
		game.ToggleCatapult(true);
		opponentTeam.ToggleWait(true);
		opponentTeam.ToggleCatapult(true);
		
		// Both velocities are cleared so the ball stays still at the catapult.
		ballRigidbody.velocity = Vector3.zero;
		ballRigidbody.angularVelocity = Vector3.zero;
		catapult.position = ballRigidbody.position;
		
		Camera.main.fieldOfView = 64;
		powerUpManager.ToggleLaser(false);
	}
}
