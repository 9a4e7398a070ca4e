using UnityEngine;

/// <summary>
/// Runs four steps in order, 0 to 3; the step reached is kept in Settings, and the tutorial is
/// turned off on Android and iPhone.
/// </summary>
public class Tutorial : MonoBehaviour {
	
	// store step number in phone memory so it can be accessed
	// from the main menu
	
	public GUIText tutorialText;
	public GUITexture infoTexture;
	
	public Transform tutorialCross;

	public Game game;
	public Ball ball;
	public OpponentTeam opponentTeam;
	public Referee referee;
	public PowerUpManager powerUpManager;
	
	private bool running;
	
	private int tutorialStep;
	// writing effect
	private string[] texts = new string[] {"Pass to your own players", "Hit the referee with the ball", "Collect the power-ups", "Avoid opponent players"};
	private int writingIndex;
	private bool paused;
	private bool writing;
	
	private int countPasses;
	
	// tutorial arrows
	public GameObject tutorialArrowPrefab;
	private Transform[] tutorialArrows;
	
	private Transform[] playerTransforms;
	private Transform opponentTransform;
	
	private int level;
	
	private bool tutorialActive;

	// Use this for initialization
	void Start () {
		
		tutorialActive = !(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
		
		tutorialText.enabled = false;
		infoTexture.enabled = false;
		if (tutorialActive)
		{
			// Scales the font against a 960x640 base: at 1920x1280 the scale is 2.
			float scale = 0.5f*Screen.width/960.0f + 0.5f*Screen.height/640.0f;
			tutorialText.fontSize = (int)(tutorialText.fontSize*scale);
			InvokeRepeating("WriteText", 0.5f, 0.03f);
			
			// One arrow for each of the 11 players; unused arrows wait at (150,150,0).
			tutorialArrows = new Transform[11];
			for (int i=0; i<11; i++)
			{
				GameObject go = Instantiate(tutorialArrowPrefab, new Vector3(150,150,0), Quaternion.Euler(new Vector3(320,180,0))) as GameObject;
				tutorialArrows[i] = go.transform;
				tutorialArrows[i].parent = transform;
			}
			
			playerTransforms = game.GetPlayers();
			opponentTransform = opponentTeam.GetPositions()[0];
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (running && tutorialActive)
		{
			switch (tutorialStep)
			{
				// pass to all 11 players
				case 0:
					for (int i=0; i<11; i++)
					{
						tutorialArrows[i].position = playerTransforms[i].position;
					}
					// Step 0 ends after two passes are counted, even though an arrow sits on all
					// 11 players.
					if (countPasses>=2)
					{
						InvokeNextStep();
					}
					break;
				// hit referee
				case 1:
					// position about 1 cm in front of the referee - the ball collider is quite large
					tutorialArrows[0].position = referee.transform.position - tutorialArrows[0].forward*0.05f;
					break;
				// collect power up
				case 2:
					// show only if a power up is visible
					if (powerUpManager.powerUpVisible)
					{
						// Step 2 starts with its text held back; writing begins only once a
						// power-up is visible.
						writing = true;
						infoTexture.enabled = true;
						tutorialArrows[0].position = powerUpManager.powerupPosition;	
					}
					// otherwise hide arrows
					else
					{
						tutorialArrows[0].position = new Vector3(150,50,0);
					}
					break;
				// avoid players
				case 3:
					// don't show this instruction if playing headtohead
					if (level!=0)
						tutorialCross.position = opponentTransform.position;
					break;
			}
		}
	}
	
	/// <summary>
	/// Hides all hints, then moves to the next step one second later.
	/// </summary>
	void InvokeNextStep()
	{
		if (tutorialActive)
		{
			running = false;
			for (int i=0; i<11; i++)
			{
				tutorialArrows[i].position = new Vector3(150,150,0);
			}
			tutorialCross.position = new Vector3(190,0,0);
			tutorialText.text = string.Empty;
			infoTexture.enabled = false;
			Invoke("NextStep", 1);
		}
	}
	
	void NextStep()
	{
		if (tutorialActive)
		{
			tutorialStep++;
			Settings.NextTutorialStep(tutorialStep);
			print ("Next tutorial step: "+tutorialStep);
			StartTutorial();	
		}
	}
	
	// call from game in GotParams
	public bool StartMatch()
	{
		Invoke("StartTutorial", 0.5f);
		// True only while an unfinished step remains; the tutorial itself starts 0.5 seconds
		// later.
		if (tutorialActive && Settings.GetTutorial()<4)
		{
			return true;
		}
		
		return false;
	}
	
	void StartTutorial()
	{
		if (tutorialActive)
		{
			// The step is reread from Settings each time, so it carries over between matches.
			tutorialStep = Settings.GetTutorial();
			if (tutorialStep<4)
			{
				print ("Start tutorial: "+tutorialStep);
				level = game.GetLevel();
				
				tutorialText.text = "";
				writing = true;
				writingIndex = 0;
				tutorialText.enabled = true;
				infoTexture.enabled = true;
				countPasses = 0;
				running = true;
				if (tutorialStep==0)
				{
					for (int i=0; i<11; i++)
					{
						tutorialArrows[i].position = playerTransforms[i].position;
					}
				}
				else if (tutorialStep==2)
				{
					writing = false;
					infoTexture.enabled = false;
				}
				// avoid opponent text can be skipped in headtohead
				else if (tutorialStep==3 && level==0)
				{
					writing = false;
					infoTexture.enabled = false;
				}
			}
			else
			{
				print ("All tutorials played.");	
			}
		}
	}
	
	// call from main on Pause()
	public void TogglePause(bool b)
	{
		paused = b;
		if (paused)
		{
			tutorialText.enabled = false;
			infoTexture.enabled = false;
		}
		else
		{
			if (running)
			{	
				tutorialText.enabled = true;
				// The info picture stays hidden for step 3 when level is 0.
				if (tutorialStep!=3 || level!=0)
				{
					infoTexture.enabled = true;
				}
			}
		}
	}
	
	// call from game in EndGame()
	public void Abort()
	{
		tutorialText.enabled = false;
		infoTexture.enabled = false;
		if (tutorialActive)
		for (int i=0; i<11; i++)
		{
			tutorialArrows[i].position = new Vector3(150,150,0);
		}
		tutorialCross.position = new Vector3(190,0,0);
		running = false;
		writing = false;
	}
	
	public void ArriveAtPlayer()
	{
		if (tutorialStep==0)
		{
			countPasses++;
		}
	}
	
	// call from game when character hits referee
	public void RefereeHit()
	{
		if (tutorialStep==1)
		{
			InvokeNextStep();	
		}
		// ball must be last touched by player
		// hit the referee after opponent missed you
		else if (tutorialStep==3 && level!=0)
		{
			InvokeNextStep();
		}
	}
	
	// call from character when powerup is hit
	public void PickupPowerup()
	{
		if (tutorialStep==2)
		{
			InvokeNextStep();
		}
	}
	
	// called repeatedly every 0.03 sec
	void WriteText()
	{
		if (writing && !paused)
		{
			writingIndex++;
			// texts is indexed by tutorialStep, so the step must be below 4 while writing is on.
			if (writingIndex>texts[tutorialStep].Length)
			{
				writing = false;
			}
			else
			{
				tutorialText.text = texts[tutorialStep].Substring(0, writingIndex);		
			}
		}
	}
}
