using UnityEngine;

/// <summary>
/// Finish and Abort do nothing; the laser is switched off through Hide, which
/// PowerUpManager.ToggleLaser(false) calls.
/// </summary>
public class Laser : PowerUp
{
	public Renderer laserRenderer;

	/// <summary>
	/// Powerup is finished
	/// </summary>
	public override void Finish()
	{
	}
	
	/// <summary>
	/// The powerup was aborted
	/// </summary>
	public override void Abort()
	{
	}

	/// <summary>
	/// Hide the laser
	/// </summary>
	public void Hide()
	{
		laserRenderer.enabled = false;
		ball.ToggleLaser(false);
	}
	
	/// <summary>
	/// Powerup is started -- toggle laser on, give ball the ability to raycast
	/// </summary>
	public override void StartEffect()
	{
		laserRenderer.enabled = true;
		// Sets the manager flag that keeps type 0 from being drawn while the laser is on.
		powerUpManager.ToggleLaser(true);
		ball.ToggleLaser(true);
		powerUpManager.BallToClosest();
		soundAndAnimation.PlayLaser();
	}
}
