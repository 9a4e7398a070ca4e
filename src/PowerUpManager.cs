using UnityEngine;

/// <summary>
/// Spawns one power-up at a time on a timer, shows it for 6 seconds, then runs its effect until its
/// duration ends.
/// </summary>
public class PowerUpManager : MonoBehaviour
{
	public PowerUp[] powerUp;
	public Game game;

	public Transform powerupCircle;
	public Vector3 powerupPosition = new Vector3(150,150,0);
	public Rigidbody ballRigidbody;
	public Transform thinLineTransform1;
	public Transform thinLineTransform2;
	public SoundAndAnimation soundAndAnimation;
	public OpponentTeam opponentTeam;
	public GUIText powerUpText;
	public Renderer magicRenderer;
	public ParticleSystem particleSystem;
	public Transform blobShadowTransform;
	public Ball ball;
	public Laser laser;
	private bool laserEnabled;
	public Catapult catapult;

	private Vector3[,] coverPosition;
	private float timeForNextAction;
	private bool running;
	private int currentPowerUp;
	private const int DEFAULT = 0;
	private const int POWERUP_RUNNING = 1;
	private int state;
	public bool powerUpVisible;

	/// <summary>
	/// Initialize PowerUps
	/// </summary>
	private void Start()
	{
		// Scales 28 px from a 960-wide screen using integer math, so a width of 1920 gives 56.
		powerUpText.fontSize = 28 * Screen.width / 960;

		for (int i = 0; i < powerUp.Length; i++)
		{
			powerUp[i].Init(ballRigidbody, opponentTeam, this, ball, game, soundAndAnimation);
		}
	}

	/// <summary>
	/// Update the powerup state
	/// </summary>
	private void Update()
	{
		// powerup is running only while player is playing
		if (running)
		{
			switch (state)
			{
				// default mode. No powerup is running
				case DEFAULT:
					if (Time.time > timeForNextAction)
					{
						// remove old powerup
						powerUp[currentPowerUp].Remove(true);

						int levelIndex = Settings.GetMaxLevel();
						bool found = false;
						int currPower = 0;
						// Up to 10 attempts to draw an allowed type. If all fail, found stays
						// false.
						for (int i = 0; i < 10 && !found; i++)
						{
							// 20% of draws give the highest unlocked type, except at level 10.
							if (Random.value >= 0.8f && levelIndex != 10)
							{
								currPower = Mathf.Min(levelIndex, 11);
							}
							else
							{
								// Otherwise a uniform draw over 0 to min(level, 10).
								currPower = Random.Range(0, Mathf.Min(levelIndex+1, 11));
							}

							// 2% chance for extreme powerup
							if (levelIndex == 10 && Random.value < 0.02f)
							{
								currPower = 11;
							}
							// Type 0 is rejected while the laser is enabled.
							if (currPower != 0 || !laserEnabled)
							{
								found = true;
							}
							// At level 10 type 0 is never accepted.
							if (levelIndex == 10 && currPower == 0)
							{
								found = false;
							}
						}
						if (found)
						{
							// pick random position of Quad and player 1 or 2
							int index = Random.Range(0, 10);

							// Types reach 11, so powerUp needs at least 12 entries.
							currentPowerUp = Mathf.Clamp(currPower, 0, 11);
							Debug.Log("Power-up type " + currentPowerUp);
							// coverPosition must be at least [10, 2] for these indices.
							int playerIndex = Random.value > 0.5f ? 0 : 1;

							// place power up in given position
							powerUp[currentPowerUp].Position(coverPosition[index, playerIndex]);
							// move power up circle to position of quad
							powerupCircle.position = coverPosition[index, playerIndex] + new Vector3(0, -0.005f, -0.02f);
							powerupPosition = powerupCircle.position;
							powerUpVisible = true;
							MakePoof(coverPosition[index, playerIndex]);

							// display for 6 seconds
							timeForNextAction = Time.time + 6.0f;
						}
						else
						{
							// When nothing was drawn, the next attempt is pushed far ahead, which
							// in practice means until Reset, RemoveAndStop, PickUp or
							// CatapultLanded set the timer again.
							timeForNextAction = Time.time + 9999999;
						}
					}
					else
					{
						// scale the powerup down over time and rotate the circle
						float scale = ((timeForNextAction - Time.time) * Time.deltaTime) * 3;
						if (scale < 0.02f) scale = -1;

						powerupCircle.RotateAround(Vector3.up, -Time.deltaTime);
						powerUp[currentPowerUp].AnimatePowerUp(scale);
					}
					break;
				
				// powerup is running; when its time is up, finish it and switch to DEFAULT mode
				case POWERUP_RUNNING:
					if (Time.time > timeForNextAction)
					{
						// Leaves a 5 second gap before the next spawn.
						timeForNextAction = Time.time + 5.0f;
						powerUp[currentPowerUp].Finish();
						state = DEFAULT;
					}
					break;
			}
		}
		else
		{
			// While stopped, the deadline moves with the clock, so a pause does not use up the
			// countdown.
			timeForNextAction += Time.deltaTime;
		}
	}

