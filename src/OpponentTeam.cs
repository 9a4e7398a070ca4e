/*
 * Manages a fixed pool of eight opponents created once in Start; only the first opponentCount of
 * them take part in a level. SetLevel picks the count, texture and shader for a level.
 * PositionOpponents deactivates every opponent, scatters the active ones around the players,
 * resets them and hands the referee a power-up target. UpdateAI, called from outside, sends the
 * nearest free opponent to cover each of the closest players. The toggle methods pass power-up
 * effects on to every active opponent and, for some of them, to the referee.
 */
using UnityEngine;

public class OpponentTeam : MonoBehaviour {
	
	private const int MAX_OPPONENTS = 8;
	private const int START_OPPONENT_NUM = 4;
	
	// References
	public Game game;
	
	public Shader opponentStandardShader;
	public Shader opponentRandomShader;
		
	public Referee referee;
	
	public Rigidbody ballRigidbody;
	
	// Prefabs
	public GameObject opponentPrefab;
	
	// Materials
	public Material opponentMaterial;
	public Material opponentGroundMaterial;
	
	// Textures
	public Texture2D[] opponentTexture;
	public Color[] randomOpponentColors;
	public Color[] randomFieldColors;
	
	// Opponents
	private Opponent[] opponent;
	private Transform[] opponentTransform;
	
	private Transform[] playerTransform;
	
	private Vector3 lastAIPosition = Vector3.zero;
	
	/// <summary>
	/// The cover positions and closest-player table are refreshed here, but UpdateAI takes its
	/// targets from game.GetPlayersToCover.
	/// </summary>
	private Vector3[,] coverPosition;
	
	// Opponent 
	private int[] levelOpponentCount = new int[] { 0,1,2,3,3,3,4,4,4,5,5 };
	private int opponentCount = START_OPPONENT_NUM;
	private int[,] closestPlayers;
	
	private int closestPlayerNum = 3; // Ranges from 1 to 3
	
	// Execution
	private bool matchRunning;
	private int level;
	private bool trophyActive;
	
	private bool backToFormation;
	
	void Start() {
		opponentTransform = new Transform[MAX_OPPONENTS];
		opponent = new Opponent[MAX_OPPONENTS];
		for(int o = 0; o < MAX_OPPONENTS; o++) {
			// Opponents spawn off the field at x = 110 with a fixed rotation, and
			// PositionOpponents places them afterwards.
			GameObject newOpponent = Instantiate(opponentPrefab, new Vector3(110.0f, 0, 0), Quaternion.Euler(new Vector3(270,337.3439f,0))) as GameObject;
			opponentTransform[o] = newOpponent.transform;
			opponentTransform[o].parent = transform;
			opponent[o] = opponentTransform[o].GetComponent<Opponent>();
			opponent[o].gameObject.name = string.Empty + o;
			// The AI frames 5, 7, ..., 19 are all below 30, so each opponent replans on its own
			// frame of the 30-frame cycle.
			opponent[o].Init(ballRigidbody, o*2+5);
		}
		
		playerTransform = game.GetPlayers();
		
		coverPosition = game.GetCoverPositions();
		
		closestPlayers = game.GetClosestPlayers();
		
		PositionOpponents(false);
	}
	
	public void StartMatch() {
		referee.StartMatch(level);
		
		matchRunning = true;
		lastAIPosition = ballRigidbody.position;
	}
	
	public void ToggleCatapult(bool b) {
		referee.ToggleCatapult(b);
	}
	
