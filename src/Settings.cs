/*
 * Static player settings backed by PlayerPrefs: music and SFX flags as 0/1 ints, the highest
 * reached and selected level, an index for the match length, a packed ARGB color, one highscore
 * per match length, the tutorial step and a snapshot counter. Init must run before the getters; it
 * loads when "dataInit" exists and otherwise writes defaults. WriteData stores only some fields,
 * while highscores, snapshot count and tutorial step are written by their own setters.
 */
using UnityEngine;

public static class Settings {
	
	static int dataMusicOn = 1;
	static int dataSFXOn = 1;
	static int dataMaxLevel = 0;
	static int dataSelectedLevel = 1;
	static int dataCountSnapshots = 1;
	/// <summary>
	/// Holds an index into times and timeNames, so it must stay within 0..3.
	/// </summary>
	static int dataLevelTime = 0; // 30, 60, 120 or 300 secounds
	static int dataColor = 0;
	/// <summary>
	/// Indexed by the match-length choice, parallel to times.
	/// </summary>
	static int[] dataHighscore = new int[4]; // for different levels
	static int dataTutorialStep = 0;
	
	/// <summary>
	/// These seconds also form the highscore key suffixes, such as "dataHighscore60".
	/// </summary>
	static int[] times = new int[4] {30,60,120,300};
	static string[] timeNames = new string[4] {"30 seconds", "1 minute", "2 minutes", "5 minutes"};
	
	static bool mc = true;
	
	public static void Init () {
		if (PlayerPrefs.HasKey("dataInit")) {			
			LoadData();
		} else {
			dataMusicOn = 1;
			dataSFXOn = 1;
			dataMaxLevel = 0;
			dataSelectedLevel = 0;
			dataLevelTime = 1; //60 seconds
			dataCountSnapshots = 1;
			dataTutorialStep = 0;
			dataHighscore = new int[4];
			// Unpacked by GetColor as alpha 255, red 255, green 0, blue 0, which is opaque red.
			dataColor = -65536;
			Debug.Log ("Initializing save game.");
			WriteData();
		}	
	}
	
