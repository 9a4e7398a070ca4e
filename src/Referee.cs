/*
 * Moves the referee, which guards the space between the ball and the players' median and dodges
 * shots aimed at it. Update runs a state machine (START, STANDARD, DODGING, HIT) with override
 * modes set by the Toggle methods: trophy circles a target, catapult orbits the player median,
 * stop freezes movement, and ice lowers agility. Each frame velocity is eased toward
 * targetVelocity with weight deltaTime*agility. Reset leaves the referee in START and StartMatch
 * moves it on, while BallShot switches to DODGING and Hit to HIT.
 */
using UnityEngine;

public class Referee : MonoBehaviour {
		
	public Rigidbody ballRigidbody;

	public Game game;
	public SoundAndAnimation soundAndAnimation;
	public Transform doppelGangerTransform;
	public Transform hexagonTransform;
	
	Vector3 velocity = Vector3.zero;	
	Vector3 targetVelocity = Vector3.zero;		
	
	/// <summary>
	/// Per-second blend rate for easing velocity toward its target: 20 normally, 1 on ice, so turns
	/// become sluggish.
	/// </summary>
	float agility = STANDARD_AGILITY;
	
	float levelSpeed;
	float speed;
	
	float speedDistanceMultiplier;
	
	const int START = -1;
	const int STANDARD = 0;
	const int DODGING = 1;
	const int HIT = 2;
	
	int state = START;
	const float STANDARD_AGILITY = 20;
	
	Vector3 targetPosition;
	Transform targetTransform;
	
	Vector3 startPosition;
		
	/// <summary>
	/// Steering is recomputed only on frames where frameCount % 10 equals this value, which is once
	/// every 10 frames.
	/// </summary>
	int AIframe;
	
	float acidMultiplier = 1;
	
	Vector3 playerMedian;
	Vector3 playerExtents;	
	float distanceToBall;	
	
	bool ice = false;	
	bool stop = false;
	float catapultSpeed;
	
	bool trophy;
	bool doppelganger;	
	bool catapult;
	
	void Start () {
		AIframe = 0;
		startPosition = transform.position;
		state = START;
	}

	public void StartMatch(int level) {
		state = STANDARD;
		// Levels below 10 give 0.3 + 0.012*level (level 5 gives 0.36), and level 10 jumps to 0.4.
		levelSpeed = (level==10)?0.4f:0.3f + level * 0.012f;
		speed = levelSpeed;
	}
	
	void Update () {
		if (!trophy) {
			if (state == HIT) {
				// After a hit the referee coasts, with velocity shrinking by a factor of (1 -
				// 10*deltaTime) each frame.
				velocity = ( 1 - Time.deltaTime * 10) * velocity;
				transform.position += velocity * Time.deltaTime;			
			} else if (state != START && !stop) {
				if (catapult) {
					transform.position = playerMedian + new Vector3 (Mathf.Sin(Time.time * catapultSpeed),0,Mathf.Cos(Time.time*catapultSpeed)) * 0.5f;
				} else if (state == STANDARD) {
					// Speed drifts down toward a floor of 0.28, faster while the cached multiplier
					// is high, that is, while the ball is near.
					speed = Mathf.Max(0.28f,speed - Time.deltaTime * 0.01f * speedDistanceMultiplier);
									
					
					if (Time.frameCount % 10 == AIframe) {
						distanceToBall = Vector3.Distance(ballRigidbody.position,transform.position);
						
						// The multiplier is 1.5 - 0.8*distance clamped to [0.4, 1.2]: a distance
						// of 0.5 gives 1.1, and a distance of 2 gives -0.1, clamped to 0.4.
						speedDistanceMultiplier = Mathf.Clamp( 1.5f - distanceToBall * 0.8f, 0.4f, 1.2f);
						

												
						// The ball-to-median offset is scaled to unit length when it lies outside
						// 0.5..1, then used as the point the referee heads for.
						Vector3 guardPos = (playerMedian - ballRigidbody.position);						
						if (guardPos.magnitude > 1f || guardPos.magnitude < 0.5f) {
							guardPos.Normalize();
						}
						
						targetVelocity = guardPos - transform.position;							
					
						float a = Vector3.Angle(targetVelocity, ballRigidbody.position - transform.position);						
						// When heading roughly toward a ball that is less than 1 away, the referee
						// steers sideways along the ground-plane perpendicular to the line to the
						// ball; the sign of the cross product's y picks which side.
						if (a < 90 && distanceToBall < 1) {
							Vector3 cross = Vector3.Cross(targetVelocity,ballRigidbody.position - transform.position);
							if (cross.y < 0) {
								a = -a;
							}							
							Vector3 pv = Vector3.Cross(ballRigidbody.position - transform.position, Vector3.up);
							targetVelocity = pv * a;
						}
						
						
						// Only the direction is kept; the magnitude comes from speed times the
						// distance multiplier, and y is zeroed so motion stays horizontal.
						targetVelocity = targetVelocity.normalized * speed * speedDistanceMultiplier;	
						targetVelocity.y = 0;
					}
					
					velocity = (1-Time.deltaTime * agility) * velocity + (Time.deltaTime * agility) * targetVelocity;
					transform.position += velocity * Time.deltaTime;
				} else if (state == DODGING) {
					velocity = (1-Time.deltaTime * agility) * velocity + (Time.deltaTime * agility) * targetVelocity;
					transform.position += velocity * Time.deltaTime;


					Vector3 dir = ballRigidbody.velocity;
					// The dodge ends once the ball has nearly stopped (speed below about 0.14),
					// and the referee keeps half its velocity.
					if (dir.sqrMagnitude < 0.02f) {
						state = STANDARD;
						velocity *= 0.5f;
					}
				} 
				if (doppelganger) {
					doppelGangerTransform.position += 
						new Vector3(Mathf.Sin(Time.time*2)* 0.2f,0, Mathf.Sin(Time.time*1.5f) * 0.1f) 
						           * Time.deltaTime;
				}
			}
		} else if (trophy) {
			float trophyDistance = 0.15f;
			Vector3 disp = new Vector3(Mathf.Cos(Time.time * 1.5f),0, Mathf.Sin(Time.time * 1.5f)) * trophyDistance;
			velocity = (1-Time.deltaTime * agility) * velocity + (Time.deltaTime * agility) * (targetPosition+disp - transform.position).normalized * speed;
			transform.position += velocity * Time.deltaTime;
		}
		
		if (!stop) {
			hexagonTransform.RotateAround(Vector3.up,Time.deltaTime*2);
		}
		
	}