	public void UpdateAI() {
		// Every active opponent is first set to idle, so any opponent not assigned below drifts
		// back to its start point.
		if(!trophyActive && matchRunning) {
			for(int o = 0; o < opponentCount; o++) {
				opponent[o].Idle();
			}
			
			if(!backToFormation && opponentCount != 0) {
				bool[] used = new bool[14];
				int[] orderedOpponents = new int[opponentCount];
				float[] distances = new float[opponentCount];
				
				// Indexed up to closestPlayerNum - 1, so the game must supply at least that many
				// players to cover.
				Vector3[] playersToCover = game.GetPlayersToCover();
				
				for(int i = 0; i < closestPlayerNum; i++) {
					// Order Opponents By Distance
			
					for(int o = 0; o < opponentCount; o++) {
						// For every player after the first, the distance is shifted by how far the
						// ball moved since the last call, which roughly anticipates the play.
						Vector3 extrapolatedBallDisplacement = i != 0 ? ballRigidbody.position - lastAIPosition : Vector3.zero;
						
						distances[o] = Vector3.SqrMagnitude(playersToCover[i] - opponentTransform[o].position - extrapolatedBallDisplacement);
						orderedOpponents[o] = o;
					}
					// The assignment loop below reads orderedOpponents from the front as the
					// nearest opponent first, so it relies on Sorter.Sort reordering it together
					// with distances.
					Sorter.Sort(ref distances, ref orderedOpponents);
					
					// Set Opponents To Closest Available Player
					bool set = false;
					for(int o = 0; o < opponentCount && !set; o++) {
						if(!used[orderedOpponents[o]]) {
							// The cover spot lies 85% of the way from the ball to the player. With
							// the player at (1,0,0) and the ball at the origin, it is (0.85,0,0).
							Vector3 coverPosition = playersToCover[i]*0.85f + ballRigidbody.position*0.15f;
							opponent[orderedOpponents[o]].SetPosition(coverPosition);
							// The opponent is marked as used even if SetPosition ignored it
							// because it was frozen or bombed.
							used[orderedOpponents[o]] = true;
							
							set = true;
						}
					}
				}
			}
		}
		
		// Updated even when the AI is paused, so the displacement always covers one call interval.
		lastAIPosition = ballRigidbody.position;
	}
	
	public void Reset(bool orderedPowerup = false) {
		// Before Start has built the pool, a reset does nothing.
		if(opponent != null) {
			Debug.Log(opponentCount + " opponents.");
			
			coverPosition = game.GetCoverPositions();
		
			closestPlayers = game.GetClosestPlayers();
			
			PositionOpponents(orderedPowerup);
			matchRunning = false;
		}
	}
	
	private void PositionOpponents(bool orderedPowerup) {
		for(int o = 0; o < MAX_OPPONENTS; o++) {
			opponent[o].Deactivate();
		}
		
		Vector3 opponentPosition = Vector3.zero;
		Vector3 playerMedian = game.GetPlayerMedian();
		Vector3 playerExtents = game.GetPlayerExtents();
		
		// Sort Opponents By Distance To Center
		float[] distances = new float[opponentCount];
		int[] orderedOpponents = new int[opponentCount];
		
		// Opponents are spaced evenly from a random starting angle in [0, π). With four opponents
		// the angles are start, start + π/2, start + π and start + 3π/2.
		float startAngle = Random.value*Mathf.PI;
		
		for(int o = 0; o < opponentCount; o++) {
			bool positioned = false;
			for(int attempt = 0; attempt < 100 && !positioned; attempt++) {
				float angle = o*Mathf.PI*2.0f/opponentCount + startAngle;
				
				opponentPosition = playerMedian;
				// x and z each get an independent random fraction of 20% to 60% of the player
				// extents, so the ring is uneven.
				opponentPosition.x += Mathf.Cos(angle)*playerExtents.x*Random.Range(0.2f,0.6f);
				opponentPosition.z += Mathf.Sin(angle)*playerExtents.z*Random.Range(0.2f,0.6f);
				positioned = true;
				
				// Spots within 0.4 of the world origin, within 0.2 of an earlier opponent or
				// within 0.2 of any player are rejected, and the opponent gets up to 100 tries.
				if(opponentPosition.magnitude < 0.4f) {
					positioned = false;
				}
			
				for(int i = 0; i < o && positioned != false; i++) {
					if(Vector3.Distance(opponentPosition, opponentTransform[i].position) < 0.2f) {
						positioned = false;
					}
				}
				
				for(int i = 0; i < playerTransform.Length && positioned != false; i++) {
					if(Vector3.Distance(opponentPosition, playerTransform[i].position) < 0.2f) {
						positioned = false;
					}
				}
			}
			
			if(positioned) {
				opponentTransform[o].position = opponentPosition;
				opponent[o].Reset(level);
				
				distances[o] = Vector3.SqrMagnitude(opponentPosition);
				orderedOpponents[o] = o;
			}
			else {
				// An opponent that found no spot stays deactivated off the field, but its last
				// attempted position still goes into the sort below.
				Debug.LogWarning("Not enough space for opponent.");
				
				distances[o] = Vector3.SqrMagnitude(opponentPosition);
				orderedOpponents[o] = o;
			}
		}
		
		Sorter.Sort(ref distances, ref orderedOpponents);
		
		for(int o = opponentCount; o < MAX_OPPONENTS; o++) {
			opponentTransform[o].position = new Vector3(100.0f, 0, 0);
		}
		
		Debug.Log(opponentCount + " opponents positioned.");
		
		Vector3 powerupTarget;
		// A fixed spot is used when the caller asks for it, and the origin when there are no
		// opponents. Otherwise the target is 1.5 times the position of the opponent nearest the
		// origin, or the third nearest from level 5 up, which always has at least three opponents.
		if(orderedPowerup) powerupTarget = new Vector3(-0.78f, 0, 0.5f);
		else if(opponentCount == 0) powerupTarget = Vector3.zero;
		else powerupTarget = (level >= 5) ? opponentTransform[orderedOpponents[2]].position*1.5f : opponentTransform[orderedOpponents[0]].position*1.5f;
		
		referee.Reset(powerupTarget);
	}
	
