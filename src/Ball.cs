/*
 * Runs the ball as a state machine. After a shot the ball is FREE, and the round ends by timeout
 * unless a trigger contact on layer 9 locks it to a player (PLAYER). Other trigger layers end the
 * round with a score code, bounce the ball, or collect pickups. Powerup methods switch it into
 * BOMB, INVINCIBLE (bomb shot and catapult), REMOTE or wormhole travel, and later restore it. The
 * shotTime field is a timer shared by all of these: Update measures the timeout from it, and
 * callers push it forward to delay that timeout.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
	
	/// <summary>
	/// Values for state, which Update, OnTriggerEnter and the public methods branch on.
	/// </summary>
	const int TITLE_SCREEN	= -1;
	const int FREE			= 0;
	const int PLAYER		= 1;
	const int ROUND_FINISHED= 2;
	const int INVINCIBLE    = 3;
	const int BOMB          = 4;
	const int REMOTE        = 5;
	
	public Transform			shadowTransform;
	
	public Game					game;
	public Referee				referee;
	public Tutorial             tutorial;
	public PowerUpManager		powerUpManager;
	public Tokens				tokens;
	
	public Material				playerMaterial;
	public Material				playerShootMaterial;
	
	public ParticleSystem		particleSystem;
	
	public TrailRenderer		trailRenderer;
	
	public Transform			cameraTransform;
	
	public Transform			bombTransform;
	
	public Transform			remoteArrowTransform;
	
	public Transform 			hexagonTransform;
	
	public OpponentTeam			opponentTeam;
	
	Renderer					lastPlayerRenderer;
	
	Particle 		particle;
	
	float			spin = 0;
	
	int 			state = FREE;
	
	/// <summary>
	/// In FREE, Update ends the round once Time.time passes shotTime plus the duration. Catapult
	/// adds 0.5 s, MakeCatapult(false) adds 99 s and Reset adds 999999 s to postpone that.
	/// </summary>
	float 			shotTime = 0;
	
	/// <summary>
	/// Where the ball sits while held; BounceBall snaps it back here.
	/// </summary>
	Vector3 		lockPosition;
	
	bool			isWormhole;
	
	bool			isAcid;
	bool			isLaser;

	Vector3			wormholePosition;
	
	/// <summary>
	/// Whether the holder is tagged soldier; only non-soldier holders get their material swapped on
	/// a shot and restored when the ball leaves them.
	/// </summary>
	bool			activeIsSoldier = true;
	
	SpringJoint 	springJoint;
	
	float			bombSize = 0;
	
	/// <summary>
	/// Set by Catapult, then cleared on the first later trigger contact outside layer 12, which
	/// also reports the landing.
	/// </summary>
	bool			catapultShot; 
	
	// Use this for initialization
	void Start () {
		
		// Very low thresholds keep the body simulating at tiny speeds instead of going to sleep.
		rigidbody.sleepVelocity = 0.0001f;
		rigidbody.sleepAngularVelocity = 0.0001f;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// While warping, x scale grows by 2 per second, and each frame the ball covers 5*deltaTime
		// of the remaining gap; at 60 fps that is about 8% of the gap per frame.
		if(isWormhole) {
			
			transform.localScale = new Vector3(1 + (Time.time - shotTime) * 2, 1, 1);
			rigidbody.MovePosition((1 - Time.deltaTime * 5) * rigidbody.position + Time.deltaTime * 5 * wormholePosition);
			
		} else if(state == FREE) {
			
			// Example: shot at t=10 ends the round at t>11.5, or t>10.75 with acid.
			float duration = isAcid ? 0.75f : 1.5f;
			
			if(Time.time - duration > shotTime) {
				
				game.Score(2);
				state = ROUND_FINISHED;
				
			} 
			
		} else if(state == PLAYER) {
			
			// Replaces any velocity picked up from contacts every frame while held.
			rigidbody.velocity = Vector3.up * 0.01f;
			
		} else if(state == BOMB) {
			
			bombTransform.localScale = Vector3.one * bombSize;
			bombSize += Time.deltaTime * 0.3f;
			
		} else if(state == REMOTE) {
			
			remoteArrowTransform.position = transform.position;
		}
		
		// Spins the hexagon marker about world up every frame, in every state.
		hexagonTransform.RotateAround(Vector3.up, -Time.deltaTime);
		
	}
	
	void LateUpdate () {
		// In LateUpdate, so the shadow follows the position after this frame's movement.
		shadowTransform.position = new Vector3(transform.position.x, 0.001f, transform.position.z);
	}
	
	public void BounceBall() {
	
		if(state == PLAYER)
            	rigidbody.MovePosition(lockPosition);
	}
	
	/// <summary>
	/// Only PLAYER launches the ball. Returns -1 if the referee reports out of field, 1 if the ball
	/// is farther than 0.9 from the referee, and 0 otherwise. In other states inField stays true,
	/// so only the distance decides.
	/// </summary>
	public int Shoot(Vector3 shootVector, float shotStrength, Vector3 shotOriginBuffer) {
		
		bool inField = true;
		
		if(state == PLAYER) {
			
			trailRenderer.enabled = true;
			trailRenderer.time = 0.15f;
			
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			
			// Impulse direction has length 4 plus 0.7 up, e.g. (1,0,0) becomes (4,0.7,0).
			shootVector = shootVector.normalized * 4 + (Vector3.up * 0.7f);
			rigidbody.AddForce(shootVector, ForceMode.Impulse);
			
			inField = referee.BallShot(shootVector);
			
			shotTime = Time.time;
			
			if(!activeIsSoldier) {
				lastPlayerRenderer.material = playerShootMaterial;
			} 
			
			for(int i = 0; i < 10; i++) {
				particleSystem.Emit(transform.position, Random.onUnitSphere * 0.5f, 0.01f, 0.5f, Color.white);
			}
			
			spin = 100f;
		
			state = FREE;
		}
		
		if(inField) {
			
			if(Vector3.Distance(referee.transform.position, transform.position) > 0.9f) {
				return 1;
			} else {
				return 0;
			}
		} else {
			return -1;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
		// Contacts are ignored in BOMB and ROUND_FINISHED and during wormhole travel.
		if(state == PLAYER || state == FREE || state == REMOTE || state == INVINCIBLE) {
			
			if(!isWormhole) {
				
				if(other.gameObject.layer == 9) {
					
					if(state == FREE || state == INVINCIBLE || catapultShot) {
						
						// Catches the ball at a fixed offset from the player and records that spot
						// as lockPosition.
						rigidbody.velocity = Vector3.zero;
						rigidbody.angularVelocity = Vector3.zero;
						rigidbody.position = other.transform.position + new Vector3(-0.03f, 0, -0.05f);
						
						hexagonTransform.position = rigidbody.position + Vector3.up * 0.01f;
						
						lockPosition = rigidbody.position;
						
						state = PLAYER;
						
						game.ArriveAtPlayer();
						
						// Must run before lastPlayerRenderer is replaced, so the previous holder
						// is restored and not the new one.
						if(lastPlayerRenderer != null && !activeIsSoldier) {
							lastPlayerRenderer.material = playerMaterial;
						}
						
						activeIsSoldier = other.CompareTag("soldier");
						
						lastPlayerRenderer = other.renderer;
						
						opponentTeam.UpdateAI();
						
						spin = 0.0f;
						
					} 
				} else if(other.gameObject.layer == 10 && state != INVINCIBLE) {
					
					// A layer 10 contact (not while INVINCIBLE) reverses and halves the velocity,
					// adds a unit impulse away from the other object, and ends the round with code
					// 1.
					rigidbody.velocity *= -0.5f;
						
					Vector3 awayFromOpponent = transform.position - other.transform.position;
					awayFromOpponent.Normalize();
						
					rigidbody.AddForce(awayFromOpponent, ForceMode.Impulse);
						
					game.Score(1);
					state = ROUND_FINISHED;
					
					spin = 0.0f;
					
				} else if(other.gameObject.layer == 12) {
					
					// Layer 12 pulls the ball 80% of the way to the object, reverses its velocity
					// at 20%, emits four particles and ends the round with code 0. It does not
					// clear catapultShot.
					referee.Hit();
					
					rigidbody.velocity *= -0.2f;
						
					rigidbody.position = 0.2f * rigidbody.position + 0.8f * other.transform.position;
					
					particleSystem.Emit(transform.position, -rigidbody.velocity * 0.2f + Random.onUnitSphere * 0.1f, 0.01f, 0.4f, Color.white);
					particleSystem.Emit(transform.position, -rigidbody.velocity * 0.2f + Random.onUnitSphere * 0.1f, 0.01f, 0.4f, Color.white);
					particleSystem.Emit(transform.position, -rigidbody.velocity * 0.2f + Random.onUnitSphere * 0.1f, 0.01f, 0.4f, Color.white);
					particleSystem.Emit(transform.position, -rigidbody.velocity * 0.2f + Random.onUnitSphere * 0.1f, 0.01f, 0.4f, Color.white);
					
					game.Score(0);
					state = ROUND_FINISHED;
					
					spin = 0.0f;
					
				} else if(other.gameObject.layer == 14) {
					
					powerUpManager.PickUp();
					
					tutorial.PickupPowerup();
					
				} else if(other.gameObject.layer == 16) {
					
					// Steps back by 0.1 s of travel, then fully reverses velocity.
					rigidbody.position -= rigidbody.velocity * 0.1f;
						
					rigidbody.velocity *= -1f;
					
					spin = 0.0f;					
					
				} else if(other.gameObject.layer == 18) { //token
					
					int id = 0;
					
					// A name that is not an integer leaves id at 0.
					int.TryParse(other.gameObject.name, out id);
					
					tokens.Take(id);
					
				}  
				
				// Runs after any contact on another layer, even one outside the branches above.
				if(catapultShot && other.gameObject.layer != 12) {
					Debug.Log("Land catapult.");
					powerUpManager.CatapultLanded();
					catapultShot = false;
				}
				
			}
		}
	}
	
	public bool IsShootable() {
		return state == PLAYER;
	}
	
	/// <summary>
	/// On: stop linear motion, freeze rotation, hide the ball and show the bomb at the ball's
	/// ground point, growing from size 1. Off: restart the timeout, and if exploding, push toward
	/// the nearest player with 6 times the offset, e.g. 0.5 away gives magnitude 3.
	/// </summary>
	public void MakeBomb(bool b, bool explode) {
		
		if(b) { //bomb on
			
			state = BOMB;
			
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			
			rigidbody.velocity = Vector3.zero;
			
			renderer.enabled = false;
			bombTransform.renderer.enabled = true;
			
			bombTransform.position = new Vector3(transform.position.x, 0, transform.position.z);
			bombTransform.eulerAngles = new Vector3(290, 180, 0);
			
			bombSize = 1;
			
			Debug.Log("Ball to bomb.");
			
		} else { //bomb off
			
			shotTime = Time.time;
			
			rigidbody.constraints = RigidbodyConstraints.None;
			
			Transform[] positions = game.GetPlayers();
			Vector3 closest = positions[game.GetClosestPlayerIndex(transform.position)].position;
			
			if(explode) {
				rigidbody.AddForce((closest - transform.position) * 6, ForceMode.Impulse);
			}
			
			state = FREE;
			
			renderer.enabled = true;
			bombTransform.renderer.enabled = false;
			
			Debug.Log("Ball stop bomb.");
			
		}
	}
	
	/// <summary>
	/// Velocity scales with distance, so the flight time is about the same for any target.
	/// INVINCIBLE skips the Update timeout and layer 10 contacts, and layer 9 still catches.
	/// </summary>
	public void ShotAtClosestPlayer() { //SHOOT the bomb	
		
		Vector3 closest = game.GetClosestFreePlayerPosition();

		rigidbody.velocity = (closest - rigidbody.position) * 6;
		
		shotTime = Time.time;
		
		state = INVINCIBLE;
		
	}
	
	/// <summary>
	/// Entering keeps INVINCIBLE and slows the ball to 10%. Leaving only delays the timeout by 99 s
	/// and unfreezes rotation; the state stays unchanged.
	/// </summary>
	public void MakeCatapult(bool b) {
		
		if(b) {
			
			state = INVINCIBLE;
			
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			
			rigidbody.velocity *= 0.1f;
			
			Debug.Log("Ball to catapult.");
			
		} else {
			
			shotTime = Time.time + 99f;
			
			rigidbody.constraints = RigidbodyConstraints.None;
			
		}
	}
	
	/// <summary>
	/// Works only in INVINCIBLE. The unnormalized offset to shotOrigin plus 5 up is applied as an
	/// impulse. The FREE timeout then starts 0.5 s later, i.e. 2 s in total, or 1.25 s with acid.
	/// </summary>
	public bool Catapult(Vector3 shotOrigin) {
		
		if(state == INVINCIBLE) {
			
			Debug.Log("Catapulting ...");
			
			trailRenderer.time = 0.5f;
			
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			
			Vector3 dir = shotOrigin - rigidbody.position;
			
			dir += Vector3.up * 5;
			
			rigidbody.AddForce(dir, ForceMode.Impulse);
			
			for(int i = 0; i < 10; i++) {
				particleSystem.Emit(transform.position, Random.onUnitSphere * 0.5f, 0.01f, 0.5f, Color.white);
			}
			
			shotTime = Time.time + 0.5f;
			
			catapultShot = true;
			
			state = FREE;
			
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Ends the round with code 2 only while a soldier holds the ball.
	/// </summary>
	public void RemoveSoldiers() {
		
		if(activeIsSoldier && state == PLAYER) {
			
			game.Score(2);
			state = ROUND_FINISHED;
			
		}
	}
	
	/// <summary>
	/// On: lift ball and target 0.5 and disable gravity for the glide in Update. Off: teleport to
	/// the unlifted warpPosition and restore gravity and scale. isWormhole is set last, for both
	/// cases.
	/// </summary>
	public void ToggleWormhole(bool b, Vector3 warpPosition) {
		
		if(b) {
			
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.position += Vector3.up * 0.5f;
			
			wormholePosition = warpPosition + Vector3.up * 0.5f;
		
			shotTime = Time.time;
			rigidbody.useGravity = false;
			
		}  else {
				
				rigidbody.position = warpPosition;
				
				rigidbody.useGravity = true;
				
				transform.localScale = Vector3.one;
				
		}
		
		isWormhole = b;
	}
	
	/// <summary>
	/// Remote stops linear motion and shows the arrow; Update keeps the arrow on the ball.
	/// </summary>
	public void ToggleRemote(bool b) {
		if(b) {
			
			rigidbody.velocity = Vector3.zero;
			
			remoteArrowTransform.renderer.enabled = true;
			
			state = REMOTE;
			
		} else {
			
			state = FREE;
			
			remoteArrowTransform.renderer.enabled = false;
			
		}
	}
	
	public void ToggleLaser(bool b) {
		isLaser = b;
	}
	
	public void ToggleAcid(bool b) {
		isAcid = b;
	}
	
	public void Drag(Vector3 v) {
		
		// Moves deltaTime of the way toward v each call.
		Vector3 desired = (1 - Time.deltaTime) * transform.position + Time.deltaTime *  v;
		
		rigidbody.MovePosition(desired);
		
		remoteArrowTransform.up = v - transform.position;
		// Keeps only the arrow's yaw toward v and forces it to lie flipped flat.
		remoteArrowTransform.eulerAngles = new Vector3(180, remoteArrowTransform.eulerAngles.y, 0);
		
	}
	
	/// <summary>
	/// Puts the ball back into a held state near origin. It postpones the timeout practically
	/// forever, restores the last holder's material and clears catapultShot.
	/// </summary>
	public void Reset(Vector3 origin) {
		
		state = PLAYER;
		
		trailRenderer.enabled = false;
		
		if(lastPlayerRenderer != null) {
			lastPlayerRenderer.material = playerMaterial;
		}
		
		shotTime = Time.time + 999999f;
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
			
		rigidbody.position = origin + new Vector3(-0.02f, 0.0f, -0.04f);
		
		hexagonTransform.position = rigidbody.position;
		
		lockPosition = rigidbody.position;
		
		catapultShot = false;
		
		Debug.Log("Ball reset.");
		
	}
}
