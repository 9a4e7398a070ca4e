using UnityEngine;

/// <summary>
/// Holds a texture reference set in the inspector.
/// </summary>
public class TextureAssets : MonoBehaviour {
	
	public Texture2D textures;
	
	// Use this for initialization
	void Start () {
	
	}
	
}