	public void ToggleIce(bool b) {
		for(int o = 0; o < opponentCount; o++) {
			opponent[o].ToggleIce(b);
		}
		referee.ToggleIce(b);
	}
	
	public void ToggleStop(bool b) {
		for(int o = 0; o < opponentCount; o++) {
			opponent[o].ToggleStop(b);
		}
		referee.ToggleStop(b);
	}
	
	public void ToggleTree(bool b) {
		for(int o = 0; o < opponentCount; o++) {
			opponent[o].ToggleTree(b);
		}
	}
	
	public void ToggleWait(bool b) {
		for(int o = 0; o < opponentCount; o++) {
			opponent[o].ToggleWait(b);
		}
	}
	
	public Transform[] GetPositions() {
		return opponentTransform;
	}
	
	public void SetRefereeNervosity(bool b) {
		referee.SetNervosity(b);
	}
	
	public void ToggleTrophy(bool b, Vector3 center) {
		// Arrange opponents around the trophy
		for(int o = 0; o < opponentCount; o++) {
			// Dividing by count + 1 leaves one slot of the circle empty. For example, three
			// opponents sit at 0, π/2 and π, at radius 0.1 around the trophy.
			float angle = Mathf.PI*2*o/(opponentCount+1);
			float distance = 0.1f; 
			Vector3 displacement = new Vector3(Mathf.Cos(angle)*distance, 0, Mathf.Sin(angle)*distance);
			
			opponent[o].ToggleTrophy(b, center + displacement);
		}
		
		// While the trophy is active, UpdateAI stops reassigning opponents.
		trophyActive = b;
		referee.ToggleTrophy(b, center);
		
		Debug.Log("Trophy " + b);
	}
	
	public void BackToFormation(bool b) {
		if(b) {
			backToFormation = true;
			for(int o = 0; o < opponentCount; o++) {
				// Also blocks cover assignments until the flag is cleared, so the opponents just
				// return to their start points.
				opponent[o].Idle(); 
			}
		}
		else {
			backToFormation = false;
		}
	}
	
	public Vector3 ToggleDoppelganger(bool b) {
		return referee.ToggleDoppelganger(b);
	}
	
	public void SetLevel(int level, Material fieldMaterial) {
		this.level = level;
		
		closestPlayerNum = 3;
		
		// The level indexes the texture array. Level 10 switches to the random shader with random
		// opponent and field colors.
		opponentMaterial.SetTexture("_MainTex", opponentTexture[level]);
		if(level < 10) {
			opponentMaterial.shader = opponentStandardShader;
			fieldMaterial.color = Color.black;
		}
		else {
			opponentMaterial.shader = opponentRandomShader;
			
			opponentMaterial.color = randomOpponentColors[Random.Range(0, randomOpponentColors.Length)];
			
			fieldMaterial.color = randomFieldColors[Random.Range(0, randomFieldColors.Length)];
		}
		
		// The new count only takes effect when opponents are next positioned.
		opponentCount = levelOpponentCount[level];
	}
	
	public Color GetOpponentColor() {
		return opponentMaterial.color;
	}
	
	public void Bomb() {
		for(int o = 0; o < opponentCount; o++) {
			// Every active opponent within 0.6 of the ball is blasted, whatever its state.
			if(Vector3.Distance(ballRigidbody.position, opponentTransform[o].position) < 0.6f) {
				opponent[o].Bomb();
			}
		}
	}
}
