/*
 * Plays the game's audio and runs the texture animation in time with the music. Five AudioSource
 * components on the same object each get one role: one-shot effects, music, ball, power-up loop
 * and token sound. Most Play methods check the cached sfxOn flag first. While music plays, Update
 * turns the music's sample position into ticks of the length set by SwitchTrack and animates once
 * per tick; without music it animates on a fixed timer. Animate moves every material's texture
 * offset through a four-frame cycle and passes the cycle on to Tokens.
 */
using UnityEngine;

public class SoundAndAnimation : MonoBehaviour {

	public Material[] animationMaterials;
	public AudioClip[] musicLoops;
	public int[] musicLoopSpeeds;
	
	public Ball ball;
	public Tokens tokens;
	
	public AudioClip[] opponentMean;
	public AudioClip[] playerHit;
	public AudioClip ballHit;
	public AudioClip ballArrive;
	public AudioClip hitReferee;
	public AudioClip takePowerup;
	public AudioClip[] roundLost;
	public AudioClip win;
	public AudioClip winPlus;
	public AudioClip loose;
	public AudioClip tick;
	public AudioClip switchSound;
	public AudioClip tapSound;
	public AudioClip bombTick;
	public AudioClip laser;
	public AudioClip stopClip;
	public AudioClip stopEndClip;
	public AudioClip[] powerupLoop;
	public AudioClip[] powerupSfx;

	/// <summary>
	/// Row index per material, set by Awake, StartMusic, TitleMusic and SwitchAnimationState;
	/// Animate multiplies it by -0.25 to pick the texture row.
	/// </summary>
	private int[] animationState;
	private int currentMusicLoop;
	private int animationCycle;
	private float lastAnimationCycleTime;

	private AudioSource sfxSource;
	private AudioSource ballSource;
	private AudioSource musicSource;
	private AudioSource powerupLoopSource;
	private AudioSource tokenSource;

	/// <summary>
	/// Samples per animation tick for the current loop, computed in SwitchTrack; lastBeatCount
	/// counts ticks since the loop last restarted.
	/// </summary>
	private int beatTimeInSamples;
	private int lastBeatCount;
	
	private bool musicOn;
	private bool sfxOn;

	private bool stop; 

	// Use this for initialization
	void Awake () {
		animationState = new int[animationMaterials.Length];
		for (int i=0; i<animationMaterials.Length; i++)
		{
			animationState[i] = 1;
		}
		// red fan
		animationState[3] = 0;
		
		// Needs at least five AudioSource components, in this inspector order, because the indices
		// below fix each source's role.
		AudioSource[] sourceArray = GetComponents<AudioSource>();
		
		// sfx
		sfxSource = sourceArray[0];
		// music
		musicSource = sourceArray[1];
		// ball
		ballSource = sourceArray[2];
		// powerup loop
		powerupLoopSource = sourceArray[3];
		// tokens
		tokenSource = sourceArray[4];

		Animate();
	
		musicOn = Settings.GetMusicOn();
		sfxOn = Settings.GetSFXOn();
		// musicOn and sfxOn are refreshed only by StartMusic and UpdateMusicSettings, so a change
		// in the settings takes effect only after one of those calls.
		musicSource.mute = !musicOn;
	
	}
	
	// Update is called once per frame
	void Update () {
		if (musicSource.isPlaying)	
		{
			// Moves one tick each time the playback position passes the next boundary, and at most
			// one tick per frame; e.g. with 11025 samples per tick and lastBeatCount 1, passing
			// 22050 moves it to 2.
			if (musicSource.timeSamples > beatTimeInSamples*(lastBeatCount+1))
			{
				lastBeatCount++;
				Animate();
			}
			else if (musicSource.timeSamples < beatTimeInSamples*lastBeatCount)
			{
				// A position below the current boundary means the clip has wrapped back to its
				// start, so counting restarts from zero.
				lastBeatCount = 0;
				Animate();
			}
		}
		// music not playing
		else
		{
			// toggle waiting time with last animation change time
			if (Time.time-0.15f>lastAnimationCycleTime)
			{
				lastAnimationCycleTime = Time.time;
				Animate();
			}
		}
	}
	
