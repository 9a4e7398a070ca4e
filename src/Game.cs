/*
 * Runs a ball game on the camera's object, where Update is a state machine keyed on state that
 * reads mouse or touch input differently on the title screen, in play, after a round, after a
 * match, while paused and in options or dialogs. Start builds eleven player objects and lays them
 * out. PositionPlayers then precomputes nearest-neighbour and cover-position tables, which other
 * components read through the getters. Outside code calls Score when a round is decided; it moves
 * to ROUND_FINISHED and after one second Invoke runs NextRound or MatchFinished. BackToTitle
 * resets everything and may advance the level, and level 10 is a timed mode with tokens.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	
	/// <summary>
	/// Values stored in state; Update, Score and the other methods branch on them.
	/// </summary>
	const int TITLE_SCREEN = 0;
	const int STANDARD = 1;
	const int ROUND_FINISHED = 2;
	const int MATCH_FINISHED = 3;
	const int PAUSED = 4;
	const int OPTIONS_OR_DIALOG = 5;
	const int HINT = 6;
	
	/// <summary>
	/// Points either side needs to end a match; in level 10 Score always goes on to NextRound, and
	/// the match ends only when UpdateTime runs out.
	/// </summary>
	const int matchToScore = 5;
	
	public Tokens tokens;
	
	public float levelTime = 30.0f;
	
	public LineRenderer lineRenderer;
	public GUITexture pauseButtonResume;
	public Renderer hexagonPlayerRenderer;
	public Renderer hexagonRefereeRenderer;
	public GUITexture pauseButtonExit;

	public PowerUpManager powerUpManager;
	public Tutorial tutorial;
	public Options options;
	
	/// <summary>
	/// World point under the finger, eased toward the latest raycast hit while aiming and passed to
	/// ball.Shoot.
	/// </summary>
	Vector3 dragShotPositionBuffer;
	
	public GameObject cubeTemp;
	public GUITexture pauseButton;
	public SoundAndAnimation soundAndAnimation;
	
	/// <summary>
	/// Target the camera eases toward during ROUND_FINISHED: the referee after a referee hit, the
	/// ball otherwise.
	/// </summary>
	Transform matchInfoFollowTransform;
	
	public Mesh[] playerSkinTypes;
	public GameObject playerPrefab;
	private int playerCount;
	private bool matchStarted = false;
	private bool titleMoved = false;
	public OpponentTeam opponentTeam;
	private bool dragShot = false;
	public Rigidbody ballRigidbody;
	public Transform playerParent;
	public Transform arrowTransform;
	public Transform arrowLineTransform;
	public Material playerMaterial;
	public Material opponentMaterial;
	private bool pauseTouched = false;
	
	/// <summary>
	/// Screen position where the current press began, used to measure how far a drag has moved.
	/// </summary>
	Vector3 touchStart;
	Transform[] playerTransform;
	float shotStrength;
	Vector3 lookVector;
	Vector3 shootVector;
	Vector3 cameraOffset;
	Vector3 cameraTitleScreenPosition;
	Vector3 cameraAngles;
	public GUIScript guiScript;
	
	public Ball ball;
	
	public float[] levelBrightness;
	public Color[] fogColor;
	
	public Material fieldMaterial;
	
	public Shader fieldStandardShader;
	public Shader fieldBreakShader;
	public Shader fieldSpotlightShader;
		
	int state;
	int playerScore;
	int opponentScore;
	
	public Material arrowMaterial;
	public Transform matchInfoTransform;
	public Transform refereeTransform;
	
	/// <summary>
	/// coverPosition[i,k] is the midpoint between player i and neighbour closestPlayers[i,k] with
	/// no player within 0.2 of it, or (-1,0,0) when none was found; each row has playerCount-1
	/// entries.
	/// </summary>
	Vector3[,] coverPosition;
	int[,] closestPlayers;
	/// <summary>
	/// Size and centre of the bounding box of on-field players, recomputed by PositionPlayers.
	/// </summary>
	Vector3 extents;
	Vector3 median;
	
	/// <summary>
	/// startTime marks when the match began; stopTime marks when idle or pause time began, and that
	/// span is later added to levelTime.
	/// </summary>
	float startTime;
	float stopTime;
	
	public Material lineMaterial;
	
	public Transform crosshairTransform;

	public TransitionCamera transitionCamera;
	
	public Transform fingerParticleTransform;
	
	public Texture2D scorePaneContinue;
	
	public Snapshot snapshot;
	
	public Transform startDragTransform;
	
	public GUITexture scorePlayerBackground;
	
	bool standardTouchStart = false;
	
	/// <summary>
	/// 1 queues the rate prompt and 2 the time-mode dialog; BackToTitle shows the queued one and
	/// clears it to 0.
	/// </summary>
	int showDialog;
	int ballWayPointsIndex;
	float standardFieldOfView;
	float fieldOfView;
	int level;
	float spotLightAmount;
	bool drawTrail;
	bool isCatapult;
	bool isRemote;
	RaycastHit hit;
	float zoomSpeed;
	bool takeSnapshot;
	bool levelSnapShotTaken;
	/// <summary>
	/// -1 means no hint; otherwise it holds the value from ball.Shoot, with 0 turned into 2 for
	/// weak shots.
	/// </summary>
	int hint = -1;
	/// <summary>
	/// Ring buffer of trail points drawn by lineRenderer; ballWayPointsIndex wraps to 0 after 100.
	/// </summary>
	Vector3[] ballWayPoints = new Vector3[100];
	
	static float FIELD_X_SIZE = 2.0f;
	static float FIELD_Z_SIZE = 1.6f;
	
	void Start () {
		// Settings.Init must run before GetLevel and the other Settings reads below.
		Application.targetFrameRate = 30;
		
		if( !Application.genuine ) {
			Application.Quit();
		}
		
		Settings.Init();
		
		fieldMaterial.shader = fieldBreakShader;
		
		level = Settings.GetLevel();
		
		// Kept so NextRound, BackToTitle and the pause code can restore the zoom changed after a
		// round.
		standardFieldOfView = camera.fieldOfView;
		
		// Desktop keeps 0.15. On phones, screenSize is the width in inches, so 3 in gives 0, 4 in
		// gives 0.06 and 5.5 in or more gives 0.15.
		float screenAspectFactor = 0.15f;
		if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android	) {
			float screenSize = (float)Screen.width / (float)Screen.dpi;
			screenAspectFactor = Mathf.Clamp((screenSize - 3.0f) * 0.15f / 2.5f,0.0f,0.15f);
			Debug.Log("Screen size: " + screenSize + "   scale:" + screenAspectFactor);
		}

		// Pulls the camera back along its position vector by that factor; cameraOffset is then the
		// camera's offset from the ball during play.
		cameraOffset = transform.position * (1 + screenAspectFactor);
		
		RaycastHit hit;
		Physics.Raycast(new Ray(transform.position, transform.forward), out hit);
		
		// On desktop the title view sits 0.15 higher; on phones the drag hint is hidden.
		if(Application.platform != RuntimePlatform.IPhonePlayer	 && Application.platform != RuntimePlatform.Android ) {
			cameraTitleScreenPosition = cameraOffset + transform.up * 0.15f;
		}
		else {
			cameraTitleScreenPosition = cameraOffset;
			startDragTransform.renderer.enabled = false;
		}
		
		transform.position = cameraTitleScreenPosition;
		
		// Fog distances are scaled by the same factor so fog keeps its place relative to the
		// pulled-back camera.
		RenderSettings.fogStartDistance = RenderSettings.fogStartDistance * ( 1 + screenAspectFactor);
		RenderSettings.fogEndDistance = RenderSettings.fogEndDistance * ( 1 + screenAspectFactor);
		
		if( Application.platform == RuntimePlatform.FlashPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer) {
			RenderSettings.fogEndDistance *= 1.5f;
		}
		
		// Saved so TogglePause and BackToTitle can restore the pitch after changing it.
		cameraAngles = transform.eulerAngles;

		// The last index is the player the ball starts at: a random layout puts it at the origin,
		// and ball.Reset uses its position.
		playerCount = 11;
		
		playerTransform = new Transform[playerCount];
																																					
		for( int i=0; i<playerCount; i++) {
			// Each player gets a random mesh from playerSkinTypes and is named by its index.
			GameObject newPlayer = GameObject.Instantiate(playerPrefab,Vector3.zero,Quaternion.Euler(new Vector3(270.0f, 337.3439f, 0))) as GameObject;
			playerTransform[i] = newPlayer.transform;
			playerTransform[i].parent = playerParent;
			newPlayer.renderer.GetComponent<MeshFilter>().mesh = playerSkinTypes[Random.Range(0,playerSkinTypes.Length)];
			newPlayer.name = string.Empty + i;
		}
		
		// PositionPlayers must run before SwitchLevel, because SwitchLevel passes closestPlayers
		// to tokens.Place on level 10 and that table does not exist until PositionPlayers builds
		// it.
		PositionPlayers(false);

		SwitchLevel(level);
		
		opponentTeam.SetLevel(level,fieldMaterial);
		
		ScaleGUITextures();
		
		SetColor();
		
		System.GC.Collect();
		
		// Loads the audio scene additively in the background.
		Application.LoadLevelAdditiveAsync("AudioAssets");
	}
	
	void Update () {
		
		// Saves a screenshot named after the frame count.
		if( Input.GetKeyDown(KeyCode.S)) {
			Application.CaptureScreenshot(Time.frameCount + ".png");
		}
		
		
		// On press, the region under the finger highlights a button; on release, the same region
		// performs the action.
		if( state == TITLE_SCREEN ) {
			if(Input.GetMouseButtonDown(0)) {
				touchStart = Input.mousePosition;
			
				// The options button is the bottom-left 26.3% by 14.5% of the screen, and the
				// first store button is the same area at bottom-right.
				if(Input.mousePosition.x < Screen.width * 0.263f && Input.mousePosition.y < Screen.height * 0.145f ) {
					guiScript.OptionsButton(true);
				}
				else if(Input.mousePosition.x > Screen.width * 0.737f && Input.mousePosition.y < Screen.height * 0.145f ) {
					guiScript.AppstoreButton(true);
				}
				else if(Input.mousePosition.x > Screen.width * 0.737f && Input.mousePosition.y < Screen.height * 0.270f ) {
					guiScript.GoogleButton(true);
				}
			}
			else if(Input.GetMouseButtonUp(0)) {
				if(Input.mousePosition.x < Screen.width * 0.263f && Input.mousePosition.y < Screen.height * 0.145f ) {
					ShowOptions();
				}
				else if(Input.mousePosition.x > Screen.width * 0.737f && Input.mousePosition.y < Screen.height * 0.145f ) {
					if( guiScript.titleTransformAppstore.renderer.enabled ) {
						Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_ID");
					}
				}
				else if(Input.mousePosition.x > Screen.width * 0.737f && Input.mousePosition.y < Screen.height * 0.270f ) {
					if( guiScript.titleTransformAppstore.renderer.enabled && guiScript.titleTransformGooglePlay.renderer.enabled ) {
						Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID");
					}
				}
				else if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && Settings.GetMC()) {
					if(Input.mousePosition.x > Screen.width * 0.3f && Input.mousePosition.x < Screen.width * 0.6f && Input.mousePosition.y > Screen.height * 0.8f) {
						Application.OpenURL("http://www.norronor.com");
					}
				}
				
				// The loudspeaker is tested on every release, whatever region was hit.
				if(guiScript.CheckLoudspeaker(Input.mousePosition,true)) {
					Settings.ToggleMusicAndSFX();
					soundAndAnimation.UpdateMusicSettings();
					soundAndAnimation.PlayTap();
				}
				guiScript.OptionsButton(false);
				guiScript.AppstoreButton(false);
			}
			else if(Input.GetMouseButton(0)) {
				float touchDiff = Vector3.Distance(touchStart,Input.mousePosition);
				
				// A drag longer than 6% of the width (about 61 px on a 1024 px screen) starts the
				// match, unless it is on the pause button.
				if( touchDiff > Screen.width * 0.06f && !pauseButton.HitTest(Input.mousePosition) ) {
					// Moves the drag hint out of view.
					startDragTransform.position = new Vector3(100,0,0);
				
					// Setting dragShot lets the same drag carry straight on as the first aim.
					dragShot = true;
					state = STANDARD;
					fieldMaterial.shader = fieldStandardShader;
					powerUpManager.Reset();
					guiScript.MoveTitle();
					levelTime = Settings.GetLevelTime();
					startTime = Time.time;
					// stopTime equals startTime, so the first StartRound adds the whole aiming
					// time to levelTime.
					stopTime = startTime;
					soundAndAnimation.StopSFXSource();
					hexagonPlayerRenderer.enabled = true;
					hexagonRefereeRenderer.enabled = true;
					
					tokens.StartCount();
					
					// Remove dragging shot
					touchStart = Input.mousePosition;
					soundAndAnimation.StartMusic();
					levelSnapShotTaken = false;
					
					// The "get him" prompt shows only when the tutorial did not take over.
					bool hasTutorial = tutorial.StartMatch();
					
					if( !hasTutorial ) {
						guiScript.ShowGetHim();
					}
				}
			}
			
		}
		else if( state == STANDARD ) {
			// The countdown runs only after the first shot of the round.
			if( matchStarted ) 
				UpdateTime();
			
			// Each frame the camera moves deltaTime*10 of the way to ball plus offset, about a
			// third of the gap at 30 fps, and its height stays locked to cameraOffset.y.
			float cameraSpeed = 10.0f;
			transform.position = (1 - Time.deltaTime * cameraSpeed) * transform.position + Time.deltaTime * cameraSpeed * ( ballRigidbody.position + cameraOffset + lookVector *( 0.0f)); 
			transform.position = new Vector3(transform.position.x, cameraOffset.y, transform.position.z);
			
			if(Input.GetMouseButtonDown(0)) {
				// Outside catapult and remote modes, a press records the world point under the
				// finger as the starting aim point.
				if(!isCatapult && !isRemote) {
					standardTouchStart = true;
					Ray ray = camera.ScreenPointToRay(Input.mousePosition);
					if(Physics.Raycast(ray,out hit)) {
						
						dragShotPositionBuffer = hit.point;
						
					}
				}
				touchStart = Input.mousePosition;
			}
			else if(Input.GetMouseButton(0)) {

				if( isCatapult ) {
					// The crosshair follows the finger at depth 1.7, shifted 0.25 in x and z, the
					// same shift used when the catapult fires.
					Vector3 touchPoint = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1.7f)) + new Vector3(0.25f,0,0.25f);
					
					crosshairTransform.position = touchPoint;
				}
				else if( isRemote ) {
					Ray ray = camera.ScreenPointToRay(Input.mousePosition);
					if(Physics.Raycast(ray,out hit)) {
						ball.Drag(hit.point);
					}
				}
				else if( dragShot ) {
					Ray ray = camera.ScreenPointToRay(Input.mousePosition);
					if(Physics.Raycast(ray,out hit)) {
						// The buffer eases toward the finger by a deltaTime fraction, lagging
						// behind it.
						dragShotPositionBuffer = (1 - Time.deltaTime) * dragShotPositionBuffer + Time.deltaTime * hit.point;
						
						lookVector.x = -(Input.mousePosition.x - Screen.width * 0.5f) / Screen.width;
						lookVector.z = -(Input.mousePosition.y - Screen.height * 0.5f) / Screen.height;
					
						// shootVector points from the finger to the ball, so dragging back aims
						// forward like a slingshot.
						shootVector = ballRigidbody.position - hit.point;
						arrowTransform.position = ballRigidbody.position;
						
						// Yaw of the reversed shot direction in degrees; the arrow mesh needs a
						// further -90.
						float angle = Mathf.Atan2(-shootVector.x,-shootVector.z) * 180.0f / Mathf.PI;
						
						arrowTransform.eulerAngles = new Vector3(0,angle - 90,0);
						arrowTransform.position = ballRigidbody.position;
						// Strength is the drag distance times 2.5, so a 0.4-unit pull gives 1.0,
						// and the arrow line is stretched to match.
						shotStrength = Vector3.Magnitude(shootVector) * 2.5f;
						arrowLineTransform.localScale = new Vector3(shotStrength,1,1);
					}
				}
				else if(standardTouchStart) {
					// A hold turns into aiming once the ball is shootable and the finger has moved
					// over 10% of the width, or at once after the round started, but not over the
					// pause button or loudspeaker.
					float touchDiff = Vector3.Distance(touchStart,Input.mousePosition);
					if( ball.IsShootable() ) {
						if( touchDiff > Screen.width * 0.1f || matchStarted) {
							if( !pauseButton.HitTest(Input.mousePosition) ) {
								if(!guiScript.CheckLoudspeaker(Input.mousePosition,false)) {
									dragShot = true;
								}
							}
						}
					}
				}
			}
			else if(Input.GetMouseButtonUp(0)) {

				if(isCatapult) {
					Ray ray = camera.ScreenPointToRay(Input.mousePosition);
					if(Physics.Raycast(ray,out hit)) {
						Vector3 catapultPoint = hit.point + new Vector3(0.25f,0,0.25f);
						// The power-up is used up and catapult mode ends only when ball.Catapult
						// reports success.
						bool catapulted = ball.Catapult(catapultPoint);
						if(catapulted) {
							soundAndAnimation.PlayPowerupSFX(0);
 							crosshairTransform.position = hit.point + new Vector3(0.25f,0,0.25f);
							powerUpManager.ShootCatapult();
							isCatapult = false;
						}
					}
				}
				else if(dragShot) {

					// The first shot of a round starts the round; StartRound adds the idle time
					// since stopTime, set when the match or round began, to the level time.
					if(!matchStarted) {
						StartRound();
					}
					soundAndAnimation.PlayBallHit();
					
					hint = ball.Shoot(shootVector,shotStrength,dragShotPositionBuffer);
					
					guiScript.ToggleRefereeArrow(false);
					
					// A plain shot (hint 0) weaker than 1.0 is flagged as hint 2.
					if( hint == 0 && shotStrength < 1.0f ) {
						hint = 2;
					}
				}
				else if(pauseButton.HitTest(Input.mousePosition)) {
					soundAndAnimation.PlayTap();
					TogglePause();
				}
				else if(guiScript.CheckLoudspeaker(Input.mousePosition,true)) {
					Settings.ToggleMusicAndSFX();
					soundAndAnimation.UpdateMusicSettings();
					soundAndAnimation.PlayTap();
				}
				
				// Both flags clear on every release, so the next press starts fresh.
				standardTouchStart = false;
				dragShot = false;
			}
			else {
				// With no input the arrow shrinks 50 units per second; a length of 2 is gone in
				// 0.04 s, and the arrow is then parked at y=300.
				arrowLineTransform.localScale = new Vector3(arrowLineTransform.localScale.x - Time.deltaTime * 50.0f,1,1);
				if( arrowLineTransform.localScale.x < 0 ) {
					arrowTransform.position = new Vector3(0,300,0);
				}
			}
		}
		else if (state == ROUND_FINISHED) {
			// Zooms in by about 10% per second, compounding, while easing toward the follow target
			// twice as fast as in play.
			fieldOfView *= ( 1 - Time.deltaTime * 0.1f );
			camera.fieldOfView = fieldOfView;
			
			float cameraSpeed = 20.0f;

			transform.position = (1 - Time.deltaTime * cameraSpeed) * transform.position + Time.deltaTime * cameraSpeed * ( matchInfoFollowTransform.position + cameraOffset); 
			
			transform.position = new Vector3(transform.position.x, cameraOffset.y, transform.position.z); 
			
		}
		else if ( state == MATCH_FINISHED ) {
			
			
			arrowTransform.position = new Vector3(0,300,0);
			camera.fieldOfView = fieldOfView;
			// Fixed 40-degree view at height 0.5, drifting diagonally; zoomSpeed falls by 0.01 per
			// second from 0.2 and stops at 0 after 20 s.
			transform.eulerAngles = new Vector3(40,0,0);
			transform.position = new Vector3(transform.position.x + Time.deltaTime * zoomSpeed, 0.5f,transform.position.z + Time.deltaTime * zoomSpeed);
			zoomSpeed = Mathf.Max(zoomSpeed - Time.deltaTime * 0.01f, 0);
		}
		else if( state == PAUSED ) {
			// Press tints the hit button; release restores the grey, half-transparent tint before
			// acting.
			if(Input.GetMouseButtonDown(0)) {
				if( pauseButtonResume.HitTest(Input.mousePosition) ) {
					pauseButtonResume.color = Color.white;
				}
				else if( pauseButtonExit.HitTest(Input.mousePosition) ) {
					pauseButtonExit.color = Color.red;
				}
			}
			else if(Input.GetMouseButtonUp(0)) {
				pauseButtonResume.color = new Color(0.5f,0.5f,0.5f,0.5f);
				pauseButtonExit.color = new Color(0.5f,0.5f,0.5f,0.5f);
				
				if( pauseButtonResume.HitTest(Input.mousePosition) ) {
					soundAndAnimation.PlayTap();
					TogglePause();
				}	
				else if( pauseButtonExit.HitTest(Input.mousePosition) ) {
					soundAndAnimation.PlayTap();
					// Unpauses first so time scale, fog and camera are restored before BackToTitle
					// resets the rest.
					TogglePause();
					BackToTitle();
				}
				else if(guiScript.CheckLoudspeaker(Input.mousePosition,true)) {
					Settings.ToggleMusicAndSFX();
					soundAndAnimation.UpdateMusicSettings();
					soundAndAnimation.PlayTap();
				}
			}
		}
	}
	
	public Transform[] GetPlayers() {
		return playerTransform;
	}
	
	/// <summary>
	/// Called when a round is decided: 0 is a referee hit scored by the player, 1 and 2 are
	/// opponent points with different sounds. The HUD is hidden on every call, but points count
	/// only in STANDARD, so later calls in ROUND_FINISHED change no score.
	/// </summary>
	public void Score(int scoreType) {
		arrowTransform.position = new Vector3(0,300,0);
		pauseButton.enabled = false;
		guiScript.loudspeaker.enabled = false;
		powerUpManager.Score();
		
		if(state == STANDARD){

			Debug.Log("Score type: " + scoreType);

			if( scoreType == 0 ) {
				matchInfoFollowTransform = refereeTransform;
				soundAndAnimation.PlayRefereeHit();
				guiScript.ShowMatchInfo(1,Color.green);
				tutorial.RefereeHit();
				
				// Level 10 also feeds the token tally and shows a points popup at the ball.
				if( level == 10 ) {
					tokens.Win();
					guiScript.ShowPoints(ballRigidbody.position + transform.up * 0.1f,0);
				}
				
				playerScore++;
			}
			else if ( scoreType == 1 ) {
				
				opponentScore++;
				
				matchInfoFollowTransform = ballRigidbody.transform;
				soundAndAnimation.PlayRoundLost(0);
				guiScript.ShowMatchInfo(2,Color.red);
				
				if( level == 10 ) {
					tokens.Loose();
					guiScript.ShowPoints(ballRigidbody.position + transform.up * 0.1f,2);
				}
				
			}
			else if ( scoreType == 2 ) {
				matchInfoFollowTransform = ballRigidbody.transform;
				soundAndAnimation.PlayRoundLost(1);
				guiScript.ShowMatchInfo(2,Color.red);
				
				if( level == 10 ) {
					tokens.Loose();
					guiScript.ShowPoints(ballRigidbody.position + transform.up * 0.1f,2);
				}
				
				opponentScore++;
				
			}
			
			state = ROUND_FINISHED;
			fieldOfView = standardFieldOfView;
			// Places the result panel 1.6 units in front of the camera, facing the same way.
			matchInfoTransform.position = transform.position + transform.forward * 1.6f + transform.up * 0.05f;
			matchInfoTransform.eulerAngles = transform.eulerAngles;
			// 4-4 leads to NextRound and 5-3 to MatchFinished; takeSnapshot makes OnPostRender
			// capture the final frame.
			if( (playerScore < matchToScore && opponentScore < matchToScore) || level == 10) {
				Invoke("NextRound",1);
			}
			else {
				guiScript.UpdateScores(playerScore,opponentScore);
				takeSnapshot = true;
				Invoke("MatchFinished",1);
			}
		}
	}
	
	/// <summary>
	/// Run by Invoke from Score, or directly by UpdateTime when level 10 runs out of time; it
	/// switches to MATCH_FINISHED so Update stops calling UpdateTime.
	/// </summary>
	public void MatchFinished() {
		
		powerUpManager.RemoveAndStop();
		
		soundAndAnimation.StopMusic();
		
		fieldOfView = 46;
		RenderSettings.fog = false;
		zoomSpeed = 0.2f;
		state = MATCH_FINISHED;
		
		if( level == 10 ) {
			// A result of 0 means no new high score and plays the plain win or loss sound; any
			// other value plays the bigger win sound.
			int newHighscore = Settings.ReportScore(tokens.GetScore());
			
			if( newHighscore == 0 ) {
				if( playerScore >= matchToScore ) {
					soundAndAnimation.PlayWin();
				}
				else {
					soundAndAnimation.PlayLoose();
				}
			}
			else {
				soundAndAnimation.PlayWinPlus();
			}
			
			guiScript.FadeInMatchScore(playerScore,opponentScore,tokens.GetScore(),newHighscore);
		}
		else if( playerScore >= matchToScore ) {
			
			// wonLevel selects -1 or -2 for FadeInMatchScore and which win sound plays.
			bool wonLevel = Settings.WinLevel(level);

			// Winning level 5 on a phone queues the rate prompt, and winning level 9 queues the
			// time-mode dialog; BackToTitle shows them.
			if( wonLevel == true && level == 5 ) {
				if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ) {
					showDialog = 1;
				}
			}
			

			if( wonLevel == true && level == 9 ) {
				showDialog = 2;
			}

			// A win without conceding is reported as a perfect game.
			if( opponentScore == 0 && playerScore != 0 ) {
				Settings.ReportPerfectGame();
			}
			
			if( wonLevel ) {
				guiScript.FadeInMatchScore(playerScore,opponentScore,0,-1);
				soundAndAnimation.PlayWinPlus();
			}
			else {
				guiScript.FadeInMatchScore(playerScore,opponentScore,0,-2);
				soundAndAnimation.PlayWin();
			}
		}
		else {
			soundAndAnimation.PlayLoose();
			guiScript.FadeInMatchScore(playerScore,opponentScore,0,-2);
		}
		
		if( level == 10 ) {
			tokens.RemoveTokens();
		}
		
		fieldMaterial.shader = fieldStandardShader;
		tutorial.Abort();
		
		guiScript.UpdateScores(playerScore,opponentScore);
	}
	
	/// <summary>
	/// Run by Invoke from Score one second after a round ends.
	/// </summary>
	public void NextRound() {
		Debug.Log("Next level");
		
		guiScript.HideMatchInfo();
		ballWayPointsIndex = 0;
		// Idle time from here to the next first shot is added to levelTime by StartRound.
		stopTime = Time.time;
		state = STANDARD;
		camera.fieldOfView = standardFieldOfView;
		fieldMaterial.shader = fieldStandardShader;
		
		arrowTransform.position = new Vector3(0,300,0);
		matchInfoTransform.position = new Vector3(0,100,0);
		dragShot = false;
		matchStarted = false;
		// Each round gets a new random layout and fresh neighbour tables, with the ball at the
		// last player.
		PositionPlayers(false);
		powerUpManager.Reset();
		ball.Reset(playerTransform[playerCount-1].position);
		hint = -1;		
		guiScript.UpdateScores(playerScore,opponentScore);
		crosshairTransform.position = new Vector3(1000,1000,1000);
		pauseButton.enabled = true;
		
		// The loudspeaker is shown only on desktop.
		if( Application.platform != RuntimePlatform.IPhonePlayer	&& Application.platform != RuntimePlatform.Android ) {
			guiScript.loudspeaker.enabled = true;
		}
		
		opponentTeam.Reset();

		ballWayPointsIndex = 0;
		// The trail restarts at the ball's start point, drawn as one point pair.
		ballWayPoints[0] = Vector3.zero;
		ballWayPoints[ballWayPointsIndex] = ballRigidbody.position;
		lineRenderer.SetVertexCount((ballWayPointsIndex+1) * 2);
		
		guiScript.ToggleRefereeArrow(true);
		

		System.GC.Collect();
	}
	
	/// <summary>
	/// Called from the pause menu's exit.
	/// </summary>
	public void BackToTitle() {
		
		fieldMaterial.shader = fieldBreakShader;
		
		Debug.Log("Back to title");
		pauseButton.enabled = true;
		transform.position = cameraOffset;
		RenderSettings.fog = true;
		transform.eulerAngles = cameraAngles;
		camera.fieldOfView = standardFieldOfView;
		matchInfoTransform.position = new Vector3(0,100,0);
		crosshairTransform.position = new Vector3(1000,1000,1000);
		guiScript.HideMatchInfo();
		
		// A finished match won by the player advances the level, capped at 10; e.g. 9 goes to 10,
		// and 10 stays 10. This must run before the scores are cleared.
		if( playerScore >= matchToScore || opponentScore >= matchToScore) {
			if( playerScore > opponentScore ) {
				SwitchLevel(Mathf.Min(level + 1,10));
				Settings.SelectLevel(level);
			}
		}
		
		playerScore = 0;
		opponentScore = 0;

		state = TITLE_SCREEN;
		ballWayPointsIndex = 0;
		lineRenderer.SetVertexCount(0);
		arrowTransform.position = new Vector3(0,300,0);
		dragShot = false;
		matchStarted = false;
		PositionPlayers(false);
		ball.Reset(playerTransform[playerCount-1].position);
		transform.position = cameraTitleScreenPosition;
		soundAndAnimation.TitleMusic();
		guiScript.ShowStartScreen();
		powerUpManager.RemoveAndStop();
		
		hexagonPlayerRenderer.enabled = false;
		hexagonRefereeRenderer.enabled = false;
		
		// Resetting touchStart keeps the release of this tap from counting as a drag that starts a
		// new match.
		touchStart = Input.mousePosition;
		opponentTeam.SetLevel(level,fieldMaterial);
		opponentTeam.Reset();
		
		guiScript.ToggleRefereeArrow(false);
		startDragTransform.position = ballRigidbody.position;
		tutorial.Abort();
		
		// Queued dialogs open only after the title state is set, and they then switch the state to
		// OPTIONS_OR_DIALOG.
		if( showDialog == 1 ) {
			ShowRateDialog();
			showDialog = 0;
		}
		else if( showDialog == 2 ) {
			ShowTimeModeDialog();
			showDialog = 0;
		}
		
		System.GC.Collect();
	}
	
	public void ShowOptions() {
		state = OPTIONS_OR_DIALOG;
		soundAndAnimation.PlayTap();
		options.ShowOptions();
		startDragTransform.position = new Vector3(100,0,0);
		guiScript.MoveToOptions();
	}
	
	/// <summary>
	/// Lays players out in the fixed formation from Positions.GetPosition(0), rebuilds the tables,
	/// clears the trail and restarts the opponents.
	/// </summary>
	public void OrderPowerUp() {
		ballWayPointsIndex = 0;
		lineRenderer.SetVertexCount(0);
		
		PositionPlayers(true);
		opponentTeam.Reset(true);
		
		opponentTeam.StartMatch();
	}
	
	/// <summary>
	/// Called on the first shot of a round.
	/// </summary>
	public void StartRound() {
		Debug.Log("Start round.");
		opponentTeam.StartMatch();
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetPosition(0, Vector3.zero);
		lineRenderer.SetPosition(1, Vector3.zero);
		
		// Moves past index 0, which NextRound filled with the start point, so the first
		// AddWayPoint links from it.
		ballWayPointsIndex++;
		matchStarted = true;
		
		// E.g. startTime 10 and first shot at 13: levelTime becomes 30+3=33, so UpdateTime still
		// shows 30 s left at that moment.
		levelTime += Time.time - stopTime;
		powerUpManager.Run();
		
		hint = -1;
		
		guiScript.StartGame(level, opponentTeam.GetOpponentColor());
	}
	
	/// <summary>
	/// Linear scan; ties keep the lower index, and at least one player must exist.
	/// </summary>
	public int GetClosestPlayerIndex( Vector3 v ) {
		float closestDistance = Vector3.Distance(playerTransform[0].position,v);
		int index = 0;
		
		for(int i=1; i<playerCount; i++) {
			float dist = Vector3.Distance(playerTransform[i].position,v);
			if( dist < closestDistance ) {
				closestDistance = dist;
				index = i;
			}
		}
		
		return index;
	}
	
	public Transform GetClosestPlayer( Vector3 v ) {
		return playerTransform[GetClosestPlayerIndex(v)];
	}
	
	public void ShowRateDialog() {
		state = OPTIONS_OR_DIALOG;
		guiScript.ShowRatePrompt();
	}
	
	public void ShowTimeModeDialog() {
		state = OPTIONS_OR_DIALOG;
		guiScript.ShowTimeModeDialog();
	}
	
	public void CloseDialog() {
		state = TITLE_SCREEN;
	}
	
	/// <summary>
	/// Walks the first eight neighbours of the player nearest the ball and returns the first with
	/// no collider on layers 10 or 12 within 0.4; if all are blocked, it falls back to the nearest
	/// neighbour.
	/// </summary>
	public Vector3 GetClosestFreePlayerPosition() {
		int closestIndex = GetClosestPlayerIndex(ball.transform.position);
		
		LayerMask layer = (1 << 10) | (1 << 12);
		
		for(int i=0; i<8; i++) {
			Collider[] hit = Physics.OverlapSphere(playerTransform[closestPlayers[closestIndex,i]].transform.position,0.4f,layer);
			if( hit.Length > 0 ) {
				Debug.Log("Hit " + closestPlayers[closestIndex,i] + "    " + hit[0].gameObject);
			}
			else {
				Debug.Log("Closest player to " + closestIndex + "  :" + closestPlayers[closestIndex,i]);
				return playerTransform[closestPlayers[closestIndex,i]].position;
			}
		}
		
		return playerTransform[closestPlayers[closestIndex,0]].position;
	}
	
	/// <summary>
	/// ordered picks the fixed formation; otherwise a random layout is used, with the last player
	/// at the origin for the ball.
	/// </summary>
	private void PositionPlayers(bool ordered) {
		
		Vector3[] playerPositions = ordered ? Positions.GetPosition(0) : Positions.GetRandomPosition();
		
		for( int i=0; i<playerPositions.Length; i++) {
			playerTransform[i].position = playerPositions[i];
		}
		
		if( !ordered )
			playerTransform[playerCount-1].position = Vector3.zero;
		
		// Players with x of 10 or more are treated as off field and ignored. The seeds mean maxX
		// never ends below -1 and minX never above 1, and the same holds for z.
		float maxX = -1, minX = 1, maxZ = -1, minZ = 1;
		for(int i=0; i<playerTransform.Length; i++) {
			if(playerTransform[i].position.x < 10.0f) {
				if(playerTransform[i].position.x > maxX)
					maxX = playerTransform[i].position.x;
				if(playerTransform[i].position.x < minX)
					minX = playerTransform[i].position.x;
				if(playerTransform[i].position.z > maxZ)
					maxZ = playerTransform[i].position.z;
				if(playerTransform[i].position.z < minZ)
					minZ = playerTransform[i].position.z;
			}
		}
		
		median = new Vector3( (maxX + minX) * 0.5f,0,(maxZ + minZ) * 0.5f);	
		extents = new Vector3( maxX - minX, 0, maxZ - minZ);
		
		closestPlayers = new int[playerTransform.Length, playerTransform.Length-1];
		coverPosition = new Vector3[playerTransform.Length, playerTransform.Length - 1];
		// For each player, the neighbour indices are reordered by Sorter.Sort together with their
		// distances; cover search then walks that order.
		for(int i=0; i<playerTransform.Length; i++) {
			int[] indices = new int[playerTransform.Length];
			float[] distances = new float[playerTransform.Length];
			
			for(int j=0; j<playerTransform.Length; j++) {
				float distance = Vector3.Distance(playerTransform[i].position,playerTransform[j].position);
				distances[j] = distance;
				indices[j] = j;
			}
			
			Sorter.Sort(ref distances,ref indices);
			
			int freeCounter = -1;
			
			Vector3 freePosition = Vector3.zero;
			for(int cnt = 0; cnt<playerTransform.Length - 1; cnt++) {
				bool collided = true;
				// freeCounter advances through the neighbours until the midpoint is clear of every
				// player by 0.2 or the last index is reached; pairing i with itself always
				// collides, because the midpoint is i's own position.
				for( int p=0; p<playerTransform.Length && (freeCounter < playerTransform.Length-1 && collided != false); p++) {
					
					freeCounter++;
					// E.g. players at (0,0,0) and (0.6,0,0) give (0.3,0,0), which is free unless a
					// third player is within 0.2.
					freePosition = 0.5f * playerTransform[i].position + 0.5f * playerTransform[indices[freeCounter]].position;
					
					collided = false;
					for( int j=0; j<playerTransform.Length && !collided; j++) {
						if( Vector3.Distance( freePosition, playerTransform[j].position) < 0.2f ) {
							collided = true;
							freePosition = new Vector3(-1,0,0);
						}
					}
				}
				
				// Once freeCounter reaches the last index the loop no longer runs, so the
				// remaining entries repeat that neighbour.
				closestPlayers[i,cnt] = indices[freeCounter];
				coverPosition[i,cnt] = freePosition;
			}
		}
		
		// Tokens use the fresh neighbour table on level 10 and are cleared otherwise.
		if(level == 10) {
			tokens.Place(playerTransform,closestPlayers);
		}
		else {
			tokens.RemoveTokens();
		}
		
		Debug.Log("Players positioned.");
	}
	
	/// <summary>
	/// Entry 0 is the player nearest the ball, followed by its ten neighbours in table order.
	/// </summary>
	public Vector3[] GetPlayersToCover() {
		
		Vector3[] p = new Vector3[playerCount];
		
		int closestPlayer = GetClosestPlayerIndex(ballRigidbody.position);
		p[0] = playerTransform[closestPlayer].position;
		for(int i=0; i<playerCount-1; i++) {
			p[i+1] = playerTransform[closestPlayers[closestPlayer,i]].position;
		}

		return p;
	}
	public Vector3[,] GetCoverPositions() {
		return coverPosition;
	}
	public int[,] GetClosestPlayers() {
		return closestPlayers;
	}
	public Vector3 GetPlayerMedian() {
		return median;
	}
	public Vector3 GetPlayerExtents() {
		return extents;
	}

	
	
	
	
	/// <summary>
	/// Reference aspect is 1.5. At 16:9 (1.778), scaleFactor is 0.844 and the offset is 0.156, so
	/// widths shrink to 84% and a texture at x=0.1 moves to 0.1625 toward the centre; layer 13
	/// keeps its position.
	/// </summary>
	void ScaleGUITextures() {
		GUITexture[] gt = FindObjectsOfType(typeof(GUITexture)) as GUITexture[];
		float aspectResolution = 1.5f;
		float scaleFactor = aspectResolution/((float)Screen.width/(float)Screen.height);
		Vector3 scale = new Vector3(scaleFactor,1.0f,1.0f);
		float diff = ((float)Screen.width / (float)Screen.height / aspectResolution - 1.0f);
		Vector3 offset = new Vector3((diff * scaleFactor), 0.0f, 0.0f);
		
		for(int i=0; i<gt.Length; i++) {
			gt[i].transform.localScale = Vector3.Scale( gt[i].transform.localScale, scale );
			if( gt[i].gameObject.layer != 13 )
				gt[i].transform.position -= Vector3.Scale(gt[i].transform.position - new Vector3(0.5f,0.5f,0),offset);
		}
		
		GUIText[] gtx = FindObjectsOfType(typeof(GUIText)) as GUIText[];
		
		for(int i=0; i<gtx.Length; i++) {
			if( gtx[i].gameObject.layer != 13 ) {
				gtx[i].transform.position -= Vector3.Scale(gtx[i].transform.position - new Vector3(0.5f,0.5f,0),offset);
			}
		}
		
	}
	
	/// <summary>
	/// Level 10 only. The remaining time reaches zero at startTime + levelTime, and MatchFinished
	/// then changes the state so this stops being called.
	/// </summary>
	public void UpdateTime() {
		if( level == 10 ) {
			float timeLeft = levelTime - Time.time + startTime;
			if( timeLeft <= 0 ) {
				timeLeft = 0;
				guiScript.UpdateScores(playerScore,opponentScore);
				takeSnapshot = true;
				MatchFinished();
			}
			guiScript.UpdateTime(timeLeft);
		}
	}
	
	/// <summary>
	/// Time scale 0 stops motion, and fixedDeltaTime 100 makes physics steps rare; resuming
	/// restores 1 and 0.02.
	/// </summary>
	void TogglePause() {
		if( state != PAUSED ) {
			state = PAUSED;
			
			RenderSettings.fog = false;
			
			Time.timeScale = 0;
			Time.fixedDeltaTime = 100;
			guiScript.TogglePause(true);
			soundAndAnimation.Pause(true);
			// The camera drops 1.25 and tilts to 40 degrees for the menu; resuming reverses both.
			transform.position -= Vector3.up * 1.25f;
			transform.eulerAngles = new Vector3(40,0,0);
			
			pauseButton.enabled = false;
			
			stopTime = Time.time;
			powerUpManager.Stop();
			
			tutorial.TogglePause(true);
		}
		else {
			state = STANDARD;
			
			RenderSettings.fog = true;
			
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			guiScript.TogglePause(false);
			soundAndAnimation.Pause(false);
			transform.position += Vector3.up * 1.25f;
			transform.eulerAngles = cameraAngles;
			
			pauseButton.enabled = true;
			
			// levelTime grows by the Time.time that passed since stopTime was set on pausing.
			levelTime += Time.time - stopTime;
			powerUpManager.Run();
			
			tutorial.TogglePause(false);
		}
	}
	
	public void HideOptions() {
		transform.position = cameraTitleScreenPosition;
		startDragTransform.position = ballRigidbody.position;
		state = TITLE_SCREEN;
		guiScript.ShowStartScreen();
	}
	
	/// <summary>
	/// Called when the ball reaches a teammate; only in play does it end catapult mode and add a
	/// trail point.
	/// </summary>
	public void ArriveAtPlayer() {
		if(state == STANDARD) {
			
			soundAndAnimation.PlayBallArrive();
			guiScript.ToggleRefereeArrow(true);
			
			tutorial.ArriveAtPlayer();
			
			

			if(isCatapult) {
				ToggleCatapult(false);
			}
			
			AddWayPoint();
		}
	}
	
	/// <summary>
	/// Each point adds two vertices: one 95% of the way from the previous point, then the point
	/// itself. E.g. (0,0,0) then (1,0.1,0) gives (0.95,0.095,0); index 0 uses itself as the
	/// previous point.
	/// </summary>
	public void AddWayPoint() {
		
		ballWayPoints[ballWayPointsIndex] = ballRigidbody.position + Vector3.up * 0.1f;

		lineRenderer.SetVertexCount((ballWayPointsIndex+1) * 2);
		Vector3 p1 = 0.95f * ballWayPoints[ballWayPointsIndex] + 0.05f * ballWayPoints[Mathf.Max(ballWayPointsIndex - 1,0)];
		lineRenderer.SetPosition(ballWayPointsIndex * 2, p1);
		lineRenderer.SetPosition(ballWayPointsIndex * 2 + 1, ballWayPoints[ballWayPointsIndex]);
		
		ballWayPointsIndex++;
		// On wrap to 0, the next point sets the vertex count back to 2.
		if( ballWayPointsIndex == ballWayPoints.Length )
			ballWayPointsIndex = 0;
		
	}
	
	/// <summary>
	/// Level 0 loads field1; levelBrightness and fogColor must hold an entry for every level up to
	/// 10.
	/// </summary>
	public void SwitchLevel( int level ) {
		this.level = level;
		string spriteName = "textures/field" + (level + 1);
		Texture2D tempTexture = Resources.Load(spriteName) as Texture2D;
		fieldMaterial.SetTexture("_MainTex",tempTexture);
		fieldMaterial.SetFloat("_Brightness",levelBrightness[level]);
		RenderSettings.fogColor = fogColor[level];
		opponentTeam.SetLevel(level,fieldMaterial);
		opponentTeam.Reset();
		
		if( level == 10 ) {
			tokens.Place(playerTransform,closestPlayers);
		}
		else {
			tokens.RemoveTokens();
		}
	}
	
	public int GetLevel() {
		return level;
	}
	
	public Renderer[] GetPlayerRenderers() {
		Renderer[] renderers = new Renderer[playerCount];
		for(int i=0; i<playerCount; i++) {
			renderers[i] = playerTransform[i].renderer;
		}
		return renderers;
	}
	
	public void ToggleTrail(bool b) {
		ball.trailRenderer.enabled = b;
	}
	
	/// <summary>
	/// Leaving catapult mode parks the crosshair far out of view.
	/// </summary>
	public void ToggleCatapult(bool b) {
		isCatapult = b;
		if( !b ) {
			crosshairTransform.position = new Vector3(1000,1000,1000);
		}
	}
	
	public void ToggleRemote(bool b) {
		isRemote = b;
	}
	
	public void GetColor() {
	}
	
	/// <summary>
	/// Applies the saved team colour to the player and shot materials, to the score background at
	/// 0.6 alpha and to the options button at full alpha.
	/// </summary>
	public void SetColor() {
		Color playerColor = Settings.GetColor();
		playerMaterial.SetColor("_Color",playerColor);
		scorePlayerBackground.color = new Color(playerColor.r,playerColor.g,playerColor.b,0.6f);
		ball.playerShootMaterial.SetColor("_Color",playerColor);
		options.teamColorButton.color = new Color(playerColor.r,playerColor.g,playerColor.b,1.0f);
	}
	
	/// <summary>
	/// Runs after the camera renders, so the snapshot holds the completed frame; the flag makes it
	/// a single capture.
	/// </summary>
	void OnPostRender() {
		if( takeSnapshot ) {
			snapshot.TakeSnapshot();
			levelSnapShotTaken = true;
			takeSnapshot = false;
		}
	}
	
}
