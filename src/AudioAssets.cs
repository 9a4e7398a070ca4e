/*
 * Copies the clips set on this component into the SoundAndAnimation component of the scene object
 * with that name at Start; that object must exist and its powerupLoop needs two slots.
 */
using UnityEngine;

public class AudioAssets : MonoBehaviour {
	
	public AudioClip[] loops;
	
	public AudioClip	win;
	public AudioClip	winPlus;
	public AudioClip	loose;
	
	public AudioClip	powerup1;
	public AudioClip	powerup2;
	
	public AudioClip	bombTick;
	
	// Use this for initialization
	void Start () {
		GameObject go = GameObject.Find("SoundAndAnimation");
		
		SoundAndAnimation sa = go.GetComponent<SoundAndAnimation>();
		
		sa.AddLoops(loops);
		
		sa.win = win;
		sa.winPlus = winPlus;
		
		sa.loose = loose;
		
		sa.powerupLoop[0] = powerup1;
		sa.powerupLoop[1] = powerup2;
		
		sa.bombTick = bombTick;
		
	}

}
