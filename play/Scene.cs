// The game's scene, built in code from the real classes of src/ as the engine would load it.
// Missing art (materials, textures, meshes, shaders, clips) is a blank placeholder.
using UnityEngine;

/// <summary>
/// Build fills these fields with the main parts it creates, so a host can reach them afterwards.
/// The palette is kept here because no script field holds that object.
/// </summary>
public class Scene {
	public Camera camera;
	public Game game;
	public Ball ball;
	public Referee referee;
	public OpponentTeam opponentTeam;
	public GUIScript gui;
	public Options options;
	public PowerUpManager powerUpManager;
	public Tokens tokens;
	public Tutorial tutorial;
	public SoundAndAnimation sound;
	public TransitionCamera transitionCamera;
	public GameObject palette;

	/// <summary>
	/// With no parent, the local position is also the world position. The layer defaults to 0
	/// unless a caller passes one of the numbered layers used below.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 position, int layer = 0) {
		GameObject go = new GameObject(name);
		go.layer = layer;
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>
	/// A null material is replaced by a new blank one named after the object, so every renderer
	/// made here has a material. Passing enabled as false builds the piece hidden.
	/// </summary>
	static Renderer Rend(GameObject go, Material m, bool enabled = true) {
		Renderer r = go.AddComponent<Renderer>();
		r.sharedMaterial = m ?? Mat(go.name);
		r.enabled = enabled;
		return r;
	}

	// A shown 3D piece with its own blank material.
	static Transform Piece(string name, Transform parent, Vector3 position, bool shown = true) {
		GameObject go = Obj(name, parent, position);
		Rend(go, null, shown);
		return go.transform;
	}

	/// <summary>
	/// The collider is a trigger, so it reports overlaps without pushing anything. The radius is in
	/// the object's local units, and every caller passes between 0.05 and 0.06.
	/// </summary>
	static SphereCollider Trigger(GameObject go, float radius) {
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = true;
		return c;
	}

	/// <summary>
	/// For a GUITexture, the position is a viewport point and the scale is the size as a fraction
	/// of the screen. For example, 0.3, 0.8, 0.1, 0.08 is a button a tenth of the screen wide,
	/// centred at 30% across and 80% up. An x of 2 parks a button off screen.
	/// </summary>
	static GUITexture Button(string name, Transform parent, float x, float y, float w, float h, Texture texture = null) {
		GameObject go = Obj(name, parent, new Vector3(x, y, 0));
		go.transform.localScale = new Vector3(w, h, 1);
		GUITexture t = go.AddComponent<GUITexture>();
		t.texture = texture ?? Tex(name);
		return t;
	}

	/// <summary>
	/// The position is a viewport point, as for Button, and the font size defaults to 24.
	/// </summary>
	static GUIText Text(string name, Transform parent, float x, float y, string text, int fontSize = 24) {
		GUIText t = Obj(name, parent, new Vector3(x, y, 0)).AddComponent<GUIText>();
		t.text = text;
		t.fontSize = fontSize;
		return t;
	}

	/// <summary>
	/// Each call makes a fresh material and texture, so no two pieces share one unless the same
	/// object is passed on.
	/// </summary>
	static Material Mat(string name) { return new Material(new Shader()) { name = name }; }
	static Texture2D Tex(string name) { return new Texture2D(4, 4) { name = name }; }
	static Shader Shader(string name) { return new Shader { name = name }; }

	/// <summary>
	/// 44100 × 4 samples, mono, at 44100 Hz make a 4-second clip.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100 * 4, 1, 44100, false); }

	/// <summary>
	/// Numbering starts at 1: Clips("round-lost-", 2) gives round-lost-1 and round-lost-2.
	/// </summary>
	static AudioClip[] Clips(string name, int count) {
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Clip(name + (i + 1));
		return clips;
	}

	/// <summary>
	/// Each element comes from make called with its index. For example, Many(3, i =&gt;
	/// Mat("points" + i)) gives points0, points1 and points2.
	/// </summary>
	static T[] Many<T>(int count, System.Func<int, T> make) {
		T[] a = new T[count];
		for (int i = 0; i < count; i++) a[i] = make(i);
		return a;
	}

	/// <summary>
	/// Each power-up starts at (150, 150, 0), far outside the 6 by 5 field at the origin. It sits
	/// on layer 14 with a 0.06 trigger and a sign child, whose transform and renderer become the
	/// effect's powerUpTransform and signRenderer.
	/// </summary>
	static T Effect<T>(Transform parent, string name) where T : PowerUp {
		GameObject go = Obj(name, parent, new Vector3(150, 150, 0), 14);
		Trigger(go, 0.06f);
		T p = go.AddComponent<T>();
		p.powerUpTransform = Piece(name + "Sign", go.transform, Vector3.zero);
		p.signRenderer = p.powerUpTransform.renderer;
		return p;
	}

