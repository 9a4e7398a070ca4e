/*
 * Drives the game's on-screen interface as an integer state machine that Update advances every
 * frame. The states cover the title sliding away, the switch to options, the match-score pane
 * fading in and out, and two prompt dialogs. The game object calls public methods such as
 * MoveTitle, StartGame, FadeInMatchScore or ShowRatePrompt to set up elements and switch state.
 * Update then animates and polls the mouse, calling back into game through BackToTitle,
 * ShowOptions or CloseDialog. Independently of state, each frame it places edge indicators for
 * off-screen players, the referee arrow or "get him" marker, and a pool of four floating points
 * objects. Start must run first: it caches positions and scales, builds the pool and fetches the
 * player renderers that Update iterates.
 */
using UnityEngine;

public class GUIScript : MonoBehaviour {
	/// <summary>
	/// State tags are compared only with ==, so their numeric order carries no meaning.
	/// </summary>
	private const int STANDARD=1,
					  TITLE_SCREEN=2,
					  MOVE_TITLE=3,
					  MOVE_TO_OPTIONS=6,
					  MATCH_FINISHED=7,
					  MATCH_FINISHED_FADEIN=8,
					  MATCH_FINISHED_FADEOUT=9,
					  OPTIONS=5,
					  RATE_PROMPT=10,
					  TIME_MODE_PROMPT=12,
					  SLIDE_OUT_PROMPT=11;
	/// <summary>
	/// Size of the points pool; ShowPoints reuses slots in ring order, so at most four points are
	/// visible at once.
	/// </summary>
	private const int POINTS_NUM=4;
	private int state=TITLE_SCREEN;
	/// <summary>
	/// Cached in Start so ShowStartScreen can return the title to where it was before MOVE_TITLE
	/// slid it upward.
	/// </summary>
	private Vector3 titleStartPosition;
	
	//snapShot for sharing
	string shareMessage;
	public Snapshot snapShot;
	
	public Transform refereeIndicator;
	/// <summary>
	/// Update indexes this with the player renderer index, so it needs at least as many entries as
	/// game.GetPlayerRenderers returns.
	/// </summary>
	public Transform[] positionIndicator=new Transform[11];

	public GUIText talnotia;
	
	public Transform titleTransformTitle;
	public GameObject titleStandard;
	public GameObject titleFlash;
	public Transform titleTransformOptions;
	
	public Transform ballTransform;
	
	//Mc's link
	public Renderer mcRenderer;
	public Transform kosTransform;
	
	public Diffusion diffusion;
	
	public Game game;
	
	//Pausiertext
	public GameObject pauseObject;
	public GameObject scoreObject;
	public GUIText timeTextMinutes;
	public GUIText infoText;
	public GUIText timeTextSeconds;
	public GUITexture loudspeaker;
	public GUITexture timeBackground;
	public GUIText playerScoreText;
	public GUITexture opponentScoreBackground;
	public GUIText opponentScoreText;
	
	public GUITexture scorePaneContinue;
	public Texture2D scorePaneSaveTexture;
	public GUITexture scorePaneShare;
	
	public Transform titleTransform;
	public GUIText pauseText;
	public Material matchInfoMaterial;
	public Transform matchInfoTransform;
	public Color[] opponentColors;
	public GUIText tokenText;
	public GUIText tokenHighscoreText;
	public GUITexture tokenBackground;
	public Camera camera;
	public Transform newPowerUp;
	public GUIText matchScoreTextPlayer;
	public GUIText matchScoreTextOpponent;
	public Transform refereeArrowTransform;
	public Texture2D loudspeakerOn;
	public Texture2D loudspeakerOff;
	public GUIText matchScoreTextTitle;
	public GUITexture scorePaneNewDifficulty;
	public GUITexture scorePaneNewHighscore;
	public Material scorePanePlayerMaterial;
	public Material scorePaneOpponentMaterial;
	public Renderer matchScoreRenderer;
	
	private Renderer[] playerRenderer;
	/// <summary>
	/// Reset to 0 when a pane animation starts and increased by 20 per second, so the pane
	/// accelerates.
	/// </summary>
	private float scorePaneAnimationSpeed;
	/// <summary>
	/// Lets UpdateTime redraw only when the whole-second value changes.
	/// </summary>
	private int lastSecondsLeft;
	
	public SoundAndAnimation soundAndAnimation;
	
