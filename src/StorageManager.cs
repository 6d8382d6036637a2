/*
 * GameManager's static constructor calls Load, which copies each stored key into GameManager,
 * SoundManager, QualitySettings and both localizations. A missing key falls back to the current
 * value, zero or false. Each setter writes one PlayerPrefs key and applies the value at once, and
 * SavePlayersState writes the stroke table. Save calls PlayerPrefs.Save to write the pending keys
 * out.
 */
using UnityEngine;

/// <summary>
/// Stored settings and progress on PlayerPrefs. Each setter stores its value and hands it to the
/// part of the game that reads it; Save writes the stored values out, Load reads them all back.
/// </summary>
public static class StorageManager
{
	public static void Load()
	{
		GameManager.rated = PlayerPrefs.GetInt("Rated", 0) == 1;
		GameManager.levelsCompleted = PlayerPrefs.GetInt("LevelsCompleted", 0);
		GameManager.course = PlayerPrefs.GetInt("Course", 0);
		GameManager.hole = PlayerPrefs.GetInt("Hole", 0);
		// Without the key, the field keeps its initializer, 0.5.
		GameManager.controlSensitivity = PlayerPrefs.GetFloat("ControlSensitivity", GameManager.controlSensitivity);
		GameManager.controlLeftHanded = PlayerPrefs.GetInt("ControlLeftHanded", 0) == 1;
		SoundManager.SetVolumeSFX(PlayerPrefs.GetFloat("SfxVolume", SoundManager.GetVolumeSFX()));
		SoundManager.SetVolumeMusic(PlayerPrefs.GetFloat("MusicVolume", SoundManager.GetVolumeMusic()));
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("QualityLevel", QualitySettings.GetQualityLevel()));
		// Without a stored language, each localization keeps its own default.
		if (PlayerPrefs.HasKey("Language")) {
			SetLanguage(PlayerPrefs.GetString("Language"));
		}
		// One key per player and hole: 4 players × 9 holes gives 36 keys.
		for (int i = 0; i < GameManager.players.Length; i++) {
			int[] strokes = GameManager.players[i].Strokes;
			for (int h = 0; h < strokes.Length; h++)
				strokes[h] = PlayerPrefs.GetInt(PlayerStrokesKey(i, h), 0);
		}
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Keeps every player's strokes of the tournament, one key per player and hole.
	/// </summary>
	public static void SavePlayersState()
	{
		for (int i = 0; i < GameManager.players.Length; i++) {
			int[] strokes = GameManager.players[i].Strokes;
			for (int h = 0; h < strokes.Length; h++)
				PlayerPrefs.SetInt(PlayerStrokesKey(i, h), strokes[h]);
		}
	}

	public static void SetRated(bool rated)
	{
		PlayerPrefs.SetInt("Rated", rated ? 1 : 0);
		GameManager.rated = rated;
	}

	public static void SetLevelsCompleted(int levelsCompleted)
	{
		PlayerPrefs.SetInt("LevelsCompleted", levelsCompleted);
		GameManager.levelsCompleted = levelsCompleted;
	}

	public static void SetCourse(int course)
	{
		PlayerPrefs.SetInt("Course", course);
		GameManager.course = course;
	}

	public static void SetHole(int hole)
	{
		PlayerPrefs.SetInt("Hole", hole);
		GameManager.hole = hole;
	}

	public static void SetSfxVolume(float volume)
	{
		PlayerPrefs.SetFloat("SfxVolume", volume);
		SoundManager.SetVolumeSFX(volume);
	}

	public static void SetMusicVolume(float volume)
	{
		PlayerPrefs.SetFloat("MusicVolume", volume);
		SoundManager.SetVolumeMusic(volume);
	}

	public static void SetControlSensitivity(float sensitivity)
	{
		PlayerPrefs.SetFloat("ControlSensitivity", sensitivity);
		GameManager.controlSensitivity = sensitivity;
	}

	public static void SetControlLeftHanded(bool leftHanded)
	{
		PlayerPrefs.SetInt("ControlLeftHanded", leftHanded ? 1 : 0);
		GameManager.controlLeftHanded = leftHanded;
	}

	public static void SetQualityLevel(int level)
	{
		PlayerPrefs.SetInt("QualityLevel", level);
		QualitySettings.SetQualityLevel(level);
	}

	public static void SetSelectedLanguage(string language)
	{
		PlayerPrefs.SetString("Language", language);
		SetLanguage(language);
	}

	static void SetLanguage(string language)
	{
		// Both localizations are kept in step, as the game settings window does.
		Localization.instance.currentLanguage = language;
		// LocalizationManager ignores a name with no file and keeps its current language.
		LocalizationManager.instance.currentLanguage = language;
	}

	static string PlayerStrokesKey(int player, int hole)
	{
		// Player 1, hole 3 (both 0-based) gives "Player1Strokes3".
		return string.Format("Player{0}Strokes{1}", player, hole);
	}
}