	/// <summary>
	/// Particle systems are unparented and start at the origin.
	/// </summary>
	static ParticleSystem Particles(string name) { return Obj(name, null, Vector3.zero).AddComponent<ParticleSystem>(); }

	/// <summary>
	/// In the engine shown, AddComponent only queues a script, and its Awake and Start wait for a
	/// frame. So the fields set after each AddComponent below are already in place when those run.
	/// </summary>
	public static Scene Build() {
		Scene s = new Scene();
		// Prefabs are assets, not part of the running scene: they wait under an inactive root.
		Transform prefabs = Obj("Prefabs", null, new Vector3(500, 0, 0)).transform;
		prefabs.gameObject.SetActive(false);

		// Tokens come before Game, which places them.
		GameObject tokensObject = Obj("Tokens", null, Vector3.zero);
		// Scripts are queued in the order they are added, so Tokens is woken before Game.
		Tokens tokens = s.tokens = tokensObject.AddComponent<Tokens>();

		// The camera stands 2.6 up and 0.95 behind the centre and is tilted 70 degrees down onto
		// the field.
		GameObject cameraObject = Obj("Main Camera", null, new Vector3(0, 2.6f, -0.95f));
		// Camera.main finds the camera by this tag; Program.Look uses it to turn positions into
		// pixels.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.eulerAngles = new Vector3(70, 0, 0);
		Camera camera = s.camera = cameraObject.AddComponent<Camera>();
		camera.fieldOfView = 38;
		// Game lives on the camera object, so game.transform is the camera's transform.
		Game game = s.game = cameraObject.AddComponent<Game>();
		Transform cam = cameraObject.transform;

		OpponentTeam team = s.opponentTeam = Obj("OpponentTeam", null, Vector3.zero).AddComponent<OpponentTeam>();
		GUIScript gui = s.gui = Obj("GUI", null, Vector3.zero).AddComponent<GUIScript>();
		PowerUpManager pum = s.powerUpManager = Obj("PowerUpManager", null, Vector3.zero).AddComponent<PowerUpManager>();
		Tutorial tutorial = s.tutorial = Obj("Tutorial", null, Vector3.zero).AddComponent<Tutorial>();

		// The field: a box whose top is at y = 0.
		Material fieldMaterial = Mat("field");
		GameObject field = Obj("Field", null, Vector3.zero);
		BoxCollider fieldBox = field.AddComponent<BoxCollider>();
		// A box 0.1 high centred at y = -0.05 spans from -0.1 to 0, so its top is the pitch at y =
		// 0. It is 6 wide along x and 5 deep along z.
		fieldBox.center = new Vector3(0, -0.05f, 0);
		fieldBox.size = new Vector3(6, 0.1f, 5);
		Rend(field, fieldMaterial);

		// The ball
		GameObject ballObject = Obj("Ball", null, Vector3.zero);
		// The ball is a 0.03 sphere with a rigidbody of mass 0.6 and drag 0.5.
		ballObject.AddComponent<SphereCollider>().radius = 0.03f;
		Rigidbody ballBody = ballObject.AddComponent<Rigidbody>();
		ballBody.drag = 0.5f;
		ballBody.mass = 0.6f;
		Rend(ballObject, null);
		TrailRenderer trail = Obj("Trail", ballObject.transform, Vector3.zero).AddComponent<TrailRenderer>();
		// The trail is built switched off and is handed to the Ball script further down.
		trail.enabled = false;
		Ball ball = s.ball = ballObject.AddComponent<Ball>();

		// The referee, its hexagon and the doppelganger
		GameObject refereeObject = Obj("Referee", null, new Vector3(0, 0, 0.9f), 12);
		Trigger(refereeObject, 0.06f);
		Rend(refereeObject, null);
		Referee referee = s.referee = refereeObject.AddComponent<Referee>();
		// The doppelganger is parked at -100 with its trigger disabled and its renderer hidden.
		// The DOPPELGANGER effect later receives this renderer.
		GameObject doppelganger = Obj("Doppelganger", null, new Vector3(-100, -100, -100), 12);
		Trigger(doppelganger, 0.06f).enabled = false;
		Renderer doppelgangerRenderer = Rend(doppelganger, null, false);
		// Both hexagons start hidden. The referee's is a child, so it follows the referee. The
		// player's is unparented and goes to both Game and Ball.
		Transform hexagonReferee = Piece("HexagonReferee", refereeObject.transform, Vector3.zero, false);
		Transform hexagonPlayer = Piece("HexagonPlayer", null, Vector3.zero, false);

		// Sound
		GameObject soundObject = Obj("SoundAndAnimation", null, Vector3.zero);
		// GetComponents returns sources in the order they were added, so index 4 is the fifth
		// source. Only that one gets a clip here.
		for (int i = 0; i < 5; i++) soundObject.AddComponent<AudioSource>();
		soundObject.GetComponents<AudioSource>()[4].clip = Clip("bing");
		SoundAndAnimation sound = s.sound = soundObject.AddComponent<SoundAndAnimation>();
		sound.animationMaterials = Many(6, i => Mat("animation" + i));
		// There are no music loops here; the two looping clips come from the AudioAssets object
		// registered below. The two powerupLoop slots are left empty.
		sound.musicLoops = new AudioClip[0];
		sound.musicLoopSpeeds = new int[] { 120, 128 };
		sound.tokens = tokens;
		sound.opponentMean = Clips("opponent-mean-", 2);
		sound.playerHit = Clips("player-hit-", 2);
		sound.ballHit = Clip("ball-hit");
		sound.ballArrive = Clip("ball-arrive");
		sound.hitReferee = Clip("hit-referee");
		sound.takePowerup = Clip("take-powerup");
		sound.roundLost = Clips("round-lost-", 2);
		sound.tick = Clip("tick");
		sound.switchSound = Clip("switch");
		sound.tapSound = Clip("tap");
		sound.laser = Clip("laser");
		sound.stopClip = Clip("stop");
		sound.stopEndClip = Clip("stop-end");
		sound.powerupLoop = new AudioClip[2];
		sound.powerupSfx = Clips("powerup-sfx-", 2);

		// The "AudioAssets" scene that Game.Start loads
		Host.RegisterScene("AudioAssets", () => {
			AudioAssets assets = Obj("AudioAssets", null, Vector3.zero).AddComponent<AudioAssets>();
			assets.loops = Clips("music-loop-", 2);
			assets.win = Clip("win");
			assets.winPlus = Clip("win-plus");
			assets.loose = Clip("loose");
			assets.powerup1 = Clip("powerup-loop-1");
			assets.powerup2 = Clip("powerup-loop-2");
			assets.bombTick = Clip("bomb-tick");
		});

		// Players and opponents
		Material playerMaterial = Mat("player");
		Material opponentMaterial = Mat("opponent");
		// Players use layer 9, the layer Program.Kind prints as player. The prefab has a mesh
		// filter so that skins can be swapped on its copies.
		GameObject playerPrefab = Obj("Player", prefabs, Vector3.zero, 9);
		playerPrefab.AddComponent<MeshFilter>();
		Rend(playerPrefab, playerMaterial);
		Trigger(playerPrefab, 0.06f);
		// Opponents use layer 10. The Opponent script holds two skin meshes and the shared
		// opponent material.
		GameObject opponentPrefab = Obj("Opponent", prefabs, Vector3.zero, 10);
		opponentPrefab.AddComponent<MeshFilter>();
		Rend(opponentPrefab, opponentMaterial);
		Trigger(opponentPrefab, 0.06f);
		Opponent opponent = opponentPrefab.AddComponent<Opponent>();
		opponent.opponentSkinTypes = Many(2, i => new Mesh());
		opponent.standardOpponentMaterial = opponentMaterial;

		// Options, its reset prompt and its colour menu
		GameObject optionsObject = Obj("Options", null, Vector3.zero);
		Options options = s.options = optionsObject.AddComponent<Options>();
		// o parents the options buttons and texts, so they move and activate together.
		Transform o = optionsObject.transform;
		options.game = game;
		options.cameraTransform = cam;
		// The background is a hidden child of the camera, 3 units in front of it.
		options.background = Piece("OptionsBackground", cam, new Vector3(0, 0, 3), false);
		options.musicToggle = Button("MusicToggle", o, 0.3f, 0.8f, 0.1f, 0.08f);
		options.sfxToggle = Button("SfxToggle", o, 0.3f, 0.68f, 0.1f, 0.08f);
		options.resetButton = Button("ResetButton", o, 0.7f, 0.8f, 0.2f, 0.08f);
		options.teamColorButton = Button("TeamColorButton", o, 0.7f, 0.68f, 0.2f, 0.08f);
		// The time button is built once and also serves as the eleventh level button.
		options.timeButton = Button("TimeButton", o, 0.85f, 0.425f, 0.16f, 0.22f);
		options.timeTextures = Many(4, i => Tex("time" + i));
		// The first ten level buttons form two rows of five, with x = 0.13 + (i % 5) × 0.12. For
		// example, i = 7 lands at x 0.37 in the lower row, at y 0.35. Index 10 reuses the time
		// button.
		options.levelButton = Many(11, i => i == 10 ? options.timeButton : Button("Level" + (i + 1), o, 0.13f + (i % 5) * 0.12f, i < 5 ? 0.5f : 0.35f, 0.1f, 0.12f));
		// The border starts at x = 2, off screen, until it is moved onto a level button.
		options.levelSelectedBorder = Button("LevelSelectedBorder", o, 2, 0, 0.11f, 0.13f).transform;
		options.saveButton = Button("SaveButton", o, 0.85f, 0.1f, 0.2f, 0.1f);
		options.moreGamesButton = Button("MoreGamesButton", o, 0.15f, 0.1f, 0.2f, 0.1f);
		options.websiteButton = Button("WebsiteButton", o, 0.5f, 0.1f, 0.2f, 0.1f);
		options.toggleOn = Tex("toggle-on");
		options.toggleOff = Tex("toggle-off");
		options.levelInactiveTexture = Tex("level-inactive");
		options.websiteText = Text("WebsiteText", o, 0.5f, 0.2f, "WEBSITE");
		options.websiteButtonText = Text("WebsiteButtonText", o, 0.5f, 0.1f, "VISIT");
		// The difficulty and time-mode texts share one spot.
		options.difficultyText = Text("DifficultyText", o, 0.4f, 0.62f, "DIFFICULTY  1");
		options.timeModeText = Text("TimeModeText", o, 0.4f, 0.62f, "TIME MODE");
		options.soundAndAnimation = sound;
		// The reset prompt is its own root, holding a text and two buttons, so it can be shown or
		// hidden as a whole.
		GameObject prompt = Obj("ResetPrompt", null, Vector3.zero);
		Text("ResetPromptText", prompt.transform, 0.5f, 0.6f, "RESET ALL PROGRESS?");
		options.resetPromptObject = prompt;
		options.resetPromptResetButton = Button("ResetPromptReset", prompt.transform, 0.35f, 0.4f, 0.2f, 0.1f);
		options.resetPromptAbortButton = Button("ResetPromptAbort", prompt.transform, 0.65f, 0.4f, 0.2f, 0.1f);
		GameObject colorMenu = Obj("ColorMenu", null, Vector3.zero);
		options.colorMenu = colorMenu;
		// The colour menu background hangs 3 units in front of the camera and starts inactive.
		options.colorMenuBackground = Piece("ColorMenuBackground", cam, new Vector3(0, 0, 3));
		options.colorMenuBackground.gameObject.SetActive(false);
		options.colorMenuOkButton = Button("ColorMenuOk", colorMenu.transform, 0.5f, 0.08f, 0.2f, 0.08f);
		options.newColorTexture = Button("NewColor", colorMenu.transform, 0.88f, 0.5f, 0.1f, 0.1f);
		// The palette: 8 by 4 distinct colours on a box that the main camera sees while the menu is open.
		Texture2D palette = options.colorPaletteTexture = new Texture2D(8, 4) { name = "palette" };
		for (int y = 0; y < 4; y++) {
			for (int x = 0; x < 8; x++) palette.SetPixel(x, y, new Color(x / 7f, y / 3f, 1 - x / 7f, 1));
		}
		// The palette is a thin box on layer 20 under ColorMenu, placed between the camera and the
		// field. Its collider lets a ray from the camera hit it.
		s.palette = Obj("Palette", colorMenu.transform, new Vector3(0, 1.2f, -0.5f), 20);
		s.palette.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.01f, 0.6f);
		Rend(s.palette, null);