	public Transform refereeTransform;
	public Renderer refereeRenderer;
	public Material gethimMaterial;
	public Transform gethimTransform;
	
	public GameObject dialogObject;
	public GUITexture dialogAbortButton;
	public GUITexture dialogBackground;
	public GUITexture dialogOKButton;
	public GUIText dialogAbortButtonText;
	public GUIText dialogOKButtonText;
	public GUIText dialogText;
	/// <summary>
	/// True for two seconds after ShowGetHim; while set, Update draws the marker instead of the
	/// referee arrow.
	/// </summary>
	private bool showGetHim;
	
	/// <summary>
	/// Shared by the title slide, which starts at 0 and adds 10 per second, and the dialog
	/// slide-out, which starts at 0.5 and grows by a factor each frame.
	/// </summary>
	private float animationMoveSpeed;
	
	/// <summary>
	/// Stored by FadeInMatchScore and read by ShowMatchScore once the fade ends: 0 or more shows
	/// points, a negative value shows a result title, -1 adds the new-difficulty badge, and 1 the
	/// highscore badge.
	/// </summary>
	private int matchScoreType;
	
	public Material[] pointsMaterial;
	public GameObject pointsPrefab;
	private Transform[] pointsTransform=new Transform[POINTS_NUM];
	private Renderer[] pointsRenderer=new Renderer[POINTS_NUM];
	/// <summary>
	/// Remaining lifetime in seconds for each pool slot; 0 marks an idle slot.
	/// </summary>
	private float[] pointsTransformState=new float[POINTS_NUM];
	private bool refereeArrowActive;
	private int nextPointTransform;
	/// <summary>
	/// Unpressed scales, kept so the 0.93 press shrink can be undone exactly.
	/// </summary>
	private Vector3 optionsButtonOriginalScale;
	private Vector3 appstoreButtonOriginalScale;
	private Vector3 googlePlayOriginalScale;
	
	public Transform titleTransformGooglePlay;
	public Transform titleTransformAppstore;
	
