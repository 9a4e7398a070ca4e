/*
 * Drives one opponent as a small state machine that moves the object by writing transform.position
 * every frame rather than through physics. Update branches on the state: IDLE drifts back to the
 * start point, GET_BALL, GET_PLAYER and TROPHY steer toward a target, ICE slides at a fixed
 * velocity, and BOMBED slows down and then removes the opponent. Targets are recomputed only once
 * every 30 frames, and velocity eases toward them at a rate set by agility. The public toggle
 * methods switch states or set speed and agility to zero to freeze the opponent. Init must run
 * before any state that reads ballRigidbody.
 */
using UnityEngine;

public class Opponent : MonoBehaviour {
	
	/// <summary>
	/// In START, Update takes the last branch but recomputes no target, so the opponent only eases
	/// toward the last targetVelocity, which Reset clears to zero.
	/// </summary>
	private const int START = -1;
	private const int INACTIVE = -2;
	
	private const int IDLE = 0;
	private const int GET_BALL = 1; 
	private const int GET_PLAYER = 2;
	
	private const int TROPHY = 3;
	private const int ICE = 4;
	private const int BOMBED = 5;
	
	/// <summary>
	/// The un-toggle methods and ResetMovementProperties restore these values, not the per-level
	/// speed that Reset sets.
	/// </summary>
	private const float STANDARD_SPEED = 0.12f;
	private const float STANDARD_AGILITY = 10.0f;
	
	// Parameters
	public Mesh[] opponentSkinTypes;
	
	public Material standardOpponentMaterial;
	
	// References
	private Rigidbody ballRigidbody;
	
	// Positions
	private Vector3 startPosition;
	
	// Velocities
	private int state = START;
	private Vector3 velocity = Vector3.zero;
	private Vector3 targetVelocity = Vector3.zero;
	
	// Inputs
	private float speed = STANDARD_SPEED;
	private float agility = STANDARD_AGILITY;
	
	// Targets
	private Vector3 targetPosition;
	private Transform targetTransform;
	
	// AI State
	private int AIframe;
		
	// Timers
	private float bombedTime;
	
	// Effects
	private bool ice;
	
	
	
	void Start () {
		// Replaces the inspector value with the shared material, so Deactivate can put it back
		// after Bomb has swapped in a per-instance material through renderer.material.
		standardOpponentMaterial = renderer.sharedMaterial;
		
		startPosition = transform.position;
		state = START;
		
		GetComponent<MeshFilter>().mesh = opponentSkinTypes[Random.Range(0, opponentSkinTypes.Length)];
	}
	
	/// <summary>
	/// AIframe is the frame of the 30-frame cycle on which this opponent replans; OpponentTeam
	/// passes 5 to 19.
	/// </summary>
	public void Init(Rigidbody ballRigidbody, int AIframe) {
		this.AIframe = AIframe;
		
		this.ballRigidbody = ballRigidbody;
		
		state = IDLE;
	}
	
	void Update() {
		if(state == INACTIVE) 		{}
		else if(state == IDLE) 		{
			if(Time.frameCount%30 == AIframe)  {
				// The target points at the start position plus one random jitter of up to 0.1
				// applied to both x and z, and it is normalized to the full speed.
				targetVelocity = startPosition-transform.position + new Vector3(1, 0, 1)*Random.value*0.1f;
				targetVelocity = targetVelocity.normalized * speed;
			}
			
			// Exponential easing toward the target. With agility 10 and deltaTime 0.02 this gives
			// 0.8 of the old velocity plus 0.2 of the target. With agility 0 the velocity stays as
			// it is, which is why the freezing toggles also zero it.
			velocity = (1-Time.deltaTime*agility)*velocity + Time.deltaTime*agility*targetVelocity;
			transform.position += velocity*Time.deltaTime;
		}
		else if(state == ICE) 		{
			// No easing here, so the velocity set by ToggleIce or ToggleStop holds until the state
			// changes.
			transform.position += velocity*Time.deltaTime;
		}
		else if(state == BOMBED) {
			// Decays by 5*deltaTime per frame, about 8% at 60 fps, and the opponent is removed
			// after 2 seconds.
			velocity *= (1-Time.deltaTime*5.0f);
			transform.position += velocity*Time.deltaTime;
			
			bombedTime += Time.deltaTime;
			
			if(bombedTime > 2.0f) {
				Deactivate();
			}
		}
		else {
			Debug.DrawRay(transform.position, targetPosition-transform.position);
			
			if(Time.frameCount%30 == AIframe)  {
				if(state == GET_BALL) 			{		// Try get the ball
					targetVelocity = ballRigidbody.position - transform.position;
					targetVelocity = targetVelocity.normalized * speed;
					// The y component is zeroed after normalizing, so if the ball is above the
					// opponent the horizontal speed falls below speed.
					targetVelocity.y = 0;
				}
				else if(state == GET_PLAYER) 	{		// Cover a player
					targetVelocity = targetPosition - transform.position;
					targetVelocity = targetVelocity.normalized * speed;
					targetVelocity.y = 0;
				}
				else if(state == TROPHY) 		{		// Collect the trophy
					targetVelocity = targetPosition - transform.position;
					targetVelocity = targetVelocity.normalized * speed;
					targetVelocity.y = 0;
				}
			}
			
			velocity = (1-Time.deltaTime*agility)*velocity + Time.deltaTime*agility*targetVelocity;
			transform.position += velocity*Time.deltaTime;
		}
	}
	