	void ManualAnimate()
	{
		if (musicSource.isPlaying)
		{
			Animate();
		}
	}
	
	public void AddLoops(AudioClip[] loop)
	{
		musicLoops = loop;
		print("Music loaded.");
	}
	
	void SwitchTrack()
	{
		int currentLoop = currentMusicLoop;
		if (musicLoops.Length==1)
		{
			musicSource.clip = musicLoops[0];
		}
		else
		{
			// Rerolls until the random index differs from the current one, so the same loop never
			// plays twice in a row when there are several.
			while(currentLoop==currentMusicLoop)
			{
				currentMusicLoop = Random.Range(0,musicLoops.Length);
			}
			musicSource.clip = musicLoops[currentMusicLoop];
		}
		
		// Falls back to 44100 Hz when the clip reports a frequency of 10 or less.
		float freq = musicSource.clip.frequency<=10? 44100 : musicSource.clip.frequency;
		
		// Samples in half of 60/speed seconds; e.g. 44100 Hz at speed 120 gives 60*44100/120*0.5 =
		// 11025 samples, one tick every 0.25 s.
		beatTimeInSamples = (int)(60f*freq/musicLoopSpeeds[currentMusicLoop]*0.5f);
	}
	
	void Animate()
	{
		// While ToggleStop(true) holds, the animation stays on its current frame and the cycle
		// does not advance.
		if (!stop)
		{
			for (int i=0; i<animationMaterials.Length; i++)
			{
				// The column offset steps through 0.25, 0.5, 0.75 and 1.0 as animationCycle runs 0
				// to 3; the row offset is -0.25 times the material's state.
				animationMaterials[i].SetTextureOffset("_MainTex", new Vector2(0.25f*(animationCycle+1), -0.25f*animationState[i]));
			}
			animationCycle ++;
			if (animationCycle>3)
			{
				animationCycle = 0;
			}
			tokens.Animate(animationCycle);
		}
	}
	
	public void StartMusic()
	{
		musicOn = Settings.GetMusicOn();
		sfxOn = Settings.GetSFXOn();
		musicSource.mute = !musicOn;
		
		SwitchTrack();
		musicSource.Play();
		
		// Starting a match puts every material on row 0; TitleMusic puts them back on row 1, with
		// index 3 on row 0.
		for (int i=0; i<animationMaterials.Length; i++)
		{
			animationState[i] = 0;
		}
	}
	
	public void UpdateMusicSettings()
	{
		musicOn = Settings.GetMusicOn();
		sfxOn = Settings.GetSFXOn();
		musicSource.mute = !musicOn;
	}
	
	public void TitleMusic()
	{
		musicSource.Stop();
		animationCycle = 0;
		for (int i=0; i<animationMaterials.Length; i++)
		{
			animationState[i] = 1;
		}
		// red fan
		animationState[3] = 0;
		
		Animate();
	}

	public void StopMusic()
	{
		musicSource.mute = true;
	}

	public void SwitchAnimationState(int index, int state)
	{
		animationState[index] = state;
	}
	
	public void Pause(bool p)
	{
		if (p)
			musicSource.Pause();
		else
			musicSource.Play();
	}
	
	public void PlayOpponentMean(float wait)
	{
		// Invoke calls the method by name, so PlayOpponentMeanNow must keep that exact name; the
		// random clip is picked only when the delay ends.
		Invoke("PlayOpponentMeanNow", wait);
	}
	
	public void PlayOpponentMeanNow()
	{
		if (sfxOn)
		{
			int r = Random.Range(0, opponentMean.Length);
			sfxSource.PlayOneShot(opponentMean[r]);
		}
	}
	
	public void PlayPlayerHit()
	{
		if (sfxOn)
		{
			int r = Random.Range(0, playerHit.Length);
			sfxSource.PlayOneShot(playerHit[r]);
		}
	}
	
	public void PlayPowerupSFX(int i)
	{
		// Stops any running power-up loop before playing the power-up's one-shot; a null entry
		// skips both steps.
		if (sfxOn && powerupSfx[i]!=null)
		{
			powerupLoopSource.Stop();
			sfxSource.PlayOneShot(powerupSfx[i]);	
		}
	}
	
