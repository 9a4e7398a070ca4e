using UnityEngine;

/// <summary>
/// Slows time and adds the trail, low pitch and a replacement shader.
/// </summary>
public class Acid : PowerUp
{
	public Shader acidShader;

	/// <summary>
	/// Power-Up is finished, remove effect
	/// </summary>
	public override void Finish()
	{
		// Restores normal speed and the physics step that StartEffect scaled down.
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		
		// stop the trail renderer
		game.ToggleTrail(false);
		// tell the ball it's no longer acid
		ball.ToggleAcid(false);
		// tell the referee he's no longer drunk
		opponentTeam.referee.ToggleAcid(false);
		// stop sound
		soundAndAnimation.ToggleLowPitch(false);
		// remove shader effect
		Camera.main.ResetReplacementShader();
	}
	
	/// <summary>
	/// The powerup was aborted
	/// </summary>
	public override void Abort()
	{
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		
		// stop the trail renderer
		game.ToggleTrail(false);
		// tell the referee he's no longer drunk
		opponentTeam.referee.ToggleAcid(false);
		// tell the ball it's no longer acid
		ball.ToggleAcid(false);
		// stop sound
		soundAndAnimation.ToggleLowPitch(false);
		// remove shader effect
		Camera.main.ResetReplacementShader();
	}
	
	/// <summary>
	/// Power-up is started
	/// </summary>
	public override void StartEffect()
	{
		Time.timeScale = 0.2f;
		// 0.02 × 0.2, so physics runs the same number of steps per game second at the slower
		// speed.
		Time.fixedDeltaTime = 0.004f;
		
		// start the trail renderer
		game.ToggleTrail(true);
		// tell the ball it's acid now
		ball.ToggleAcid(true);
		// tell the referee he's drunk now
		opponentTeam.referee.ToggleAcid(true);
		// start shader effect
		Camera.main.SetReplacementShader(acidShader, "RenderType");
		// start pitch sound

		soundAndAnimation.ToggleLowPitch(true);

		powerUpManager.BallToClosest();
		powerUpManager.ToggleLaser(false);
	}
	
	/// <summary>
	/// Ball has been scored. Stop effect.
	/// </summary>
	public override void Score()
	{
		// Scoring undoes the effect the same way as an abort.
		Abort();
	}
}
