// Stand-in for NGUI's Localization: languages are TextAssets of `Key = Value` lines; Get returns the key when missing.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>The scene's Localization, else a new GameObject "Localization" with one.</summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = (Localization)Object.FindObjectOfType(typeof(Localization));
				if (mInstance == null)
				{
					// Kept across scene loads, so the chosen language stays.
					GameObject go = new GameObject("Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	public TextAsset[] languages;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	void Awake()
	{
		LoadDefaultLanguages();
	}

	void LoadDefaultLanguages()
	{
		if (languages == null || languages.Length == 0)
		{
			List<TextAsset> found = new List<TextAsset>();
			foreach (string name in new[] { "English", "German" })
			{
				TextAsset asset = Resources.Load(name) as TextAsset;
				if (asset != null) found.Add(asset);
			}
			languages = found.ToArray();
		}
	}

	/// <summary>Name of the loaded language (the first one until set); setting it loads that language's lines.</summary>
	public string currentLanguage
	{
		get
		{
			LoadDefaultLanguages();
			if (mLanguage == null && languages.Length > 0) currentLanguage = languages[0].name;
			return mLanguage;
		}
		set
		{
			LoadDefaultLanguages();
			foreach (TextAsset asset in languages)
			{
				if (asset.name != value) continue;
				mDictionary.Clear();
				foreach (string line in asset.text.Split('\n'))
				{
					int eq = line.IndexOf('=');
					if (eq > 0) mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
				mLanguage = value;
			}
		}
	}

	public string Get(string key)
	{
		string value;
		return currentLanguage != null && mDictionary.TryGetValue(key, out value) ? value : key;
	}
}