	public void PlayBallHit()
	{
		if (sfxOn)
		{
			ballSource.PlayOneShot(ballHit);
		}
	}
	
	public void TogglePowerupLoop(bool b, int i)
	{
		if (sfxOn)
		{
			// The music stays muted while a power-up loop runs and is unmuted only if music is on
			// in the settings; with sound effects off, the whole toggle is skipped and the music
			// mute is left as it was.
			if (b)
			{
				powerupLoopSource.clip = powerupLoop[i];
				powerupLoopSource.Play();
				if (musicOn)
				{
					musicSource.mute = true;
				}
			}
			else
			{
				powerupLoopSource.Stop();
				if (musicOn)
				{
					musicSource.mute = false;
				}
			}
		}
	}
	
	public void PlayBing()
	{
		if (sfxOn)
		{
			// Plays whatever clip is assigned to the token source itself, not a clip field of this
			// class.
			tokenSource.Play();
		}
	}
	
	public void PlayTap()
	{
		if (sfxOn)
		{
			sfxSource.PlayOneShot(tapSound);
		}
	}
	
	public void PlaySwitch()
	{
		if (sfxOn)
		{
			sfxSource.PlayOneShot(switchSound);
		}
	}
	
	public void PauseMusic()
	{
		if (musicOn)
		{
			musicSource.mute = true;
		}
	}
	
	public void UnpauseMusic()
	{
		if (musicOn)
		{
			musicSource.mute = false;
		}
	}
	
	public void PlayWin()
	{
		if (sfxOn && win!=null)
		{
			sfxSource.PlayOneShot(win);
		}
	}
	
	public void PlayWinPlus()
	{
		if (sfxOn && winPlus!=null)
		{
			sfxSource.PlayOneShot(winPlus);
		}
	}

	public void PlayLoose()
	{
		if (sfxOn && loose!= null)
		{
			sfxSource.PlayOneShot(loose);
		}
	}

	public void StopSFXSource()
	{
		sfxSource.Stop();
	}
	
	public void PlayBallArrive()
	{
		if (sfxOn)
		{
			// Stopping the ball source first cuts off a hit sound that is still playing before the
			// arrival sound starts.
			ballSource.Stop();
			ballSource.PlayOneShot(ballArrive);
		}
	}
	
	public void PlayBombTick()
	{
		if (sfxOn && bombTick!=null)
		{
			// Bomb ticks play through the power-up loop source rather than the effects source.
			powerupLoopSource.PlayOneShot(bombTick);
		}
	}
	
	public void PlayTick()
	{
		if (sfxOn)
		{
			sfxSource.PlayOneShot(tick);
		}
	}
	
	public void ToggleLowPitch(bool b)
	{
		float pitch;
		if (b) 
			pitch = 0.5f;
		else
			pitch = 1;
		
		// Pitch 0.5 also halves how fast timeSamples advances, so beat ticks and the animation run
		// at half rate.
		musicSource.pitch = pitch;	
	}
	
	public void PlayLaser()
	{
		if (sfxOn)
		{
			sfxSource.PlayOneShot(laser);
		}
	}
	
	public void PlayStop()
	{
		if (sfxOn)
		{
			sfxSource.PlayOneShot(stopClip);
		}
	}
	
	public void PlayStopEnd()
	{
		if (sfxOn)
		{
			sfxSource.PlayOneShot(stopEndClip);
		}
	}
	public void PlayTakePowerUp()
	{
		if (sfxOn)
		{
			sfxSource.PlayOneShot(takePowerup);
		}
	}
	public void PlayRefereeHit()
	{
		if (sfxOn)
		{
			sfxSource.PlayOneShot(hitReferee);
		}
	}
	
	public void ToggleStop(bool b)
	{
		// stop freezes Animate; clearing it unmutes the music only when music is on in the
		// settings.
		stop = b;
		if (b)
		{
			musicSource.mute = true;
		}
		else
		{
			if (musicOn)
			{
				musicSource.mute = false;
			}
		}
	}
	
	public void PlayRoundLost(int index)
	{
		if (sfxOn)
		{
			// index selects the clip from roundLost directly.
			sfxSource.PlayOneShot(roundLost[index]);
		}
	}
}