	void Start () {
		titleStartPosition=titleTransform.position;
		
		//set title to camera aspect ratio. mincamaspect 1.5 *0.21f
		float diff=(camera.aspect-1.5f)*0.21f;
		//set transform positions of playerindicators 
		for (int i=0;i<positionIndicator.Length;i++){
			// Indicators are GUITextures placed in viewport coordinates, so x 2 parks them off
			// screen; Update uses the same parking spot.
			positionIndicator[i].position=new Vector3(2f,0f,0f);
		}
		
		//Instantiate Points
		for (int i=0;i<POINTS_NUM;i++){
			// Spawned far away with the renderer off until ShowPoints uses the slot.
			GameObject p=(Instantiate(pointsPrefab,new Vector3(200f,66f,0f),Quaternion.Euler(20f,180f,180f))) as GameObject;
			pointsTransform[i]=p.transform;
			pointsTransformState[i]=0f;
			pointsRenderer[i]=p.renderer;
			pointsRenderer[i].enabled=false;
		}
		//wenn nicht iphone
		if (Application.platform!=RuntimePlatform.IPhonePlayer && Application.platform!=RuntimePlatform.Android){
			titleStandard.SetActive(false);
			titleFlash.SetActive(true); 
			talnotia.enabled=true;
			titleTransformAppstore.renderer.enabled=true;
			// When Settings.GetMC is false, the mcRenderer is hidden and kosTransform is shifted
			// 0.1 along its own up axis.
			if (!Settings.GetMC()){
				mcRenderer.enabled=false;
				kosTransform.transform.position+=kosTransform.up*0.1f;
			}
		}else{
			titleStandard.SetActive(true);
			titleFlash.SetActive(false);
			talnotia.enabled=false;
			titleTransformAppstore.renderer.enabled=false;
			titleTransformGooglePlay.renderer.enabled=false;
		}
		
		
		//set refereeindicator to 2,0,0
		refereeIndicator.position=new Vector3(2f,0f,0f);
		// Must be filled before the first Update, which loops over it.
		playerRenderer=game.GetPlayerRenderers();
		//transform buttons in the compared to min aspect
		titleTransformTitle.localPosition=new Vector3(titleTransformTitle.localPosition.x+diff,titleTransformTitle.localPosition.y,titleTransformTitle.localPosition.z);
		titleTransformOptions.localPosition=new Vector3(titleTransformOptions.localPosition.x-diff*2,titleTransformOptions.localPosition.y,titleTransformOptions.localPosition.z);
		titleTransformAppstore.localPosition=new Vector3(titleTransformAppstore.localPosition.x-diff*2,titleTransformAppstore.localPosition.y,titleTransformAppstore.localPosition.z);
		titleTransformGooglePlay.localPosition=new Vector3(titleTransformGooglePlay.localPosition.x-diff*2,titleTransformGooglePlay.localPosition.y,titleTransformGooglePlay.localPosition.z);
		
		//disable objects in title screen
		pauseObject.SetActive(false);
		scoreObject.SetActive(false);
		
		scorePaneShare.enabled=false;
		scorePaneContinue.enabled=false;
		scorePaneNewDifficulty.enabled=false;
		scorePaneNewHighscore.enabled=false;
		
		tokenText.enabled=false;
		tokenHighscoreText.enabled=false;
		tokenBackground.enabled=false;
		
		dialogObject.SetActive(false);
		
		
		optionsButtonOriginalScale=titleTransformOptions.localScale;
		appstoreButtonOriginalScale=titleTransformAppstore.localScale;
		googlePlayOriginalScale=titleTransformGooglePlay.localScale;
		
		// The icon texture is set from the settings even on mobile, where the icon is then hidden.
		UpdateLoudspeakerIcon();
		//disable looudspeaker for ios,android
		if (Application.platform==RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.Android){
			loudspeaker.enabled=false;
		}
	
		// ScaleGUI multiplies several current font sizes, so a second call would compound the
		// scaling.
		ScaleGUI();
	}
	void Update () {
		// The marker sits 0.25 units from the referee toward the world origin, and the angle from
		// atan2(-x, z) goes to the shader in radians.
		if (showGetHim){
			float angle;
			Vector3 p=refereeTransform.position;
			angle=Mathf.Atan2(-p.x,refereeTransform.position.z);
			gethimTransform.position=refereeTransform.position-refereeTransform.position.normalized*0.25f;
			gethimMaterial.SetFloat("_Angle",angle);
		}else if ( refereeArrowActive && Vector3.SqrMagnitude(refereeTransform.position-ballTransform.position)>0.4f){
			float angle;
			Vector3 p=(refereeTransform.position);
			angle=Mathf.Atan2(p.x-ballTransform.position.x,refereeTransform.position.z-ballTransform.position.z);
			refereeArrowTransform.eulerAngles=new Vector3(0f,angle*180/Mathf.PI,180f);
			refereeArrowTransform.position=ballTransform.position+(refereeTransform.position-ballTransform.position).normalized*0.2f;
		}else{
			// Parked far outside the view to hide it.
			refereeArrowTransform.position=new Vector3(100,150,0);
		}
		// The title accelerates upward and, once above y 10, the state becomes STANDARD, which
		// enables player indicators, or OPTIONS.
		if (state==MOVE_TITLE || state==MOVE_TO_OPTIONS){
			titleTransform.position+=Vector3.up*Time.deltaTime*animationMoveSpeed;
			animationMoveSpeed+=Time.deltaTime*10;
			Vector3 pos=titleTransform.position;
			if (pos.y>10){
				if (state==MOVE_TITLE){
					state=STANDARD;
				}else{
					state=OPTIONS;
				}
			}
		}else if (state==TITLE_SCREEN){
		}else if (state==MATCH_FINISHED_FADEIN){
			// Slides along its negative right axis from local x 1.5, set in FadeInMatchScore,
			// until local x drops below 0.1; ShowMatchScore then snaps it to 0.
			matchScoreRenderer.transform.position-=matchScoreRenderer.transform.right*Time.deltaTime*scorePaneAnimationSpeed;
			scorePaneAnimationSpeed+=Time.deltaTime*20;
			Vector3 pos=matchScoreRenderer.transform.localPosition;
			if (pos.x<0.1f){
				ShowMatchScore();
			}
		}else if (state==MATCH_FINISHED){
			newPowerUp.RotateAround(newPowerUp.forward,Time.deltaTime*6);
			// Pressing tints a button white. Release resets both to half grey and acts on
			// whichever button the pointer is over, checking Continue first.
			if (Input.GetMouseButtonDown(0)){
				if (scorePaneContinue.HitTest(Input.mousePosition)){
					scorePaneContinue.color=Color.white;
				}else if (scorePaneShare.HitTest(Input.mousePosition)){
					scorePaneShare.color=Color.white;
				}
				
			}else if (Input.GetMouseButtonUp(0)){
				scorePaneContinue.color=new Color(0.5f,0.5f,0.5f,0.5f);
				scorePaneShare.color=new Color(0.5f,0.5f,0.5f,0.5f);
				if (scorePaneContinue.HitTest(Input.mousePosition)){
					HideScorePane();
				}else if (scorePaneShare.HitTest(Input.mousePosition) && scorePaneShare.enabled){
					Debug.Log("Share ...");
					
					// The snapshot is saved first, then on iPhone its file URL is shared; the
					// macOS editor uses dataPath instead of persistentDataPath.
					snapShot.SaveToDevice();
					string saveDir=Application.platform!=RuntimePlatform.OSXEditor?Application.persistentDataPath:Application.dataPath;
					if (Application.platform==RuntimePlatform.IPhonePlayer){
						diffusion.Share(shareMessage,"file://" +saveDir+"/kindofsoccer.png");
					}
					HideScorePane();
				}
			}
		}else if (state==MATCH_FINISHED_FADEOUT){
			// Moves along the pane's own up axis until its local y is below -1.5, then returns to
			// the title through the game.
			matchScoreRenderer.transform.position+=matchScoreRenderer.transform.up*Time.deltaTime*scorePaneAnimationSpeed;
			scorePaneAnimationSpeed+=Time.deltaTime*20;
			Vector3 pos=matchScoreRenderer.transform.localPosition;
			if (pos.y<-1.5f){
				game.BackToTitle();
			}
		}else if (state==RATE_PROMPT){
			// The abort button carries the RATE label and opens the store page; the OK button is
			// DISMISS, and both lead to the slide-out.
			if (Input.GetMouseButtonDown(0)){
				if (dialogAbortButton.HitTest(Input.mousePosition)){
					dialogAbortButton.color=Color.white;
				}else if (dialogOKButton.HitTest(Input.mousePosition)){
					dialogOKButton.color=Color.white;
				}
				
			}else if (Input.GetMouseButtonUp(0)){
				dialogAbortButton.color=new Color(0.5f,0.5f,0.5f,0.5f);
				dialogOKButton.color=new Color(0.5f,0.5f,0.5f,0.5f);
				if (dialogAbortButton.HitTest(Input.mousePosition)){
					if (Application.platform==RuntimePlatform.Android){
						Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
					}else{
						Application.OpenURL("http://itunes.com/apps/YOUR_APP_NAME");
					}
					state=SLIDE_OUT_PROMPT;
				}else if (dialogOKButton.HitTest(Input.mousePosition)){
					state=SLIDE_OUT_PROMPT;
				}
			}
		}else if (state==TIME_MODE_PROMPT){
			if (Input.GetMouseButtonDown(0)){
				if (dialogAbortButton.HitTest(Input.mousePosition)){
					dialogAbortButton.color=Color.white;
				}
				
			}else if (Input.GetMouseButtonUp(0)){
				dialogAbortButton.color=new Color(0.5f,0.5f,0.5f,0.5f);
				dialogOKButton.color=new Color(0.5f,0.5f,0.5f,0.5f);
				if (dialogAbortButton.HitTest(Input.mousePosition)){
					dialogObject.transform.position=Vector3.zero;
					dialogObject.SetActive(false);
					
					state=TITLE_SCREEN;
					game.ShowOptions();
				}
			}
		}else if (state==SLIDE_OUT_PROMPT){
			Debug.Log(animationMoveSpeed);
			
			// Speed starts at 0.5 from the prompt setup and is multiplied by (1 + 10·dt) each
			// frame, about 1.167 per frame at 60 fps; past x 1 the dialog is reset, hidden, and
			// the game is told.
			dialogObject.transform.position+=Vector3.right*Time.deltaTime*animationMoveSpeed;
			animationMoveSpeed=animationMoveSpeed*(1+Time.deltaTime*10);
			if (dialogObject.transform.position.x > 1){
				dialogObject.transform.position=Vector3.zero;
				dialogObject.SetActive(false);
				state=TITLE_SCREEN;
				
				game.CloseDialog();
			}
		}
		// In STANDARD, a player no camera renders gets its indicator at its viewport point,
		// clamped to 0.03–0.96 by 0.042–0.95 so it hugs the screen edge.
		for (int i=0;i<playerRenderer.Length;i++){
			if (!playerRenderer[i].isVisible  && state==STANDARD){
			
				Vector3 pos=camera.transform.InverseTransformPoint(playerRenderer[i].transform.position);
				Vector3 pos2=camera.WorldToViewportPoint(camera.transform.TransformPoint(pos));
				
				pos2.x=Mathf.Clamp(pos2.x,0.03f,0.96f);
				pos2.y=Mathf.Clamp(pos2.y,0.042f,0.95f);
				positionIndicator[i].position=pos2;
			}else{
				positionIndicator[i].position=new Vector3(2f,0f,0f);
			}
		}
		// Active points drift down their up axis at 0.1 units per second for their one-second
		// lifetime, then hide and free the slot.
		for (int i=0;i<POINTS_NUM;i++){
			if (pointsTransformState[i]!=0){
				pointsTransform[i].position-=pointsTransform[i].up*Time.deltaTime*0.1f;
				pointsTransformState[i]-=Time.deltaTime;
				if (pointsTransformState[i]<=0){
					pointsTransformState[i]=0;
					pointsRenderer[i].renderer.enabled=false;
				}
			}
		}
	}
	void HideInfoText(){
		infoText.enabled=false;
	}
	