		// The GUI
		GUITexture pauseButton = Button("PauseButton", null, 0.95f, 0.93f, 0.06f, 0.09f);
		pauseButton.gameObject.layer = 13;
		GameObject pauseObject = Obj("Pause", null, Vector3.zero);
		GameObject scoreObject = Obj("Score", null, Vector3.zero);
		GameObject dialog = Obj("Dialog", null, Vector3.zero);
		// The title uses the same 70-degree tilt as the camera, so its plane faces the camera.
		Transform title = Obj("Title", null, new Vector3(0, 1.6f, -0.2f)).transform;
		title.eulerAngles = new Vector3(70, 0, 0);
		// The score pane is a hidden child of the camera, 1.5 to the right and 1 ahead, flipped
		// 180 degrees about x. Its renderer becomes matchScoreRenderer.
		Transform pane = Piece("ScorePane", cam, new Vector3(1.5f, 0, 1), false);
		pane.localEulerAngles = new Vector3(180, 0, 0);
		Material matchInfoMaterial = Mat("match-info");
		// Match info starts 100 units above the field, out of view.
		Transform matchInfo = Obj("MatchInfo", null, new Vector3(0, 100, 0)).transform;
		Rend(matchInfo.gameObject, matchInfoMaterial);
		// Both kinds of indicator start at x = 2, off screen. There are eleven position
		// indicators.
		gui.refereeIndicator = Button("RefereeIndicator", null, 2, 0, 0.04f, 0.06f).transform;
		gui.positionIndicator = Many(11, i => Button("PositionIndicator" + i, null, 2, 0, 0.03f, 0.045f).transform);
		gui.talnotia = Text("Talnotia", null, 0.5f, 0.3f, "DRAG TO START", 24);
		gui.titleTransformTitle = Piece("TitleText", title, new Vector3(0, 0.07f, 0));
		gui.titleStandard = Piece("TitleStandard", title, Vector3.zero).gameObject;
		gui.titleFlash = Piece("TitleFlash", title, Vector3.zero).gameObject;
		gui.titleTransformOptions = Piece("TitleOptions", title, new Vector3(-0.6f, -0.69f, 0));
		gui.titleTransformAppstore = Piece("TitleAppstore", title, new Vector3(0.6f, -0.69f, 0));
		gui.titleTransformGooglePlay = Piece("TitleGooglePlay", title, new Vector3(0.6f, -0.54f, 0));
		// WebLink is a renderer without a Piece wrapper, because only its renderer is kept.
		gui.mcRenderer = Rend(Obj("WebLink", title, new Vector3(-0.08f, 0.24f, 0)), null);
		gui.kosTransform = Piece("TitleLogo", title, new Vector3(0, -0.04f, 0));
		gui.titleTransform = title;
		gui.ballTransform = ballObject.transform;
		gui.diffusion = Obj("Diffusion", null, Vector3.zero).AddComponent<Diffusion>();
		gui.game = game;
		gui.pauseObject = pauseObject;
		gui.scoreObject = scoreObject;
		gui.timeTextMinutes = Text("TimeMinutes", null, 0.47f, 0.93f, "");
		gui.timeTextSeconds = Text("TimeSeconds", null, 0.53f, 0.93f, "");
		gui.timeBackground = Button("TimeBackground", null, 0.5f, 0.93f, 0.15f, 0.09f);
		// The timer's two texts and its background start hidden.
		gui.timeTextMinutes.enabled = gui.timeTextSeconds.enabled = gui.timeBackground.enabled = false;
		gui.infoText = Text("InfoText", null, 0.5f, 0.8f, "", 24);
		gui.loudspeaker = Button("Loudspeaker", null, 0.8676572f, 0.93f, 0.06f, 0.09f);
		gui.loudspeaker.gameObject.layer = 13;
		gui.loudspeakerOn = Tex("loudspeaker-on");
		gui.loudspeakerOff = Tex("loudspeaker-off");
		gui.playerScoreText = Text("PlayerScore", scoreObject.transform, 0.06f, 0.93f, "0");
		gui.opponentScoreText = Text("OpponentScore", scoreObject.transform, 0.16f, 0.93f, "0");
		gui.opponentScoreBackground = Button("OpponentScoreBackground", scoreObject.transform, 0.16f, 0.93f, 0.08f, 0.09f);
		// The player score background belongs to Game, while its text belongs to the GUI.
		game.scorePlayerBackground = Button("PlayerScoreBackground", scoreObject.transform, 0.06f, 0.93f, 0.08f, 0.09f);
		gui.scorePaneContinue = Button("ScorePaneContinue", null, 0.38f, 0.12f, 0.2f, 0.1f);
		gui.scorePaneShare = Button("ScorePaneShare", null, 0.62f, 0.12f, 0.2f, 0.1f);
		gui.scorePaneNewDifficulty = Button("ScorePaneNewDifficulty", null, 0.5f, 0.78f, 0.3f, 0.08f);
		gui.scorePaneNewHighscore = Button("ScorePaneNewHighscore", null, 0.5f, 0.7f, 0.3f, 0.08f);
		gui.pauseText = Text("PauseText", pauseObject.transform, 0.5f, 0.7f, "PAUSE", 42);
		gui.matchInfoMaterial = matchInfoMaterial;
		gui.matchInfoTransform = matchInfo;
		// The colours run from (0.9, 0.2, 0.1) at i = 0 to (0.4, 0.2, 0.6) at i = 10, all with
		// alpha 0.7.
		gui.opponentColors = Many(11, i => new Color(0.9f - i * 0.05f, 0.2f, 0.1f + i * 0.05f, 0.7f));
		gui.tokenText = Text("TokenText", null, 0.7f, 0.93f, "0000", 32);
		gui.tokenHighscoreText = Text("TokenHighscore", null, 0.85f, 0.83f, "0000", 24);
		gui.tokenBackground = Button("TokenBackground", null, 0.7f, 0.93f, 0.15f, 0.09f);
		gui.camera = camera;
		// The new power-up sign is a hidden child of the score pane, so it moves with the pane.
		gui.newPowerUp = Piece("NewPowerUp", pane, new Vector3(0, 0.1f, 0), false);
		gui.matchScoreTextPlayer = Text("MatchScorePlayer", null, 0.35f, 0.5f, "");
		gui.matchScoreTextOpponent = Text("MatchScoreOpponent", null, 0.65f, 0.5f, "");
		gui.matchScoreTextTitle = Text("MatchScoreTitle", null, 0.5f, 0.65f, "");
		// The match score texts start hidden.
		gui.matchScoreTextPlayer.enabled = gui.matchScoreTextOpponent.enabled = gui.matchScoreTextTitle.enabled = false;
		// The referee arrow is parked at (100, 150, 0).
		gui.refereeArrowTransform = Piece("RefereeArrow", null, new Vector3(100, 150, 0));
		gui.scorePanePlayerMaterial = Mat("score-pane-player");
		gui.scorePaneOpponentMaterial = Mat("score-pane-opponent");
		gui.matchScoreRenderer = pane.renderer;
		gui.soundAndAnimation = sound;
		gui.refereeTransform = refereeObject.transform;
		gui.gethimMaterial = Mat("get-him");
		gui.gethimTransform = Piece("GetHim", null, new Vector3(0, 0.01f, 0), false);
		gui.dialogObject = dialog;
		gui.dialogAbortButton = Button("DialogAbort", dialog.transform, 0.35f, 0.3f, 0.25f, 0.1f);
		gui.dialogOKButton = Button("DialogOK", dialog.transform, 0.65f, 0.3f, 0.25f, 0.1f);
		gui.dialogAbortButtonText = Text("DialogAbortText", dialog.transform, 0.35f, 0.3f, "");
		gui.dialogOKButtonText = Text("DialogOKText", dialog.transform, 0.65f, 0.3f, "");
		gui.dialogText = Text("DialogText", dialog.transform, 0.5f, 0.6f, "");
		gui.pointsMaterial = Many(3, i => Mat("points" + i));
		// Points copies come from this prefab under the inactive root, and each copy uses one of
		// the three points materials.
		GameObject pointsPrefab = Obj("Points", prefabs, Vector3.zero);
		Rend(pointsPrefab, null);
		gui.pointsPrefab = pointsPrefab;