	/// <summary>
	/// Reset this instance -- stop all powerups
	/// </summary>
	public void Reset()
	{
		// A running effect is aborted before anything else is reset.
		if (state == POWERUP_RUNNING)
		{
			powerUp[currentPowerUp].Abort();
			state = DEFAULT;
		}

		powerUpVisible = false;
		timeForNextAction = Time.time + 2;
		UpdateCoverPositions();
		running = false;
		powerUp[currentPowerUp].Remove(false);
		// move powerup to the invisible backstage area
		powerupCircle.position = new Vector3(100, 50, 0);
		powerupPosition = powerupCircle.position;
		ToggleLaser(false);

		// Each level shortens powerUp[1]'s time by 0.1 s. For example, level 5 gives 2.5.
		float time = 3 - Settings.GetLevel () * 0.1f;
		Debug.Log (time);
		powerUp[1].SetTimeForNextAction(time);
	}

	/// <summary>
	/// Toggle the laser.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	public void ToggleLaser(bool b)
	{
		// Only turning off hides the laser; turning on just sets the flag.
		if (!b)
			laser.Hide();
		laserEnabled = b;
	}
	
	/// <summary>
	/// Updates the cover positions.
	/// </summary>
	public void UpdateCoverPositions()
	{
		// Must be refreshed whenever players are rearranged, or spawns use stale spots.
		coverPosition = game.GetCoverPositions();
	}

	/// <summary>
	/// Removes the and stop.
	/// </summary>
	public void RemoveAndStop()
	{
		if (state == POWERUP_RUNNING)
		{
			powerUp[currentPowerUp].Abort();
			state = DEFAULT;
		}
		timeForNextAction = Time.time + 2;
		running = false;
		powerUpVisible = false;
		powerUp[currentPowerUp].Remove(false);
		// move powerup to the invisible backstage area
		powerupCircle.position = new Vector3(100, 50, 0);
		powerupPosition = powerupCircle.position;
	}

	/// <summary>
	/// If a player hit the power up, perform a random action
	/// </summary>
	public void PickUp()
	{
		game.AddWayPoint();
		// do!
		powerUp[currentPowerUp].PickUp();
		powerUp[currentPowerUp].StartEffect();
		
		soundAndAnimation.PlayTakePowerUp();
		
		//Give boost that is different for each powerup
		timeForNextAction = Time.time + powerUp[currentPowerUp].GetTimeForNextAction();
		
		// show information 
		powerUpText.enabled = true;
		powerUpText.text = powerUp[currentPowerUp].name;
		// Invoke looks the method up by name, so renaming RemovePowerUpText breaks this.
		Invoke("RemovePowerUpText", 1);

		state = POWERUP_RUNNING;
		powerUpVisible = false;
		// Parks the circle off the field at the same spot Reset uses.
		powerupCircle.position = new Vector3(100, 50, 0);
		powerupPosition = powerupCircle.position;
		Debug.Log("Start "+powerUp[currentPowerUp].name);
	}
	
	/// <summary>
	/// Powerup suggested the ball to be played to the enemy closer to it
	/// </summary>
	public void BallToClosest()
	{
		ball.ShotAtClosestPlayer();
	}
	
	/// <summary>
	/// Powerup suggested to show a magic renderer
	/// </summary>
	public void ShowMagicRenderer()
	{
		magicRenderer.enabled = true;
		Invoke("RemoveMagicRenderer", 0.2f);
	}
	
	/// <summary>
	/// Removes the magic renderer.
	/// </summary>
	public void RemoveMagicRenderer()
	{
		magicRenderer.enabled = false;
	}
	
	/// <summary>
	/// Makes an animated poof at the given location
	/// </summary>
	/// <param name="pos">position where the poof should appear</param>
	public void MakePoof(Vector3 pos)
	{
		for (int i = 0; i < 10; i++)
		{
			// Ten white particles with speed 2, size 0.005 to 0.025 and lifetime 0.5 to 0.8 s.
			particleSystem.Emit(pos, Random.onUnitSphere * 2, 0.005f + Random.value * 0.02f,
			                    Random.Range(0.5f, 0.8f), Color.white);
		}
	}
	
	/// <summary>
	/// Powerup suggested that the ball has been scored. Abort effects.
	/// </summary>
	public void Score()
	{
		powerUp[currentPowerUp].Score();
		powerUpText.enabled = false;
	}

	/// <summary>
	/// Removes the power up text.
	/// </summary>
	public void RemovePowerUpText()
	{
		powerUpText.enabled = false;
	}

	/// <summary>
	/// If the catapult powerup was picked up, shoot the catapult graphic
	/// </summary>
	public void ShootCatapult()
	{
		catapult.ShootCatapult();
	}
	
	/// <summary>
	/// If the catapult has landed, finish powerup
	/// </summary>
	public void CatapultLanded()
	{
		// Halts the manager; it resumes only after Run is called.
		running = false;
		timeForNextAction = Time.time+5;
		catapult.Finish();
	}

	/// <summary>
	/// Runs the power-up system
	/// </summary>
	public void Run()
	{
		running = true;
	}

	/// <summary>
	/// Stops the power-up system
	/// </summary>
	public void Stop()
	{
		powerUpText.enabled = false;
		running = false;
	}
}