	/// <summary>
	/// Speed reset so the slide starts from rest.
	/// </summary>
	public void MoveTitle(){
		talnotia.enabled=false;
		animationMoveSpeed=0.0f;
		state=MOVE_TITLE;
	}
	/// <summary>
	/// Same slide as MoveTitle but also hides the loudspeaker and ends in OPTIONS.
	/// </summary>
	public void MoveToOptions(){
		loudspeaker.enabled=false;
		talnotia.enabled=false;
		animationMoveSpeed=0.0f;
		state=MOVE_TO_OPTIONS;
	}
	/// <summary>
	/// Hides the pane's texts and buttons and starts the fade-out; the pane renderer stays on until
	/// HideMatchInfo.
	/// </summary>
	void HideScorePane(){
		
		
		soundAndAnimation.PlayTap();
		matchScoreTextPlayer.enabled=false;
		matchScoreTextOpponent.enabled=false;
		matchScoreTextTitle.enabled=false;
		newPowerUp.renderer.enabled=false;
		scorePaneContinue.enabled=false;
		scorePaneNewDifficulty.enabled=false;
		scorePaneNewHighscore.enabled=false;
		scorePaneShare.enabled=false;
		scorePaneAnimationSpeed=0;
		state=MATCH_FINISHED_FADEOUT;
	}
	/// <summary>
	/// Restores the title position and store-button scales, zeroes the score texts and hides
	/// in-match HUD pieces; the loudspeaker moves to the game's pause-button position.
	/// </summary>
	public void ShowStartScreen(){
	
		state=TITLE_SCREEN;
		playerScoreText.text="0";
		opponentScoreText.text="0";
		state=0;
		titleTransform.position=titleStartPosition;
		scoreObject.SetActive(false);
		tokenText.enabled=false;
		tokenHighscoreText.enabled=false;
		
		
		tokenBackground.enabled=false;
		
		timeTextMinutes.enabled=false;
		timeTextSeconds.enabled=false;
		timeBackground.enabled=false;
		
		titleTransformGooglePlay.localScale=googlePlayOriginalScale;
		titleTransformAppstore.localScale=appstoreButtonOriginalScale;
		if (Application.platform!=RuntimePlatform.IPhonePlayer && Application.platform!=RuntimePlatform.Android){
			loudspeaker.enabled=true;
			talnotia.enabled=true;
		}else{
			loudspeaker.enabled=false;
			talnotia.enabled=false;
		}
		loudspeaker.transform.position=game.pauseButton.transform.position;
		UpdateLoudspeakerIcon();
		Debug.Log("GUi show start.");
	}
	/// <summary>
	/// Level 10 shows the timer and token/highscore HUD and uses the passed colour at alpha 0.7;
	/// other levels index opponentColors, which must cover that level.
	/// </summary>
	public void StartGame(int level,Color color){
		if (level==10){
			timeTextMinutes.enabled=true;
			timeTextSeconds.enabled=true;
			timeBackground.enabled=true;
			tokenText.enabled=true;
			tokenHighscoreText.enabled=true;
			UpdateHighscore(Settings.GetHighscore());
			tokenBackground.enabled=true;
			color.a=0.7f;
			
			opponentScoreBackground.color=color;
		}else{
			opponentScoreBackground.color=opponentColors[level];
		}
		Color c=Settings.GetColor();
		c.a=0.5f;
		for (int i=0;i<positionIndicator.Length;i++){
			
			// Indicators take the player colour at half transparency.
			positionIndicator[i].guiTexture.color=c;
		}
		
		
		scoreObject.SetActive(true);
		// Only x changes, to a fixed viewport value, keeping the icon's height.
		loudspeaker.transform.position=new Vector3(0.8676572f,loudspeaker.transform.position.y,loudspeaker.transform.position.z);
	
	}
	public void UpdateScores(int playerScore, int opponentScore){
		playerScoreText.text=""+playerScore;
		opponentScoreText.text=""+opponentScore;
	}
	public void ShowMatchInfo(int textPos,Color c){
		
		matchInfoTransform.localScale=new Vector3(1,1,1f);
		// Each textPos steps the texture down one seventh of its height, e.g. textPos 2 gives a y
		// offset of about -0.286.
		matchInfoMaterial.SetTextureOffset("_MainTex",new Vector2(0,-0.14285715f*textPos));
		matchInfoMaterial.color=c;
	}
	public void ShowGetHim(){
		showGetHim=true;
		gethimTransform.renderer.enabled=true;
		// Invoke runs StopShowGetHim by name after two seconds; calling again schedules another
		// stop.
		Invoke("StopShowGetHim",2);
	}
	public void StopShowGetHim(){
		gethimTransform.renderer.enabled=false;
		showGetHim=false;
	}
	
