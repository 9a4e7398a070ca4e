using UnityEngine;

/// <summary>
/// Shows an ice field with a looping sound and animation.
/// </summary>
public class Ice : PowerUp
{
	public Transform iceField;

	/// <summary>
	/// Powerup is finished
	/// </summary>
	public override void Finish()
	{
		opponentTeam.ToggleIce(false);
		// Puts animation 0 back to state 0, undoing the state 2 set in StartEffect.
		soundAndAnimation.SwitchAnimationState(0, 0);
		soundAndAnimation.TogglePowerupLoop(false, 1);
		iceField.renderer.enabled = false;
		powerUpManager.ShowMagicRenderer();
	}
	
	/// <summary>
	///  The powerup was aborted
	/// </summary>
	public override void Abort()
	{
		opponentTeam.ToggleIce(false);
		soundAndAnimation.SwitchAnimationState(0, 0);
		soundAndAnimation.TogglePowerupLoop(false, 1);
		// Unlike Finish, an abort shows no magic renderer.
		iceField.renderer.enabled = false;
	}
	
	/// <summary>
	/// Powerup has been started -- make ice field, play animation
	/// </summary>
	public override void StartEffect()
	{
		opponentTeam.ToggleIce(true);
		iceField.renderer.enabled = true;
		soundAndAnimation.SwitchAnimationState(0, 2);
		powerUpManager.ShowMagicRenderer();
		soundAndAnimation.TogglePowerupLoop(true, 1);
		powerUpManager.BallToClosest();
		powerUpManager.ToggleLaser(false);
	}
	
	/// <summary>
	/// Callback from Referee.cs.
	/// </summary>
	public void HitReferee()
	{
	}
}