	static void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
		} else
			Debug.Log ("Failed to authenticate");
	}
	
	static void ProcessReportAchievement (bool success) {
		if (success) {
			Debug.Log ("Successfully reported achievement progress");
		}
		else
			Debug.Log ("Failed to report achievement");
	}
	
	static  void ProcessReportScore (bool success) {
		if (success) {
			Debug.Log ("Score reported.");
		} else {
			Debug.Log ("Score report failed.");
		}
	}
	
	static void LoadData () {
		dataMusicOn = PlayerPrefs.GetInt("dataMusicOn");
		dataSFXOn = PlayerPrefs.GetInt("dataSFXOn");
		dataSelectedLevel = PlayerPrefs.GetInt ("dataSelectedLevel");				
		dataMaxLevel = PlayerPrefs.GetInt ("dataMaxLevel");
		dataCountSnapshots = PlayerPrefs.GetInt ("dataCountSnapshots");
		dataLevelTime = PlayerPrefs.GetInt ("dataLevelTime");
		
		// An absent key gets its default value, which is also written back.
		if (PlayerPrefs.HasKey("dataColor")) {
			dataColor = PlayerPrefs.GetInt("dataColor");
		} else {
			dataColor = -65536;
			PlayerPrefs.SetInt("dataColor",dataColor);
		}
		
		for (int i=0;i<times.Length;i++) {
			dataHighscore[i] = PlayerPrefs.GetInt ("dataHighscore" + times[i]);
		}
		
		if (PlayerPrefs.HasKey("dataTutorialStep")) {
			dataTutorialStep = PlayerPrefs.GetInt("dataTutorialStep");
		} else {
			dataTutorialStep = 0;
			PlayerPrefs.SetInt("dataTutorialStep",dataTutorialStep);
		}

		Debug.Log ("Extisting data loaded. Max level " + dataMaxLevel + ". Current level: " + dataSelectedLevel);
	}
		
	static void WriteData() {
		PlayerPrefs.SetInt("dataInit",1);
		PlayerPrefs.SetInt("dataMusicOn", dataMusicOn);
		PlayerPrefs.SetInt("dataSFXOn", dataSFXOn);
		PlayerPrefs.SetInt("dataMaxLevel", dataMaxLevel);
		PlayerPrefs.SetInt("dataSelectedLevel", dataSelectedLevel);
		PlayerPrefs.SetInt("dataLevelTime", dataLevelTime);
		PlayerPrefs.SetInt("dataColor",dataColor);
	}

	
	public static bool WinLevel (int level) {				
		Debug.Log("Reporting difficulty" + (level+1));
		if (level == 9) {
			Debug.Log("Reporting difficulty x");
		}
		// Unlocks only when level >= dataMaxLevel; the max and selected levels become the next
		// level, capped at 10 (max 3, winning level 3, gives 4).
		if (level > dataMaxLevel-1) {
			dataMaxLevel = Mathf.Min(level + 1, 10);
			dataSelectedLevel = Mathf.Min(level +1, 10);
			WriteData();
			return true;
		}
		return false;
	}
	
	public static int GetLevelTimeType () {
		return dataLevelTime;	
	}
	
	public static int GetLevelTime () {
		return times[dataLevelTime];
	}
	
	public static Color GetColor() {
		// The color is packed as ARGB, 8 bits each, with alpha in the top byte; each channel is
		// shifted down and masked.
		int blue = (dataColor & 255);
        int green = ((dataColor >> 8) & 255);
        int red = ((dataColor >> 16) & 255);
        int alpha = ((dataColor >> 24) & 255);
		return new Color(red / 255f, green / 255f, blue / 255f, alpha / 255f);
		
	}
	
	public static void SetColor (Color c) {
		// Inverse of GetColor, with each channel truncated to 0..255. With alpha 255 the sum wraps
		// to a negative int, which GetColor's shifts and masks still decode.
		dataColor = (int) (c.a * 255) * (1<<24) + (int) (c.r * 255) * (1<<16) + (int) (c.g * 255) * (1<<8) + (int) (c.b*255);

		Debug.Log("New Color: " + dataColor);
		PlayerPrefs.SetInt ("dataColor", dataColor);		
	}
	
	public static int ToggleLevelTime () {
		dataLevelTime++;
		// Cycles through 0, 1, 2, 3 and back to 0.
		if (dataLevelTime > 3) {
			dataLevelTime = 0;
		}
		WriteData();
		return dataLevelTime;
	}
	
	public static void ReportPerfectGame () {
		Debug.Log("Perfect game");
	}
	
	public static int GetSnapshotCount () {
		// Returns the count from before the increment and saves the new value at once.
		dataCountSnapshots++;
		PlayerPrefs.SetInt("dataCountSnapshots",dataCountSnapshots);
		return dataCountSnapshots - 1;
	}
	
	public static bool ToggleMusicOn () {
		dataMusicOn = (dataMusicOn==0)?1:0;
		WriteData();
		return (dataMusicOn == 0)?false:true;
	}
	
	public static bool ToggleSFXOn () {
		dataSFXOn = (dataSFXOn==0)?1:0;
		WriteData();
		return (dataSFXOn == 0)?false:true;
	}


	public static bool ToggleMusicAndSFX () {
		// If either sound flag is on, both are turned off; only when both are off are both turned
		// on.
		if (dataSFXOn == 1 || dataMusicOn == 1) {
			dataSFXOn = dataMusicOn = 0;
			WriteData();
			return false;
		} else {
			dataSFXOn = dataMusicOn = 1;
			WriteData();
			return true;
		}
	}
	

	public static int ReportScore (int newHighscore) {
		// A new best for the current match length is stored under its time-suffixed key and
		// returns 1; a tie or lower score returns 0.
		if (newHighscore>dataHighscore[dataLevelTime]) {
			dataHighscore[dataLevelTime] = newHighscore;
			PlayerPrefs.SetInt ("dataHighscore"+times[dataLevelTime], newHighscore);			
			return 1;
		}				
		return 0;
	}
	
	public static int GetHighscore () {
		return dataHighscore[dataLevelTime];	
	}
	
	public static string GetTimename() {
		return timeNames[dataLevelTime];
	}
	
	public static int GetMaxLevel () {
		return dataMaxLevel;
	}
	
	public static void Reset () {
		// Deletes every PlayerPrefs key, and Init then writes fresh defaults because "dataInit" is
		// gone.
		PlayerPrefs.DeleteAll();
		Debug.Log ("Reset data.");
		Init();
	}

	
	public static int GetLevel () {
		return dataSelectedLevel;
	}
	
	public static int GetTutorial () {
		return dataTutorialStep;
	}
	
	public static bool GetMusicOn() {
		return (dataMusicOn==1)?true:false;
	}
	
	public static bool GetMC () {
		return mc;	
	}
	
	public static bool GetSFXOn () {		
		return (dataSFXOn==1)?true:false;
	}
	
	public static void SelectLevel (int l) {
		dataSelectedLevel = l;
		PlayerPrefs.SetInt("dataSelectedLevel",dataSelectedLevel);
	}

	public static void NextTutorialStep (int step) {
		dataTutorialStep = step;
		PlayerPrefs.SetInt("dataTutorialStep",dataTutorialStep);
	}
}
