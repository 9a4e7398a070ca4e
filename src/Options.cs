/*
 * Runs an options screen as a state machine that Update steps once per frame, with the state field
 * choosing the branch. ShowOptions slides the panel in; the standard state handles taps on
 * toggles, level buttons and menu buttons. The reset prompt and the color menu slide over the
 * panel as sub-states, and both return through ShowOptions. Stored values are read from and
 * written to Settings, while Game is told about level switches, color changes and hiding. Start
 * scales fonts, caches level textures and deactivates all three panels.
 */
using UnityEngine;

public class Options : MonoBehaviour {
	/// <summary>
	/// Values for state. In INACTIVE no branch of Update does anything.
	/// </summary>
	private const int INACTIVE 				= -1;
	private const int SLIDE_IN 				= 0;
	private const int STANDARD 				= 1;
	private const int SLIDE_OUT				= 2;
	private const int RESET_PROMPT			= 3;
	private const int SLIDE_PROMPT_IN		= 4;
	private const int SLIDE_PROMPT_OUT		= 5;
	private const int SLIDE_COLOR_IN		= 6;
	private const int COLOR_MENU			= 7;
	private const int SLIDE_COLOR_OUT		= 8;
	
	public Game game;
	public Transform cameraTransform;
	public Transform background;
	public GUITexture musicToggle, sfxToggle, resetButton, timeButton;
	public Texture2D[] timeTextures;
	public GameObject resetPromptObject;
	public Transform levelSelectedBorder;
	public GUITexture resetPromptResetButton, resetPromptAbortButton;
	public GUITexture[] levelButton;
	public Texture2D[] levelActiveTexture;
	public GUITexture saveButton, moreGamesButton;
	public Texture2D toggleOn, toggleOff;
	public Texture2D levelInactiveTexture;
	public GUIText websiteText, difficultyText, timeModeText;
	public GUITexture teamColorButton, websiteButton;
	public GUIText websiteButtonText;
	
	public SoundAndAnimation soundAndAnimation;
	public Color newColor;
	
	/// <summary>
	/// Holds INACTIVE until ShowOptions or a sub-menu sets a sliding state.
	/// </summary>
	private int state = INACTIVE;
	/// <summary>
	/// Set to 0.5 before each slide and multiplied by (1 + 10 * deltaTime) every frame, so slides
	/// speed up; at 60 fps it grows by about 17% per frame.
	/// </summary>
	private float slideSpeed;
	
	/// <summary>
	/// Highest unlocked level index, cached by ShowOptions. Buttons 0 to maxLevel are active, and a
	/// value above 9 unlocks the time mode slot at index 10.
	/// </summary>
	private int maxLevel;
	
	public GameObject colorMenu;
	public Transform colorMenuBackground;
	public GUITexture colorMenuOkButton;
	public Texture2D colorPaletteTexture;
	public GUITexture newColorTexture;
	
	/// <summary>
	/// Every layer except 9, 10, 12 and 17. It is applied to the main camera while the options
	/// show, and HideOptions restores -1 (all layers).
	/// </summary>
	private LayerMask noPlayers = ~(1 << 9 | 1 << 10 | 1 << 12 | 1 << 17);
	
	// Use this for initialization
	void Start () {
		// Averages the width and height ratios to a 960x640 reference: 1920x1280 gives 2 and
		// 480x320 gives 0.5.
		float fontRatio = 0.5f * Screen.width / 960 + 0.5f * Screen.height / 640;
		GUIText[] texts = GetComponentsInChildren<GUIText>();
		for (int i = 0; i < texts.Length; i++) {
			texts[i].fontSize = (int)(texts[i].fontSize * fontRatio);
		}
		texts = resetPromptObject.GetComponentsInChildren<GUIText>();
		for (int i = 0; i < texts.Length; i++) {
			texts[i].fontSize = (int)(texts[i].fontSize * fontRatio);
		}
		texts = colorMenu.GetComponentsInChildren<GUIText>();
		for (int i = 0; i < texts.Length; i++) {
			texts[i].fontSize = (int)(texts[i].fontSize * fontRatio);
		}
		
		// Keeps each level button's starting texture so ShowOptions can restore it after locked
		// levels were shown with the inactive texture.
		levelActiveTexture = new Texture2D[levelButton.Length];
		
		for (int i = 0; i < levelActiveTexture.Length; i++) {
			levelActiveTexture[i] = levelButton[i].texture as Texture2D;
		}
		
		gameObject.SetActive(false);
		resetPromptObject.SetActive(false);
		colorMenu.SetActive(false);
		
		// The website controls are kept only on iPhone and Android players.
		if (Application.platform != RuntimePlatform.IPhonePlayer
			&& Application.platform != RuntimePlatform.Android) {			
			websiteText.enabled = false;
			websiteButton.enabled = false;
			websiteButtonText.enabled = false;
		}
	}
	