	/// <summary>
	/// Returns false only when the shot points more than 20 degrees away from the referee. It
	/// dodges sideways at twice the current speed, scaled by acidMultiplier, when the shot is
	/// within 20 degrees, the cached distance is under 1.5 and there is no ice; otherwise it
	/// returns true without moving.
	/// </summary>
	public bool BallShot(Vector3 dir) {
		float a = Vector3.Angle(dir, transform.position - ballRigidbody.position);
		if (distanceToBall < 1.5f && a < 20 && !ice) {
			Vector3 pv = Vector3.Cross (dir, transform.position - ballRigidbody.position);

			float d = Vector3.Dot (pv,Vector3.up);						
			
			targetVelocity = Vector3.Cross (dir, Vector3.up) * -d;
			targetVelocity = targetVelocity.normalized * speed * 2 * acidMultiplier;
			velocity = targetVelocity; 
			state = DODGING;
			return true;
			
		} else if (a > 20) {
			return false;
		}
		
		return true;
	
	}
	
	public void Hit() {
		state = HIT;
		soundAndAnimation.SwitchAnimationState(3,1);
		// The knockback direction is away from the ball plus the ball's velocity, flattened and
		// set to a fixed speed of 4; this also cancels trophy mode.
		velocity = transform.position - ballRigidbody.position;
		velocity += ballRigidbody.velocity;
		trophy = false;
		velocity.y = 0;
		velocity = velocity.normalized * 4;
	}
	
	public Vector3 ToggleDoppelganger (bool b) {	
		doppelganger = b;
		// The doppelganger is parked at (-100,-100,-100) so it sits off the field when disabled;
		// when enabled it appears at the referee's position, which is returned.
		doppelGangerTransform.position = new Vector3(-100,-100,-100);
		doppelGangerTransform.renderer.enabled = b;
		doppelGangerTransform.collider.enabled = b;
		if (b) {
			doppelGangerTransform.position = transform.position;
		}
		return doppelGangerTransform.position;
	}
	
	public void ToggleIce (bool b) {
		ice = b;
		if (b) {
			agility = 1;
		} else {
			agility = STANDARD_AGILITY;
		}
	}
	
	public void ToggleStop (bool b) {
		stop = b;	
	}
	
	public void SetNervosity (bool b) {
		if (b) {
			speed = levelSpeed * 1.1f;
		}
	}
	
	public void ToggleTrophy (bool b,Vector3 v) {
		trophy = b;
		targetPosition = v;
	
	}
		
	public void ToggleCatapult (bool b) {
		catapult = b;
		// Draws a new orbit speed between 0.3 and 0.6 rad/s on every call, including when
		// disabling.
		catapultSpeed = Random.Range(0.3f,0.6f);
	}
	
	public void ToggleAcid (bool b) {
		if (b) {
			acidMultiplier = 0.7f;
		} else {
			acidMultiplier = 1f;
		}
	}

	public void Reset (Vector3 pos) {
		soundAndAnimation.SwitchAnimationState(3,0);
		distanceToBall = 0;
		velocity = Vector3.zero;
		targetVelocity = Vector3.zero;			
		
		
		// A non-zero pos with x below 10 is used as given. Otherwise the referee spawns 0.9 from
		// the player median at a random angle, keeping its height. Only this branch refreshes
		// playerMedian and playerExtents, which STANDARD and catapult movement read.
		if (pos != Vector3.zero && pos.x < 10) {
			transform.position = pos;
		} else {
			float tt = Random.value * Mathf.PI * 2;
				
			float playerSpawnDistance = 0.9f;
			
			playerMedian = game.GetPlayerMedian();
			playerExtents = game.GetPlayerExtents();				
			transform.position = new Vector3 (Mathf.Sin(tt) * playerSpawnDistance,transform.position.y,Mathf.Cos(tt) * playerSpawnDistance)+playerMedian;
		}
		
		state = START;
	}
}