	public void HideMatchInfo(){
		// Hidden by moving it away rather than disabling it.
		matchInfoTransform.position=new Vector3(50,50,50);
		
		matchScoreRenderer.enabled=false;
	}
	public void GameOver(){
		scoreObject.SetActive(false);
	}
	
	public void UpdateTime(float s){
		// Example: s = 75.6 gives 75 seconds, the loop yields 1 minute and 15, shown as "1  :" and
		// "15"; 65 shows "05".
		int seconds=Mathf.FloorToInt(s);
		if (seconds!=lastSecondsLeft){
			float helper=seconds;
			float minutes=0;
			while(helper>=60){
				helper-=60;
				minutes++;
			}
			timeTextMinutes.text=minutes+"  :";
			if (helper >9){
				timeTextSeconds.text=""+helper;
			}else{
				timeTextSeconds.text="0"+helper;
			}
			// At 10 seconds or less both texts turn red and a tick plays once per new second.
			if (seconds>10){
				timeTextSeconds.color=Color.white;
				timeTextMinutes.color=Color.white;
			}else{
				timeTextSeconds.color=Color.red;
				timeTextMinutes.color=Color.red;
				soundAndAnimation.PlayTick();
			}
			lastSecondsLeft=seconds;
		}
	}
	
	public void FadeInMatchScore(int playerScore,int opponentScore,int matchScore,int matchScoreType){
		this.matchScoreType=matchScoreType;
		HideMatchInfo();
		
		matchScoreRenderer.transform.localPosition=new Vector3(1.5f,0,1);
		matchScoreRenderer.enabled=true;
		
		Color c=Settings.GetColor();
		
		// Near-white player colours are dimmed to 0.8 and near-black ones brightened by 1.3 so the
		// pane stays readable; a dark opponent colour falls back to white.
		if (c.grayscale>0.95f){
			scorePanePlayerMaterial.color=c*0.8f;
		}else if (c.grayscale<0.1f){
			scorePanePlayerMaterial.color=c*1.3f;	
		}else{
			scorePanePlayerMaterial.color=c;
		}
		scorePaneOpponentMaterial.color=opponentScoreBackground.color.grayscale > 0.1f? opponentScoreBackground.color : Color.white;
		state=MATCH_FINISHED_FADEIN;
		scorePaneAnimationSpeed=0;
		matchScoreTextPlayer.text=""+playerScore;
		matchScoreTextOpponent.text=""+opponentScore;
		// PERFECT is tested before the win check, so a 0–0 result also reads PERFECT.
		if (matchScoreType>=0){
			matchScoreTextTitle.text=matchScore+" POINTS";
		}else if (opponentScore==0){
			matchScoreTextTitle.text="PERFECT";
		}else if (playerScore>opponentScore){
			matchScoreTextTitle.text="PLAYER WINS";
		}else if (opponentScore==playerScore){
			matchScoreTextTitle.text="TIE";
		}else{
			matchScoreTextTitle.text="COMPUTER WINS";
		}
		
		
		if (matchScoreType==-1){
			newPowerUp.localEulerAngles=new Vector3(270f,0,0);
			int difficultyMax=Settings.GetMaxLevel();
			// The row comes from integer division by 4: max level 6 gives offset (1.5, -0.25).
			float y=(int)(difficultyMax/4.0f)*-0.25f;
			newPowerUp.renderer.material.SetTextureOffset("_MainTex",new Vector2(difficultyMax*0.25f,y));
		}else if (matchScoreType==-2){
			
		}
		// Result-based panes share the score line; points panes share the score with the time name
		// from Settings.
		if (matchScoreType<0){
			shareMessage="Me "+playerScore+" - Referee "+opponentScore+"\n#kindofsoccer www.pitchgame.example";
		}else{
			shareMessage="My score: "+matchScore+" points ("+Settings.GetTimename()+")\n#kindofsoccer www.pitchgame.example";
		}
		
		Debug.Log(shareMessage);
	}
	void ShowMatchScore(){
		// The Flash player disables the snapshot instead of showing it.
		if (Application.platform==RuntimePlatform.FlashPlayer){
			snapShot.DisableSnapshot();
		}else{
			snapShot.ShowSnapshot();
		}
			state=MATCH_FINISHED;
			
			//show according to match score type
			matchScoreRenderer.transform.localPosition=new Vector3(0,0,1);
			if (matchScoreType==-1){
				newPowerUp.renderer.enabled=true;
				scorePaneNewDifficulty.enabled=true;
			}else if (matchScoreType==1){
				scorePaneNewHighscore.enabled=true;
			}else if (matchScoreType==0){
				
			}
			
			matchScoreTextPlayer.enabled=true;
			matchScoreTextOpponent.enabled=true;
			matchScoreTextTitle.enabled=true;
			scorePaneContinue.enabled=true;
			// Sharing is offered only on iPhone and Android.
			if (Application.platform==RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.Android){
				scorePaneShare.enabled=true;
			}
			
			timeTextMinutes.enabled=false;
			timeTextSeconds.enabled=false;
			timeBackground.enabled=false;
			scoreObject.SetActive(false);
	}
	/// <summary>
	/// Clearing parks the arrow at once; setting it lets Update position it each frame.
	/// </summary>
	public void ToggleRefereeArrow(bool b){
		refereeArrowActive=b;
		if (!b){
			refereeArrowTransform.position=new Vector3(100,150,0);
		}
	}
	public void UpdateToken(int num){
		// Pads to four digits: 7 becomes "0007" and 42 "0042"; values above 999 are unchanged.
		if (num >9999){
			tokenText.text=""+num;
		}else if (num >999){
			tokenText.text=""+num;
		}else if (num >99){
			tokenText.text="0"+num;
		}else if (num >9){
			tokenText.text="00"+num;
		}else{
			tokenText.text="000"+num;
		}
	}
	public void UpdateHighscore(int num){
		// Same four-digit padding as UpdateToken, for the highscore text.
		if (num >9999){
			tokenHighscoreText.text=""+num;
		}else if (num >999){
			tokenHighscoreText.text=""+num;
		}else if (num >99){
			tokenHighscoreText.text="0"+num;
		}else if (num >9){
			tokenHighscoreText.text="00"+num;
		}else{
			tokenHighscoreText.text="000"+num;
		}
	}
	public void ShowRatePrompt(){
		dialogText.text="PLEASE RATE\nKIND OF SOCCER\nIN THE APP STORE.";
		dialogAbortButtonText.text="RATE";
		dialogOKButtonText.text="DISMISS";
		dialogOKButton.enabled=true;
		dialogOKButtonText.enabled=true;
		dialogObject.SetActive(true);
		state=RATE_PROMPT;
		// Seeds the slide-out speed used by SLIDE_OUT_PROMPT.
		animationMoveSpeed=0.5f;
	}
	public void ShowTimeModeDialog(){
		dialogText.text="TIME MODE IS NOW \nAVAILALBE. TRY TO BEAT\nYOUR HIGHSCORE.";
		dialogAbortButtonText.text="OK";
		// Hides the second button so only the abort button, labelled OK, remains.
		dialogOKButtonText.enabled=false;
		dialogOKButton.enabled=false;
		dialogObject.SetActive(true);
		state=TIME_MODE_PROMPT;
		animationMoveSpeed=0.5f;
	}
	
