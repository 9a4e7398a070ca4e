/*
 * Offscreen camera that renders into a screen-sized RGB565 texture on demand. TakeSnapshot renders
 * a single frame. ShowSnapshot points the display material at that result, and TakeSnapshot and
 * DisableSnapshot put the line texture back. SaveToDevice reads the render texture into a new
 * Texture2D and writes it as a PNG to the persistent data path, overwriting the previous file.
 */
using UnityEngine;

public class Snapshot : MonoBehaviour {	

	RenderTexture renderTexture;
	public Texture2D lineTexture;
	public Material snapshotShowMaterial;	
	Texture2D snapShot;
	
	void Start () {
		renderTexture = new RenderTexture(Screen.width,Screen.height,0,RenderTextureFormat.RGB565);
		camera.targetTexture = renderTexture;
		// With the camera disabled, it renders only when TakeSnapshot calls Render.
		camera.enabled = false;
		
	}
	
	public void TakeSnapshot() {
		Debug.Log("Take snapshot");
		snapshotShowMaterial.SetTexture("_MainTex",lineTexture);
		camera.Render();
	}
	
	public void DisableSnapshot() {
		snapshotShowMaterial.SetTexture("_MainTex",lineTexture);
	}
	
	public void ShowSnapshot() {
		snapshotShowMaterial.SetTexture("_MainTex",renderTexture);
	}
	
	public void SaveToDevice () {
		Debug.Log("Start saving.");
		// ReadPixels copies from the active RenderTexture, so this must be set before the read.
		RenderTexture.active = renderTexture;
		DestroyImmediate(snapShot);
		snapShot = new Texture2D(renderTexture.width,renderTexture.height);		
		snapShot.ReadPixels(new Rect(0,0,renderTexture.width,renderTexture.height),0,0,false);
		snapShot.Apply();
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/kindofsoccer.png", snapShot.EncodeToPNG());
	}

}
