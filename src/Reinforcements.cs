/*
 * Power-up that surrounds the players with soldiers. StartEffect spaces the soldiers evenly on an
 * ellipse at 0.7 of the player extents around the median, with a poof at each, and schedules
 * StartBlink to switch animation layer 4 after 8 seconds. Finish and Abort both park the soldiers
 * at x=300 hidden and call RemoveSoldiers on the ball; only Finish adds poofs, and only Abort
 * cancels the pending blink.
 */
using UnityEngine;


public class Reinforcements : PowerUp {

	public Transform[] soldierTransform;
	
	public override void Finish () {
		for (int i=0;i<soldierTransform.Length;i++) {
			powerUpManager.MakePoof(soldierTransform[i].position);
			soldierTransform[i].position = new Vector3(300,0,0);
			soldierTransform[i].renderer.enabled = false;
		}
		ball.RemoveSoldiers();
	}
	
	public override void Abort () {
		for (int i=0;i<soldierTransform.Length;i++) {
			soldierTransform[i].position = new Vector3(300,0,0);
			soldierTransform[i].renderer.enabled = false;
		}
		ball.RemoveSoldiers();
		CancelInvoke("StartBlink");
	}
	
	void StartBlink () {
		soundAndAnimation.SwitchAnimationState(4,1);
	}
	
	public override void	 StartEffect () {
		Vector3 playerMedian = game.GetPlayerMedian();	
		Vector3 playerExtents = game.GetPlayerExtents() * 0.7f;
		
		for (int i=0;i<soldierTransform.Length;i++) {
			// Soldier i sits at angle 2π·i/n, so four soldiers land at 0, 90, 180 and 270 degrees.
			float tt = Mathf.PI*2*i/soldierTransform.Length;
			soldierTransform[i].position = playerMedian + new Vector3(Mathf.Sin(tt) * playerExtents.x,0,Mathf.Cos(tt) * playerExtents.z);
			powerUpManager.MakePoof(soldierTransform[i].position);
			soldierTransform[i].renderer.enabled = true;
		}
		
		soundAndAnimation.SwitchAnimationState(4,0);

		Invoke("StartBlink",8);
		
		powerUpManager.BallToClosest();
	}
}
