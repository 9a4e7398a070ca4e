/*
 * Base behaviour for collectible power-ups. Init stores the shared scene references, hides the
 * pickup and picks the sign's texture cell. Position then places the pickup on the field and marks
 * it ACTIVE, and AnimatePowerUp bobs and spins the sign while it waits. PickUp or Remove hides it
 * again and returns it to IDLE. Subclasses override StartEffect, Finish, Abort and Score to apply
 * and undo their effects, and runningTime is read and written through GetTimeForNextAction and
 * SetTimeForNextAction.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {

	[HideInInspector]
	public const int IDLE = 0;
	[HideInInspector]
	public const int ACTIVE = 1;
	
	[HideInInspector]
	public Vector3 currentPosition;

	public Transform powerUpTransform;
	public Renderer signRenderer;
	public int type;
	
	[HideInInspector]
	public int state;
	
	[HideInInspector]
	public Rigidbody ballRigidbody;
	[HideInInspector]
	public OpponentTeam opponentTeam;
	[HideInInspector]
	public PowerUpManager powerUpManager;
	[HideInInspector]
	public Ball ball;
	[HideInInspector]
	public Game game;
	[HideInInspector]
	public SoundAndAnimation soundAndAnimation;

	public float runningTime = 3;
	
	
	
	public void Init (Rigidbody ballRigidbody, OpponentTeam opponentTeam, PowerUpManager powerUpManager, Ball ball, Game game, SoundAndAnimation soundAndAnimation) {
		this.ballRigidbody = ballRigidbody;
		this.opponentTeam = opponentTeam;
		this.powerUpManager = powerUpManager;
		this.ball = ball;
		this.game = game;
		this.soundAndAnimation = soundAndAnimation;
		this.collider.enabled = false;
		this.powerUpTransform.renderer.enabled = false;
		
		// The sign texture is a 4-column atlas. The column is type mod 4, taken from the
		// fractional part of type*0.25, and the row is type/4 truncated, stepping down 0.25 per
		// row; for type 5 the offset is x = 1.25 - 1 = 0.25 and y = -0.25.
		float py = (int)(type/4f) * -0.25f;
		signRenderer.material.SetTextureOffset("_MainTex",new Vector2(type*0.25f - (int)(type*0.25f),py));		
		
	}
	
	public void Position (Vector3 pos) {
		// The stored point is shifted 0.02 on x and z from pos, and PickUp and Remove move the
		// root transform back to this shifted point.
		this.currentPosition = pos - new Vector3(0.02f,0,0.02f);
		powerUpTransform.localEulerAngles = new Vector3(35, 0,0);
		this.transform.position = pos;
		this.collider.enabled = true;
		this.powerUpTransform.renderer.enabled = true;
		this.state = ACTIVE;
	}
	
	public void AnimatePowerUp (float speed) {
		// A speed of -1 means no animation, so the sign is snapped back to its 35-degree tilt
		// instead.
		if (speed != -1) {
			// The sign bobs between 0.04 and 0.06 above currentPosition: a base of 0.05 plus a
			// sine of amplitude 0.01.
			powerUpTransform.position = currentPosition + Vector3.up * (Mathf.Sin(Time.time*5)*0.01f + 0.05f);
			powerUpTransform.RotateAround(powerUpTransform.forward, speed);
		} else {
			powerUpTransform.localEulerAngles = new Vector3(35, 0,0);		
		}
	
	}
	
	public virtual void Finish() {
	
	}
	
	public virtual void PickUp() {
		this.collider.enabled = false;
		this.powerUpTransform.renderer.enabled = false;
		this.transform.position = currentPosition;
		this.state = IDLE;
	}
	
	public virtual float GetTimeForNextAction() {
		return this.runningTime;		
	}
	
	public void SetTimeForNextAction(float t) {
		this.runningTime = t;		
	}
	
	public virtual void Score() {
	
	}
	
	public virtual void Abort () {
	
	}
	
	public virtual void StartEffect () {
		
	}
	
	public void Remove (bool poof) {
		// Only an ACTIVE pickup is hidden, so a repeated call or a call after PickUp changes
		// nothing; a poof is spawned at the sign's last position.
		if (this.state == ACTIVE) {
			this.collider.enabled = false;
			this.powerUpTransform.renderer.enabled = false;
			if (poof) {
				powerUpManager.MakePoof(this.powerUpTransform.position);
			}
			this.transform.position = currentPosition;
			this.state = IDLE;
		}
	}
}