		// Game
		game.tokens = tokens;
		game.lineRenderer = Obj("WayPoints", null, Vector3.zero).AddComponent<LineRenderer>();
		game.pauseButtonResume = Button("PauseResume", pauseObject.transform, 0.5f, 0.55f, 0.3f, 0.1f);
		game.pauseButtonExit = Button("PauseExit", pauseObject.transform, 0.5f, 0.4f, 0.3f, 0.1f);
		game.hexagonPlayerRenderer = hexagonPlayer.renderer;
		game.hexagonRefereeRenderer = hexagonReferee.renderer;
		game.powerUpManager = pum;
		game.tutorial = tutorial;
		game.options = options;
		game.pauseButton = pauseButton;
		game.soundAndAnimation = sound;
		game.playerSkinTypes = Many(3, i => new Mesh());
		game.playerPrefab = playerPrefab;
		game.opponentTeam = team;
		game.ballRigidbody = ballBody;
		game.playerParent = Obj("Players", null, Vector3.zero).transform;
		// The arrow is parked 300 above the field, and its line is a child that moves with it.
		game.arrowTransform = Obj("Arrow", null, new Vector3(0, 300, 0)).transform;
		game.arrowLineTransform = Piece("ArrowLine", game.arrowTransform, Vector3.zero);
		game.playerMaterial = playerMaterial;
		game.guiScript = gui;
		game.ball = ball;
		// Brightness drops by 0.03 per index, from 1 at i = 0 to 0.7 at i = 10. The red of the fog
		// cycles 0, 0.1, 0.2 with i % 3.
		game.levelBrightness = Many(11, i => 1 - i * 0.03f);
		game.fogColor = Many(11, i => new Color(0.1f * (i % 3), 0.1f, 0.2f, 1));
		game.fieldMaterial = fieldMaterial;
		game.fieldStandardShader = Shader("field-standard");
		game.fieldBreakShader = Shader("field-break");
		game.matchInfoTransform = matchInfo;
		game.refereeTransform = refereeObject.transform;
		// The crosshair is parked at 1000 on every axis.
		game.crosshairTransform = Piece("Crosshair", null, new Vector3(1000, 1000, 1000));
		game.startDragTransform = Piece("StartDrag", null, Vector3.zero);

