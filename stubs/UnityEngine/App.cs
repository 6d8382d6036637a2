// Stand-in for the Unity engine's Time, Input, Application, PlayerPrefs, QualitySettings, TouchScreenKeyboard and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static float fixedTime;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	// Read by the game; driven by Sim.PressKey, HoldKey, SetButton and SetAxis.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetButton(string name) => buttons.Contains(name);
		public static bool GetButtonDown(string name) => buttonsDown.Contains(name);
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool touchSupported { get; set; }
		public static bool mousePresent { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get; set; }

		internal static void Clear() { held.Clear(); down.Clear(); releaseNext.Clear(); buttons.Clear(); buttonsDown.Clear(); axes.Clear(); }
		internal static void EndFrame()
		{
			down.Clear(); buttonsDown.Clear();
			foreach (KeyCode k in releaseNext) held.Remove(k);
			releaseNext.Clear();
		}
	}

	public static class Application
	{
		/// <summary>
		/// Unity's persistentDataPath is read-only and chosen per platform; this stub makes it
		/// settable and defaults it to a Saved folder under the working directory.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Saved");
		// The scene loads at the end of the current frame.
		public static void LoadLevel(string name) => Sim.pendingScene = name;
		/// <summary>
		/// Unity opens the URL in the system browser; this stub only adds it to Sim.openedUrls.
		/// </summary>
		public static void OpenURL(string url) => Sim.openedUrls.Add(url);
	}

	// Values live in memory; Save writes them to <persistentDataPath>/PlayerPrefs.txt, read back on first use of a path.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, object> Data
		{
			get
			{
				if (loadedFrom == FilePath) return data;
				loadedFrom = FilePath;
				data = new Dictionary<string, object>();
				if (File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						data[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return data;
			}
		}
		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Data[key] = value;
		public static void SetFloat(string key, float value) => Data[key] = value;
		public static void SetString(string key, string value) => Data[key] = value;
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Data.Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
				Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}
	}

	public static class QualitySettings
	{
		/// <summary>
		/// The six names and the starting level 3 are fixed here; in Unity both come from the
		/// project's quality settings.
		/// </summary>
		static int level = 3;
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => level;
		/// <summary>
		/// applyExpensiveChanges is ignored in this stub.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad }

	// The open keyboard receives Sim.TypeText.
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;
		public string text { get; set; }
		public bool active { get; set; }
		/// <summary>
		/// No on-screen keyboard appears in this stub and keyboardType is ignored; opening one
		/// marks the previous keyboard inactive.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			if (current != null) current.active = false;
			return current = new TouchScreenKeyboard { text = text, active = true };
		}
	}

	// Done at once. A form goes to the game's UploadService stand-in; nothing goes out on the network.
	public class WWW
	{
		public WWW(string url, WWWForm form) { UploadService.Receive(form); }
	}

	public class WWWForm
	{
		// Read by UploadService: each binary field's bytes and file name.
		public readonly List<(byte[] data, string fileName)> binaryData = new List<(byte[], string)>();
		/// <summary>
		/// fieldName and mimeType are dropped here.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => binaryData.Add((contents, fileName));
	}
}