	void Update() {
		if (state == SLIDE_IN) {
			transform.position += (Vector3.right * Time.deltaTime * slideSpeed);
			// The background moves three times as fast as the panel, in the opposite direction.
			background.position -= background.right * Time.deltaTime * slideSpeed * 3;
			slideSpeed *= 1 + Time.deltaTime * 10;
			
			// The panel starts at x = -1. Once it passes 0 it snaps to rest, and only then is
			// input accepted.
			if ((transform.position).x > 0) {
				transform.position = Vector3.zero;
				background.localPosition = new Vector3(0, 0, 3);
				state = STANDARD;
			}
		} else if (state == STANDARD) {
			if (Application.platform != RuntimePlatform.FlashPlayer) {
				cameraTransform.RotateAround(cameraTransform.forward, Time.deltaTime * 0.1f);
			}
			
			// Targets are checked in order and the first hit wins, so level buttons act only when
			// nothing else was hit.
			if (Input.GetMouseButtonDown(0)) {
				if (musicToggle.HitTest(Input.mousePosition)) {
					Settings.ToggleMusicOn();
					soundAndAnimation.PlaySwitch();
					musicToggle.texture = Settings.GetMusicOn() ? toggleOn : toggleOff;
				} else if (sfxToggle.HitTest(Input.mousePosition)) {
					Settings.ToggleSFXOn();
					soundAndAnimation.PlaySwitch();
					sfxToggle.texture = Settings.GetSFXOn() ? toggleOn : toggleOff;	
				} else if (resetButton.HitTest(Input.mousePosition)) {
					soundAndAnimation.PlayTap();
					ShowResetPrompt();
				} else if (teamColorButton.HitTest(Input.mousePosition)) {
					soundAndAnimation.PlayTap();
					ShowColorMenu();
				} else if (websiteButton.HitTest(Input.mousePosition) && websiteButton.enabled) {
					soundAndAnimation.PlayTap();
					Debug.Log("Open website");
					Application.OpenURL("http://www.game-website.example");
				} else if (timeButton.HitTest(Input.mousePosition) && maxLevel > 9) {
					soundAndAnimation.PlaySwitch();
					timeButton.texture = timeTextures[Settings.ToggleLevelTime()];
					SwitchToLevel(10, true);
				} else if (saveButton.HitTest(Input.mousePosition)) {
					saveButton.color = Color.white;
				} else if (moreGamesButton.HitTest(Input.mousePosition)) {
					moreGamesButton.color = Color.white;
				} else {				
					// Only unlocked buttons are tested, capped by the array length.
					for (int i = 0; i < maxLevel + 1 && i < levelButton.Length; i++) {
						if (levelButton[i].HitTest(Input.mousePosition)) {
							soundAndAnimation.PlaySwitch();
							SwitchToLevel(i, true);
						}
					}
				}
			} else if (Input.GetMouseButtonUp(0)) {
				saveButton.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				moreGamesButton.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			
				if (saveButton.HitTest(Input.mousePosition)) {
					// Starts the slide out; HideOptions finishes it when the panel passes x = -1.
					slideSpeed = 0.5f;
					soundAndAnimation.PlayTap();
					state = SLIDE_OUT;
				} else if (moreGamesButton.HitTest(Input.mousePosition)) {
					// The link depends on the platform and, on other platforms, on
					// Settings.GetMC().
					if (Application.platform == RuntimePlatform.IPhonePlayer) {
						Application.OpenURL("https://itunes.apple.com/de/artist/example-studio/id000000000");
					} else if (Application.platform == RuntimePlatform.Android) {
						Application.OpenURL("http://www.studio-website.example");
					} else if (!Settings.GetMC()) {
						Application.OpenURL("http://www.studio-website.example");
					} else {
						Application.OpenURL("http://www.games-portal.example");
					}
				}
			}
		} else if (state == SLIDE_OUT) {
			transform.position -= (Vector3.right * Time.deltaTime * slideSpeed);
			background.position += background.right * Time.deltaTime * slideSpeed * 3;
			slideSpeed *= 1 + Time.deltaTime * 10;
			
			// Eases the camera toward 70 degrees of pitch during the slide; the exact angle is set
			// once the slide ends.
			cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, Quaternion.Euler(new Vector3(70, 0, 0)), Time.deltaTime * 10);
			
			if ((transform.position).x < -1) {
				cameraTransform.eulerAngles = new Vector3(70, 0, 0);
				transform.position = Vector3.zero;
				HideOptions();
			}
		} else if (state == SLIDE_PROMPT_IN) {
			transform.position -= (Vector3.right * Time.deltaTime * slideSpeed);
			background.position -= background.forward * Time.deltaTime * slideSpeed * 3;
			// The prompt drops from y = 1, set in ShowResetPrompt, and locks in place once it goes
			// below 0.
			resetPromptObject.transform.position -= Vector3.up * Time.deltaTime * slideSpeed;
			slideSpeed *= 1 + Time.deltaTime * 10;
			
			if ((resetPromptObject.transform.position).y < 0) {
				resetPromptObject.transform.position = Vector3.zero;
				state = RESET_PROMPT;
			}
		} else if (state == RESET_PROMPT){
			// Other taps are ignored; the prompt stays until one of its two buttons is hit.
			if (Input.GetMouseButtonDown(0)) {
				if (resetPromptAbortButton.HitTest(Input.mousePosition)) {
					ShowOptions();
					soundAndAnimation.PlayTap();
					resetPromptObject.SetActive(false);
				} else if (resetPromptResetButton.HitTest(Input.mousePosition)) {
					// ShowOptions runs after Reset, so the panel re-reads the cleared maxLevel and
					// selected level before the game is sent to level 0.
					Settings.Reset();
					ShowOptions();
					game.SwitchLevel(0);
					soundAndAnimation.PlayTap();
					resetPromptObject.SetActive(false);
				}
			}
		} else if (state == SLIDE_COLOR_IN) {
			transform.position -= (Vector3.right * Time.deltaTime * slideSpeed);
			background.position -= background.forward * Time.deltaTime * slideSpeed * 3;
			colorMenuBackground.position -= colorMenuBackground.forward * Time.deltaTime * slideSpeed * 3;
			colorMenu.transform.position -= Vector3.up * Time.deltaTime * slideSpeed;
			slideSpeed *= 1 + Time.deltaTime * 10;
			 
			if ((colorMenu.transform.position).y < 0) {
				colorMenuBackground.localPosition = new Vector3(0, 0, 3);
				colorMenu.transform.position = Vector3.zero;
				state = COLOR_MENU;
			}
		} else if (state == COLOR_MENU){
			if (Application.platform != RuntimePlatform.FlashPlayer) {
				cameraTransform.RotateAround(cameraTransform.forward, Time.deltaTime * 0.1f);
			}
			
			// A press on OK closes the menu, holding the button samples the palette, and releasing
			// it commits the last sampled color.
			if (Input.GetMouseButtonDown(0)) {
				if (colorMenuOkButton.HitTest(Input.mousePosition)) {
					ShowOptions();
					colorMenu.SetActive(false);
					colorMenuBackground.gameObject.SetActive(false);
					soundAndAnimation.PlayTap();
				}
			} else if (Input.GetMouseButton(0)) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				// Only layer 20 is hit, within a distance of 99.
				LayerMask l = 1 << 20;
				RaycastHit colorChooseHit;
				if (Physics.Raycast(ray, out colorChooseHit, 99, l)) {
					// Texture coordinates scaled by the palette size give the pixel: u = 0.5 on a
					// 256-wide texture gives x = 128.
					int pixelX = (int)(colorChooseHit.textureCoord.x * colorPaletteTexture.width);
					int pixelY = (int)(colorChooseHit.textureCoord.y * colorPaletteTexture.height);
					newColor = colorPaletteTexture.GetPixel(pixelX, pixelY);
					newColorTexture.color = newColor;
				}
			} else if (Input.GetMouseButtonUp(0)) {
				// Stores the sampled color, then has the game apply it.
				Settings.SetColor(newColor);
				game.SetColor();
			}
		}
	}
		
	/// <summary>
	/// Resets the slide positions, refreshes toggles and level buttons from Settings, and selects
	/// the saved level without switching the game. It is used both for the first opening and for
	/// returning from the prompt and the color menu.
	/// </summary>
	public void ShowOptions() {
		transform.position = new Vector3(-1, 0, 0);
		background.localPosition = new Vector3(-3.656191f, 0, 3);
		background.renderer.enabled = true;
		slideSpeed = 0.5f;
		state = SLIDE_IN;
		
		musicToggle.texture = Settings.GetMusicOn() ? toggleOn : toggleOff;
		sfxToggle.texture = Settings.GetSFXOn() ? toggleOn : toggleOff;
		
		maxLevel = Settings.GetMaxLevel();
		Debug.Log("Max level:" + maxLevel);
		int i;
		for (i = 0; i < maxLevel + 1 && i < levelButton.Length; i++) {
			levelButton[i].texture = levelActiveTexture[i];
		}
		// Carries i over from the loop above, so every button past maxLevel shows the inactive
		// texture.
		for (; i < levelButton.Length; i++) {
			levelButton[i].texture = levelInactiveTexture;
		}
		if (maxLevel > 9) {
			timeButton.enabled = true;
			// Needs at least 11 level buttons once maxLevel exceeds 9.
			levelButton[10].enabled = true;
			timeButton.texture = timeTextures[Settings.GetLevelTimeType()];
		} else {
			timeButton.texture = levelInactiveTexture;
		}
		int lvl = Settings.GetLevel();
		SwitchToLevel(lvl, false);
		
		gameObject.SetActive(true);
		
		if (Application.platform != RuntimePlatform.FlashPlayer) {
			Camera.main.cullingMask = noPlayers;
		}
	}
	
	void ShowResetPrompt() {
		state = SLIDE_PROMPT_IN;
		resetPromptObject.transform.position = new Vector3(0, 1, 0);		
		slideSpeed = 0.5f;
		resetPromptObject.SetActive(true);
	}
	
	void ShowColorMenu() {
		state = SLIDE_COLOR_IN;
		newColor = Settings.GetColor();
		newColorTexture.color = newColor;
		colorMenu.transform.position = new Vector3(0, 1, 0);
		colorMenuBackground.gameObject.SetActive(true);
		colorMenuBackground.localPosition = new Vector3(-3.656191f, 0, 3);
		slideSpeed = 0.5f;
		colorMenu.SetActive(true);
	}
	
	/// <summary>
	/// When global is true, the game switches too; either way the choice is stored in Settings and
	/// the border moves one unit forward of the button. Index 10 shows the time mode text, and
	/// other indexes show a one-based difficulty, so i = 2 shows DIFFICULTY 3.
	/// </summary>
	public void SwitchToLevel(int i, bool global) {
		if (global) {
			game.SwitchLevel(i);
		}
		if (i != 10) {
			difficultyText.text = "DIFFICULTY  " + (i + 1);
			difficultyText.enabled = true;
			timeModeText.enabled = false;
			timeButton.color = Color.white;
		} else {
			timeButton.color = Color.blue;
			difficultyText.enabled = false;
			timeModeText.enabled = true;
		}
		Settings.SelectLevel(i);
		levelSelectedBorder.position = levelButton[i].transform.position + Vector3.forward;
	}
		
	/// <summary>
	/// Tells the game first, then returns to INACTIVE, hides the panel and background and restores
	/// the full culling mask.
	/// </summary>
	private void HideOptions() {
		Debug.Log("Hide options.");
		game.HideOptions();
		state = INACTIVE;
		gameObject.SetActive(false);
		background.renderer.enabled = false;
		Camera.main.cullingMask = -1;
	}
}
