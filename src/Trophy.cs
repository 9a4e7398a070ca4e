/*
 * Power-up that puts a trophy at the ball's position with particles and puts the opposing team
 * into trophy mode aimed at that point, then sends the ball to the closest player. Finish and
 * Abort poof at the trophy, end trophy mode, park the trophy at x=300, stop the particles and hide
 * it.
 */
using UnityEngine;

public class Trophy : PowerUp {
		
	public Transform trophyTransform;
	public ParticleSystem particleSystem;
	
	public override void Finish() {
		powerUpManager.MakePoof(trophyTransform.position);
		opponentTeam.ToggleTrophy(false,ballRigidbody.position);
		trophyTransform.position = new Vector3(300,0,0);
		particleSystem.Stop();
		trophyTransform.renderer.enabled = false;

	}
	
	public override void Abort() {
		powerUpManager.MakePoof(trophyTransform.position);
		opponentTeam.ToggleTrophy(false,ballRigidbody.position);
		trophyTransform.position = powerUpTransform.position;
		trophyTransform.position = new Vector3(300,0,0);
		particleSystem.Stop();
		trophyTransform.renderer.enabled = false;
		}
	
	public override void StartEffect (){		
		opponentTeam.ToggleTrophy(true, ballRigidbody.position);
		powerUpManager.ShowMagicRenderer();
		trophyTransform.position = ballRigidbody.position;
		powerUpManager.MakePoof (trophyTransform.position);
		particleSystem.Play();
		trophyTransform.renderer.enabled = true;		
		powerUpManager.BallToClosest();
	}
}