	/// <summary>
	/// Returns true when the point hits the enabled icon so the caller can consume the click; the
	/// texture flips only on release, and settings are not changed here.
	/// </summary>
	public bool CheckLoudspeaker(Vector3 mouseposition,bool boolUp){
		if (this.loudspeaker.HitTest(mouseposition) && loudspeaker.enabled){
			if (loudspeaker.texture==loudspeakerOn && boolUp==true){
				loudspeaker.texture=loudspeakerOff;
			}else if (loudspeaker.texture==loudspeakerOff){
				if (boolUp){
					loudspeaker.texture=loudspeakerOn;
				}
			}
			return true;
		}
		return false;
	}
	public void UpdateLoudspeakerIcon(){
		// Shows on when either music or sound effects are on.
		if (Settings.GetMusicOn() || Settings.GetSFXOn()){
			loudspeaker.texture=loudspeakerOn;
		}else{
			loudspeaker.texture=loudspeakerOff;
		}
	}
	private void ScaleGUI(){
		// Averages the width and height ratios to 960 by 640: 1920 by 1080 gives 1.84375, turning
		// a 48 font into 88.
		float scale=0.5f*Screen.width/960+0.5f*Screen.height/640;
		playerScoreText.fontSize=(int)(48*scale);
		opponentScoreText.fontSize=(int)(48*scale);
		pauseText.fontSize=(int)(42*scale);
		talnotia.fontSize=(int)(talnotia.fontSize*scale);
		matchScoreTextPlayer.fontSize=(int)(48*scale);
		matchScoreTextOpponent.fontSize=(int)(48*scale);
		matchScoreTextTitle.fontSize=(int)(36*scale);
		timeTextMinutes.fontSize=(int)(32*scale);
		timeTextSeconds.fontSize=(int)(32*scale);
		tokenText.fontSize=(int)(32*scale);
		infoText.fontSize=(int)(infoText.fontSize*scale);
		tokenHighscoreText.fontSize=(int)(tokenHighscoreText.fontSize*scale);
		dialogOKButtonText.fontSize=(int)(dialogOKButtonText.fontSize*scale);
		dialogAbortButtonText.fontSize=(int)(dialogAbortButtonText.fontSize*scale);
		
		dialogText.fontSize=(int)(dialogText.fontSize*scale);
	}
		
