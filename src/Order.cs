using UnityEngine;

/// <summary>
/// Reorders the player lines and swaps the field line texture to match.
/// </summary>
public class Order : PowerUp
{
	public Texture2D standardLines;
	public Texture2D orderedLines;
	public Material fieldMaterial;
	
	/// <summary>
	/// Powerup is finished
	/// </summary>
	public override void Finish()
	{
		powerUpManager.ShowMagicRenderer();
		fieldMaterial.SetTexture("_Lines", standardLines);
	}
	
	/// <summary>
	/// The powerup was aborted
	/// </summary>
	public override void Abort()
	{
		fieldMaterial.SetTexture("_Lines", standardLines);
	}
	
	/// <summary>
	/// Powerup started -- move position quads of players in array, throw ball to players, update graphic
	/// </summary>
	public override void StartEffect()
	{
		game.OrderPowerUp();
		// Places the ball at the player with index 2 after the reordering.
		ballRigidbody.position = game.GetPlayers()[2].position;
		// Reordering moves the players, so spawn spots are reloaded after OrderPowerUp.
		powerUpManager.UpdateCoverPositions();
		powerUpManager.ShowMagicRenderer();
		fieldMaterial.SetTexture("_Lines", orderedLines);
	}
}
