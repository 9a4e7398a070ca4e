/*
 * Freezes the view: the first frame at each resolution is copied into savedFrame and drawn on
 * every later frame instead of the live image, and OnDestroy frees the copy.
 */
using UnityEngine;

public class TransitionEffect : MonoBehaviour {
	
    private RenderTexture savedFrame;

    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
		if (savedFrame==null || savedFrame.width!=source.width || savedFrame.height!=source.height)
		{
			DestroyImmediate(savedFrame);
			savedFrame = new RenderTexture(source.width, source.height, 0);
            savedFrame.hideFlags = HideFlags.HideAndDontSave;
            
			Graphics.Blit(source, savedFrame);
		}
		 
		Graphics.Blit(savedFrame, destination);
    }

	void OnDestroy () {
		DestroyImmediate(savedFrame);
	}
}
