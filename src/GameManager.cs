using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's state across scenes, and the scene loads. First use loads the stored settings and
/// hooks the billing events to the two purchase flags.
/// </summary>
public static class GameManager
{
	public static GameMode gameMode = GameMode.Tournament;
	public static GameState gameState = GameState.Playing;
	public static ViewMode viewMode = ViewMode.FirstPerson;

	public static int course;
	public static int hole;
	public static int player;
	public static int premiumHole;
	public static int numberOfPlayers = 1;

	public static Player[] players = new Player[] {
		new Player("Player 1", Color.red),
		new Player("Player 2", Color.blue),
		new Player("Player 3", Color.green),
		new Player("Player 4", Color.yellow)
	};

	// Ten courses, so the editor's par index (0 to courses.Length - 1) agrees with its 10-step
	// slider. Each string holds the nine pars of a course.
	public static Course[] courses = CreateCourses(
		new string[] { "Meadow", "Dunes", "Forest", "Harbor", "Canyon", "Glacier", "Garden", "Quarry", "Island", "Summit" },
		new string[] { "233423342", "324332433", "343243325", "433524343", "354334253", "435343524", "343534425", "534435343", "445353524", "535445345" });

	public static PremiumHole[] premiumHoles = CreatePremiumHoles("3423534245");

	public static Dictionary<string, PurchasableProduct> purchasableProducts = new Dictionary<string, PurchasableProduct> {
		{ "DurableRemoveAds", new PurchasableProduct { uniqueId = "DurableRemoveAds", name = "Remove Ads", description = "Removes the ads from the game.", type = ProductType.Durable } },
		{ "DurablePremiumHoles", new PurchasableProduct { uniqueId = "DurablePremiumHoles", name = "Premium Holes", description = "Unlocks all premium holes.", type = ProductType.Durable } }
	};

	public static bool productRemoveAdsPurchased;
	public static bool productPremiumHolesPurchased;

	public static int levelsCompleted;
	public static bool rated;
	public static float controlSensitivity = 0.5f;
	public static bool controlLeftHanded;

	public static EditorData editorData;
	public static ReplayData replayData;
	public static string currentEditorFileName = string.Empty;
	public static string editorVersion = "1.0";

	static GameManager()
	{
		StorageManager.Load();
		IAPManager.OnPurchaseCompleted += delegate(string productId) { SetPurchased(productId, true); };
		IAPManager.OnPurchaseRevoked += delegate(string productId) { SetPurchased(productId, false); };
	}

	static void SetPurchased(string productId, bool purchased)
	{
		if (productId == "DurableRemoveAds") {
			productRemoveAdsPurchased = purchased;
		} else if (productId == "DurablePremiumHoles") {
			productPremiumHolesPurchased = purchased;
		}
	}

	static Course[] CreateCourses(string[] names, string[] pars)
	{
		Course[] result = new Course[names.Length];
		for (int i = 0; i < names.Length; i++) {
			int[] coursePars = new int[pars[i].Length];
			for (int j = 0; j < coursePars.Length; j++)
				coursePars[j] = pars[i][j] - '0';
			result[i] = new Course(names[i], coursePars);
		}
		return result;
	}

	static PremiumHole[] CreatePremiumHoles(string pars)
	{
		// Only the first premium hole is free; the others need the premium holes product.
		PremiumHole[] result = new PremiumHole[pars.Length];
		for (int i = 0; i < pars.Length; i++) {
			string number = (i + 1).ToString("D3");
			result[i] = new PremiumHole { id = "PremiumHole" + number, name = number, par = pars[i] - '0', unlocked = i == 0 };
		}
		return result;
	}

	public static void LoadMenu()
	{
		Application.LoadLevel("Menu");
	}

	public static void LoadEditor()
	{
		Application.LoadLevel("Editor");
	}

	/// <summary>
	/// Restart clears every player's strokes on the current hole before the Level scene loads.
	/// </summary>
	public static void LoadLevel(bool restart)
	{
		if (restart) {
			foreach (Player p in players)
				p.Strokes[hole] = 0;
		}
		Application.LoadLevel("Level");
	}

	/// <summary>
	/// Plays replayData back: its prefab name "CourseNNHoleNN" (1-based) gives course and hole.
	/// </summary>
	public static void LoadReplay()
	{
		string prefabName = replayData.PrefabName;
		course = int.Parse(prefabName.Substring(6, 2)) - 1;
		hole = int.Parse(prefabName.Substring(12, 2)) - 1;
		// A replay is one ball's strokes.
		numberOfPlayers = 1;
		player = 0;
		LoadLevel(true);
	}

	public static void LinkToApp()
	{
		Application.OpenURL("market://details?id=com.example.minigolf");
	}

	public static Course GetCurrentCourse()
	{
		return courses[course];
	}

	public static bool HasNextCourse()
	{
		return course < courses.Length - 1;
	}

	public static Player GetCurrentPlayer()
	{
		return players[player];
	}
}