		// Snapshot and transition cameras
		GameObject snapshotObject = Obj("SnapshotCamera", null, cam.position);
		snapshotObject.AddComponent<Camera>();
		Snapshot snapshot = snapshotObject.AddComponent<Snapshot>();
		snapshot.lineTexture = Tex("snapshot-lines");
		snapshot.snapshotShowMaterial = Mat("snapshot-show");
		// Game and GUI share one Snapshot.
		game.snapshot = gui.snapShot = snapshot;
		GameObject transitionObject = Obj("TransitionCamera", null, cam.position);
		transitionObject.AddComponent<Camera>();
		s.transitionCamera = transitionObject.AddComponent<TransitionCamera>();

		// OpponentTeam
		team.game = game;
		team.opponentStandardShader = Shader("opponent-standard");
		team.opponentRandomShader = Shader("opponent-random");
		team.referee = referee;
		team.ballRigidbody = ballBody;
		team.opponentPrefab = opponentPrefab;
		team.opponentMaterial = opponentMaterial;
		// There are eleven opponent textures, three random opponent colours and two random field
		// colours.
		team.opponentTexture = Many(11, i => Tex("opponent" + i));
		team.randomOpponentColors = new Color[] { Color.red, Color.blue, new Color(1, 0.5f, 0, 1) };
		team.randomFieldColors = new Color[] { Color.green, new Color(0.2f, 0.6f, 0.2f, 1) };