	public void GetBall() {
		// Frozen, bombed and inactive opponents ignore new orders. The same guard appears in Idle
		// and SetPosition.
		if(state != INACTIVE && state != ICE && state != BOMBED) {
			targetTransform = ballRigidbody.transform;
			state = GET_BALL;
		}
	}
	
	public void Idle() {
		if(state != INACTIVE && state != BOMBED && state != ICE) {
			state = IDLE;
		}
	}
	
	public void SetPosition(Vector3 targetPosition) {
		if(state != INACTIVE && state != BOMBED && state != ICE) {
			this.targetPosition = targetPosition;
			state = GET_PLAYER;
		}
	}
	
	public void ToggleIce(bool b) {
		if(b && state != INACTIVE && state != BOMBED) {
			agility = 0.0f;
			speed = 0.0f;
			
			// Within 0.4 of the ball it slides directly away from the ball; otherwise it slides in
			// a random horizontal direction. Either way it moves at a fixed 0.03.
			if(Vector3.Distance(transform.position, ballRigidbody.position) < 0.4f)
				velocity = transform.position - ballRigidbody.position;
			else
				velocity = Random.onUnitSphere;
			velocity.y = 0;
			velocity = velocity.normalized * 0.03f;
			
			state = ICE;
		}
		else if(state != INACTIVE && state != BOMBED) {
			agility = STANDARD_AGILITY;
			speed = STANDARD_SPEED;
			if(state != INACTIVE)
				state = IDLE;
		}
	}
	
	/// <summary>
	/// Unlike the ice and stop toggles, this does not change the state. It only freezes the
	/// opponent, hides it, sends it back to its start point and switches its layer between 16 and
	/// 10.
	/// </summary>
	public void ToggleTree(bool b) {
		if(b) {
			agility = 0.0f;
			speed = 0.0f;
			transform.position = startPosition;
			velocity = Vector3.zero;
			
			renderer.enabled = false;
			gameObject.layer = 16;
		}
		else {
			agility = STANDARD_AGILITY;
			speed = STANDARD_SPEED;
			renderer.enabled = true;
			gameObject.layer = 10;
		}
	}
	
	public void ToggleWait(bool b) {
		if(b) {
			agility = 0.0f;
			speed = 0.0f;
			velocity = Vector3.zero;
			gameObject.layer = 16;
		}
		else {
			agility = STANDARD_AGILITY;
			speed = STANDARD_SPEED;
			gameObject.layer = 10;
		}
	}
	
	public void ResetMovementProperties() {
		speed = STANDARD_SPEED;
		agility = STANDARD_AGILITY;
	}
	
	public void ToggleTrophy(bool b, Vector3 v) {
		if(state != INACTIVE) {
			if(b) {
				state = TROPHY;
				targetPosition = v;
			}
			else {
				state = IDLE;
			}
		}
	}
	
	/// <summary>
	/// Stop reuses the ICE state with zero velocity, so the opponent stands still until it is
	/// toggled off back to IDLE.
	/// </summary>
	public void ToggleStop(bool b) {
		if(b && state != INACTIVE) {
			agility = 0.0f;
			speed = 0.0f;
			velocity = Vector3.zero;
			
			state = ICE;
		}
		else if(state != INACTIVE) {
			agility = STANDARD_AGILITY;
			speed = STANDARD_SPEED;
			if(state != INACTIVE)
				state = IDLE;
		}
	}
	
	public void Reset(int level) {
		startPosition = transform.position;
		targetVelocity = Vector3.zero;
		renderer.enabled = true;
		collider.enabled = true;
		
		state = START;
		
		// Level 3 gives 0.08 + 0.03 = 0.11, and level 10 is fixed at 0.14.
		speed = level == 10 ? 0.14f : 0.08f + 0.01f*level;
	}
	
	public void Bomb() {
		renderer.material.SetTextureOffset("_MainTex", new Vector2(0, -0.5f));
		
		// Pushes the opponent 0.1 straight away from the ball, then keeps that unit velocity as
		// the start of the decaying slide.
		velocity = (transform.position - ballRigidbody.position).normalized;
		transform.position += velocity*0.1f;
		
		state = BOMBED;
		bombedTime = 0.0f;
	}
	
	public void Deactivate() {
		state = INACTIVE;
		// Parks the opponent far off the field and makes that its start point, so a later IDLE
		// would not pull it back.
		transform.position = new Vector3(100.0f, 0, 0);
		startPosition = transform.position;
		
		renderer.enabled = false;
		collider.enabled = false;
		renderer.material = standardOpponentMaterial;
	}
}
