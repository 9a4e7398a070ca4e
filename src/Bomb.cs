using UnityEngine;

/// <summary>
/// Turns the ball into a bomb that explodes when the effect finishes.
/// </summary>
public class Bomb : PowerUp
{
	public ParticleSystem particleSystem;

	/// <summary>
	/// Powerup is finished, make explosion, make your player a bit dizzy, reset effect
	/// </summary>
	public override void Finish()
	{
		soundAndAnimation.PlayPowerupSFX(1);
		ball.MakeBomb(false, true);
		// Moves the emitter to the ball before emitting so the blast appears where the ball is.
		particleSystem.transform.position = ball.transform.position;
		particleSystem.Emit(100);
		opponentTeam.Bomb();
	}
	
	/// <summary>
	/// The powerup was aborted
	/// </summary>
	public override void Abort()
	{
		ball.MakeBomb(false, false);
	}
	
	/// <summary>
	/// Start the power-up
	/// </summary>
	public override void StartEffect()
	{
		// The bomb starts from where the power-up was picked up.
		ballRigidbody.position = powerUpTransform.position;
		ball.MakeBomb(true, false);
		soundAndAnimation.PlayBombTick();
		Debug.Log("Make Bomb");
	}
}