	/// <summary>
	/// Pressed buttons shrink to 93 percent of their original scale.
	/// </summary>
	public void OptionsButton(bool b){
		if (b){
			titleTransformOptions.localScale=optionsButtonOriginalScale*0.93f;
		}else{
			titleTransformOptions.localScale=optionsButtonOriginalScale;
		}
	}
	public void AppstoreButton(bool b){
		if (b){
			titleTransformAppstore.localScale=appstoreButtonOriginalScale*0.93f;
		}else{
			titleTransformAppstore.localScale=appstoreButtonOriginalScale;
		}
	}
	public void GoogleButton(bool b){
		if (b){
			titleTransformGooglePlay.localScale=googlePlayOriginalScale*0.93f;
		}else{
			titleTransformGooglePlay.localScale=googlePlayOriginalScale;
		}
	}
	public void ShowPoints(Vector3 pos,int type){
		// Overwrites the oldest slot when all four are busy; type indexes pointsMaterial.
		pointsTransform[nextPointTransform].position=pos;
		pointsTransformState[nextPointTransform]=1.0f;
		pointsRenderer[nextPointTransform].enabled=true;
		pointsRenderer[nextPointTransform].material=pointsMaterial[type];
		nextPointTransform++;
		if (nextPointTransform==POINTS_NUM){
			nextPointTransform=0;
		}
	}
	
	public void TogglePause(bool b){
		if (b){
			pauseObject.SetActive(true);
			pauseText.enabled=true;
		}else{
			pauseObject.SetActive(false);
			pauseText.enabled=false;
		}
	}
	
}
