using UnityEngine;

/// <summary>
/// Places one tree on each position returned by opponentTeam.
/// </summary>
public class Forest : PowerUp
{
	public Transform[] treeTransform;
	
	/// <summary>
	///  Powerup is finished
	/// </summary>
	public override void Finish()
	{
		Debug.Log("End forest");
		opponentTeam.ToggleTree(false);
		
		for (int i = 0; i < treeTransform.Length; i++)
		{
			powerUpManager.MakePoof(treeTransform[i].position);
			//Needed for pause
			treeTransform[i].position = new Vector3(450, 0, 0);
		}
	}
	
	/// <summary>
	///  The powerup is aborted
	/// </summary>
	public override void Abort()
	{
		Debug.Log("End forest");
		opponentTeam.ToggleTree(false);
		
		for (int i = 0; i < treeTransform.Length; i++)
		{
			// Parks the trees off the field without the poof that Finish shows.
			treeTransform[i].position = new Vector3(450, 0, 0);
		}
	}

	/// <summary>
	///  Powerup started -- drop a few trees onto the field
	/// </summary>
	public override void StartEffect()
	{
		opponentTeam.ToggleTree(true);
		Transform[] positions = opponentTeam.GetPositions();
		// treeTransform must have at least as many entries as the returned positions.
		for (int i = 0; i < positions.Length; i++)
		{
			treeTransform[i].position = positions[i].position;
		}
		powerUpManager.ShowMagicRenderer();
		powerUpManager.BallToClosest();
	}
	
	/// <summary>
	///  Callback from Referee.cs. Called when the Referee has touched a tree.
	/// </summary>
	public void HitReferee()
	{
	}
}