		referee.ballRigidbody = ballBody;
		referee.game = game;
		referee.soundAndAnimation = sound;
		referee.doppelGangerTransform = doppelganger.transform;
		// The referee drives the hexagon parented to it.
		referee.hexagonTransform = hexagonReferee;

		// Ball
		ball.shadowTransform = Piece("BallShadow", null, Vector3.zero);
		ball.game = game;
		ball.referee = referee;
		ball.tutorial = tutorial;
		ball.powerUpManager = pum;
		ball.tokens = tokens;
		ball.playerMaterial = playerMaterial;
		ball.playerShootMaterial = Mat("player-shoot");
		ball.particleSystem = Particles("BallParticles");
		ball.trailRenderer = trail;
		// The bomb and remote arrow pieces start hidden.
		ball.bombTransform = Piece("BombBall", null, Vector3.zero, false);
		ball.remoteArrowTransform = Piece("RemoteArrow", null, Vector3.zero, false);
		ball.hexagonTransform = hexagonPlayer;
		ball.opponentTeam = team;

		// Tokens
		GameObject tokenPrefab = Obj("Token", prefabs, Vector3.zero, 18);
		Trigger(tokenPrefab, 0.06f);
		Rend(tokenPrefab, null);
		tokens.tokenPrefab = tokenPrefab;
		GameObject tokenHexagon = Obj("TokenHexagon", prefabs, Vector3.zero);
		Rend(tokenHexagon, null);
		tokens.tokenHexagon = tokenHexagon;
		tokens.ballRigidbody = ballBody;
		tokens.soundAndAnimation = sound;
		tokens.particleSystem = Particles("TokenParticles");
		tokens.guiScript = gui;

