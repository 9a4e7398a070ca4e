using UnityEngine;

/// <summary>
/// Adds a double to the opponent team, shown with a poof.
/// </summary>
public class Doppelganger : PowerUp
{
	public Renderer doppelgangerRenderer;
	public Material doppelgangerMaterial;

	/// <summary>
	/// Powerup is finished
	/// </summary>
	public override void Finish()
	{
		// remove doppelgänger
		opponentTeam.ToggleDoppelganger(false);
		// poof!
		powerUpManager.MakePoof(powerUpTransform.position);
	}
	
	/// <summary>
	/// The powerup was aborted
	/// </summary>
	public override void Abort()
	{
		opponentTeam.ToggleDoppelganger(false);
	}

	/// <summary>
	/// Blink!
	/// </summary>
	private void Blink()
	{
		// Switches animation 5 to state 2.
		soundAndAnimation.SwitchAnimationState(5, 2);
	}

	/// <summary>
	/// Powerup started -- create doppelgänger, poof him in, let him blink after a few seconds
	/// </summary>
	public override void StartEffect()
	{
		// ToggleDoppelganger returns the position where the poof should appear.
		Vector3 pos = opponentTeam.ToggleDoppelganger(true);
		powerUpManager.MakePoof(pos);
		powerUpManager.BallToClosest();
		doppelgangerRenderer.material = doppelgangerMaterial;
		soundAndAnimation.SwitchAnimationState(5, 0);

		// Invoke looks the method up by name, so Blink must keep its name.
		Invoke("Blink", 4.5f);
	}
}
