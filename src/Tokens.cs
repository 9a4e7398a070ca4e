/*
 * Keeps a fixed pool of 12 token objects, each paired with a hexagon marker, all created once in
 * Start. Place sets them between players and nearby players; hidden or collected tokens are moved
 * to (200,200,200) rather than destroyed. Take plays the sound through SoundAndAnimation, shows
 * points and particles, and adds 10 to the score shown by guiScript; Win and Loose change the same
 * counter. SoundAndAnimation calls Animate on each tick, which resets the height that Update keeps
 * raising.
 */
using UnityEngine;

public class Tokens : MonoBehaviour {

	private const int TOKEN_NUM = 12;
	
	// managers
	public Game game;
	public GameObject tokenPrefab;
	public GameObject tokenHexagon;
	
	// references
	public Rigidbody ballRigidbody;
	public SoundAndAnimation soundAndAnimation;
	
	public ParticleSystem particleSystem;
	public GUIScript guiScript;
	
	Transform[] tokenTransform = new Transform[TOKEN_NUM];
	Transform[] hexagonTransform = new Transform[TOKEN_NUM];
	int countTokens;
	
	float animationSpeed1;
	float animationSpeed2;

	// Use this for initialization
	void Start () {
		for (int i=0; i<TOKEN_NUM; i++)
		{
			GameObject go = Instantiate(tokenPrefab, new Vector3(100,45,0), Quaternion.Euler(270,0,0)) as GameObject;
			go.name = ""+i;
			tokenTransform[i] = go.transform;
			
			go = Instantiate(tokenHexagon) as GameObject;
			go.name = ""+i;
			hexagonTransform[i] = go.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Grows by 0.1 per second and becomes every token's y, so tokens rise until Animate sets
		// it back to 0.001 on an even cycle.
		animationSpeed1 += Time.deltaTime * 0.1f;
		
		for (int i=0; i<TOKEN_NUM; i++)
		{
			tokenTransform[i].position = new Vector3(tokenTransform[i].position.x, animationSpeed1, tokenTransform[i].position.z);
		}
	}
	
	public void StartCount()
	{
		countTokens = 0;
		guiScript.UpdateToken(0);
	}
	
	public void Place(Transform[] playerTransform, int[,] closestPlayers)
	{
		for (int i=0; i<TOKEN_NUM; i++)
		{
			bool valid = false;
			// Up to 10 attempts per token, each writing a position; the first valid one ends the
			// loop, and ten failures leave the token at (200,200,200).
			for (int j=0; j<10 && !valid; j++)
			{
				// With 12 tokens and 11 players, token 11 reuses player 0; Range(2,5) picks column
				// 2, 3 or 4 of closestPlayers, and the candidate is the midpoint between the two
				// players.
				int playerIndex = i%11;
				Vector3 pos = 0.5f * playerTransform[playerIndex].position + 0.5f*playerTransform[closestPlayers[playerIndex, UnityEngine.Random.Range(2,5)]].position;
						
				// check if there is an token too close
				valid = true;
				for (int k=0; k<i; k++)
				{
					// A candidate is rejected if it lies within 0.1 units of any token already
					// placed in this call.
					if (Vector3.Distance(pos, tokenTransform[k].position)<0.1f)
					{
						valid = false;
					}
				}
				if (valid)
				{
					// position is valid
					tokenTransform[i].position = pos;
					hexagonTransform[i].position = pos;
				}
				// 200 is sky
				else
				{
					tokenTransform[i].position = new Vector3(200,200,200);
					hexagonTransform[i].position = new Vector3(200,200,200);
				}
			}
		}
	}
	
	public void Animate(int cycle)
	{
		if (cycle%2==0)
		{
			animationSpeed1 = 0.001f;
		}
		else
		{
			animationSpeed2 = 0.001f;
		}
	}
	
	public int GetTokenNum()
	{
		return countTokens;
	}
	
	public void Take(int index)
	{
		soundAndAnimation.PlayBing();
		
		// show points over token
		guiScript.ShowPoints(tokenTransform[index].position, 1);
		
		// particles
		Color color = new Color(219/255.0f,1,36/255.0f,1);
		for (int i=0; i<10; i++)
		{
			// Ten particles near the token, each moving at 1% to 50% of the ball's velocity.
			particleSystem.Emit(tokenTransform[index].position + (Random.onUnitSphere*0.002f) - Vector3.up*0.02f, (ballRigidbody.velocity)*Random.Range(0.01f,0.5f), 0.005f+Random.value*0.005f,Random.Range(0.5f,0.8f), color);
		}
		
		hexagonTransform[index].position = new Vector3(200,200,200);
		tokenTransform[index].position = new Vector3(200,200,200);
		// Each token is worth 10; Loose takes away 50 but never goes below 0, e.g. 30 becomes 0.
		countTokens += 10;
		// update token display
		guiScript.UpdateToken(countTokens);
	}

	public int GetScore()
	{
		return countTokens;
	}
	
	public void Win()
	{
		countTokens += 100;
		// update token display
		guiScript.UpdateToken(countTokens);	
	}
	
	public void Loose()
	{
		countTokens = Mathf.Max(countTokens-50, 0);
		// update token display
		guiScript.UpdateToken(countTokens);	
	}
	
	public void RemoveTokens()
	{
		for (int i=0; i<TOKEN_NUM; i++)
		{
			tokenTransform[i].position = new Vector3(200,200,200);
			hexagonTransform[i].position = new Vector3(200,200,200);
		}
	}
}