		// Power-ups, in the order of their type
		Transform powerUps = Obj("PowerUps", null, Vector3.zero).transform;
		Laser laser = Effect<Laser>(powerUps, "LASER");
		laser.laserRenderer = Rend(Obj("LaserBeam", null, Vector3.zero), null, false);
		laser.runningTime = 5;
		Stop stop = Effect<Stop>(powerUps, "STOP");
		Ice ice = Effect<Ice>(powerUps, "ICE");
		ice.iceField = Piece("IceField", null, Vector3.zero, false);
		ice.runningTime = 4;
		Trophy trophy = Effect<Trophy>(powerUps, "TROPHY");
		// The trophy cup waits hidden at x = 300.
		trophy.trophyTransform = Piece("TrophyCup", null, new Vector3(300, 0, 0), false);
		trophy.particleSystem = Particles("TrophyParticles");
		trophy.runningTime = 5;
		Bomb bomb = Effect<Bomb>(powerUps, "BOMB");
		bomb.particleSystem = Particles("BombParticles");
		// REMOTE and WORMHOLE are held only as PowerUp, since only runningTime is set on them.
		PowerUp remote = Effect<Remote>(powerUps, "REMOTE");
		remote.runningTime = 4;
		Reinforcements reinforcements = Effect<Reinforcements>(powerUps, "REINFORCEMENTS");
		// The four soldiers share the player layer but carry the soldier tag, so Program.Kind
		// prints them without a prefix. They wait hidden at x = 300 with the player material.
		reinforcements.soldierTransform = Many(4, i => {
			GameObject soldier = Obj("Soldier" + i, null, new Vector3(300, 0, 0), 9);
			soldier.tag = "soldier";
			Trigger(soldier, 0.06f);
			Rend(soldier, playerMaterial, false);
			return soldier.transform;
		});
		reinforcements.runningTime = 10;
		Doppelganger dop = Effect<Doppelganger>(powerUps, "DOPPELGANGER");
		dop.doppelgangerRenderer = doppelgangerRenderer;
		dop.doppelgangerMaterial = Mat("doppelganger");
		dop.runningTime = 6;
		Acid acid = Effect<Acid>(powerUps, "ACID");
		acid.acidShader = Shader("acid");
		acid.runningTime = 1.5f;
		Catapult catapult = Effect<Catapult>(powerUps, "CATAPULT");
		// Both catapult pieces are shown but parked at -200.
		catapult.catapult = Piece("CatapultClosed", null, new Vector3(-200, -200, -200));
		catapult.catapultOpen = Piece("CatapultOpen", null, new Vector3(-200, -200, -200));
		catapult.runningTime = 10;
		PowerUp wormhole = Effect<Wormhole>(powerUps, "WORMHOLE");
		wormhole.runningTime = 1.5f;
		Order order = Effect<Order>(powerUps, "ORDER");
		order.standardLines = Tex("lines-standard");
		order.orderedLines = Tex("lines-ordered");
		order.fieldMaterial = fieldMaterial;
		Forest forest = Effect<Forest>(powerUps, "FOREST");
		// The eight trees use layer 16, with a slightly smaller 0.05 trigger, and wait at x = 450.
		forest.treeTransform = Many(8, i => {
			GameObject tree = Obj("Tree" + i, null, new Vector3(450, 0, 0), 16);
			Trigger(tree, 0.05f);
			Rend(tree, null);
			return tree.transform;
		});
		forest.runningTime = 5;
		// The position in this array becomes each effect's type, from LASER 0 to FOREST 12.
		// Reordering it renumbers every type.
		PowerUp[] all = { laser, stop, ice, trophy, bomb, remote, reinforcements, dop, acid, catapult, wormhole, order, forest };
		for (int i = 0; i < all.Length; i++) all[i].type = i;

