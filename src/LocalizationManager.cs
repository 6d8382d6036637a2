using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own text lookup for the uGUI windows. It reads the same language files as NGUI's
/// Localization (TextAssets in Resources named by language, lines of "Key = Value") and, unlike a
/// scene object, keeps its language across scenes.
/// </summary>
public class LocalizationManager
{
	public static readonly LocalizationManager instance = new LocalizationManager();

	private Dictionary<string, string> values = new Dictionary<string, string>();
	private string language;

	/// <summary>
	/// Setting a language loads its file; a name without a file keeps the current language.
	/// </summary>
	public string currentLanguage
	{
		get
		{
			if (language == null)
				currentLanguage = "English";
			return language;
		}
		set
		{
			TextAsset asset = Resources.Load(value) as TextAsset;
			if (asset == null)
				return;
			values.Clear();
			foreach (string line in asset.text.Split('\n')) {
				int separator = line.IndexOf('=');
				if (separator > 0)
					values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
			}
			language = value;
		}
	}

	/// <summary>
	/// The text for key in the current language, or the key itself when it has none.
	/// </summary>
	public string Get(string key)
	{
		string value;
		return currentLanguage != null && values.TryGetValue(key, out value) ? value : key;
	}
}
