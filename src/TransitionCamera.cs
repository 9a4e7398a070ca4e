/*
 * Runs a slide-away transition with a copy of the main camera that never clears and shows a frozen
 * frame while its viewport slides right. Two seconds after Start, StartSlide renders once;
 * OnRenderImage stores that frame in accumTexture and keeps drawing it until StopSlide frees it.
 */
using UnityEngine;

public class TransitionCamera : MonoBehaviour {

	float slide;
	float xPos;
	bool sliding;
	int originalCullingMask;
	private RenderTexture accumTexture;

	// Use this for initialization
	void Start () {
		camera.CopyFrom(Camera.main);
		camera.clearFlags = CameraClearFlags.Nothing;
		originalCullingMask = camera.cullingMask;
		 
		camera.enabled = false;
	
		Invoke("StartSlide", 2);
	}
	
	// Update is called once per frame
	void Update () {
		if (sliding)
		{
			// The viewport x is set before it moves on; slide grows by 2 per second, so xPos is
			// about t² and passes 1 after roughly one second.
			camera.rect = new Rect(xPos,0,1,1);
			xPos += slide*Time.deltaTime;
			slide += Time.deltaTime*2;
			if (xPos>1)
			{
				StopSlide();
			}
		}
	}
	
	public void StartSlide()
	{
		sliding = true;
		camera.enabled = true;
		camera.Render();
		xPos = 0;
		slide = 0;
	}
	
	public void StopSlide()
	{
		sliding = false;
		camera.enabled = false;
		camera.cullingMask = originalCullingMask;
		DestroyImmediate(accumTexture);
	}
	
	void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!accumTexture || accumTexture.width!=Screen.width || accumTexture.height!=Screen.height)
        {
            DestroyImmediate( accumTexture );
            accumTexture = new RenderTexture(Screen.width, Screen.height, 0);
            accumTexture.hideFlags = HideFlags.HideAndDontSave;
            Graphics.Blit( source, accumTexture );
        }
        
        Graphics.Blit(accumTexture, destination);
    }
}