		pum.powerUp = all;
		pum.game = game;
		// The power-up circle is parked at (100, 50, 0).
		pum.powerupCircle = Piece("PowerUpCircle", null, new Vector3(100, 50, 0));
		pum.ballRigidbody = ballBody;
		pum.soundAndAnimation = sound;
		pum.opponentTeam = team;
		pum.powerUpText = Text("PowerUpText", null, 0.5f, 0.75f, "", 28);
		pum.powerUpText.enabled = false;
		pum.magicRenderer = Rend(Obj("Magic", null, Vector3.zero), null, false);
		pum.particleSystem = Particles("PowerUpParticles");
		pum.ball = ball;
		// Besides the array, the manager gets LASER and CATAPULT through fields of their own
		// types.
		pum.laser = laser;
		pum.catapult = catapult;

		// Tutorial
		tutorial.tutorialText = Text("TutorialText", null, 0.5f, 0.85f, "", 28);
		tutorial.infoTexture = Button("TutorialInfo", null, 0.5f, 0.75f, 0.1f, 0.1f);
		// The tutorial cross is parked at x = 190.
		tutorial.tutorialCross = Piece("TutorialCross", null, new Vector3(190, 0, 0));
		tutorial.game = game;
		tutorial.opponentTeam = team;
		tutorial.referee = referee;
		tutorial.powerUpManager = pum;
		// The tutorial arrow waits under the inactive root as a prefab.
		GameObject arrow = Obj("TutorialArrow", prefabs, Vector3.zero);
		Rend(arrow, null);
		tutorial.tutorialArrowPrefab = arrow;
		return s;
	}
}
