/*
 * Drives the Menu scene's windows through typed commands and checks what they print, the static
 * game state they change, and the files they leave in the per-test data folder. Most tests use
 * Run, which executes commands in this process and returns their joined output. Restart launches a
 * second host process on the same folder, so a test can check what a fresh start reads back from
 * stored settings. SaveHole writes a small editor hole so the file browser has entries, and Count
 * tallies output lines. Because state is static, several tests undo a purchase or a language
 * change before asserting.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Menu scene's windows (F1, F2, M1 to M7) and the shared window (M8).</summary>
public class MenuTests : HostTest
{
	/// <summary>
	/// Follows Application.persistentDataPath, which the HostTest constructor points at a new
	/// temporary folder for each test, so every file read or written here belongs to one test only.
	/// </summary>
	static string Dir => Application.persistentDataPath;

	/// <summary>The host started again as a new process on the same data folder.</summary>
	static string Restart(params string[] lines)
	{
		// Runs the test assembly again under dotnet as a separate host, with both streams
		// redirected so commands can be fed in and the printed output captured.
		var info = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
		// The child gets this test's folder, so it reads the settings and files this process
		// stored.
		info.Environment["MINIGOLF_DATA"] = Dir;
		using Process p = Process.Start(info);
		// All commands go in at once, one per line; closing stdin ends the child's input, and
		// ReadToEnd then collects everything it printed until it exits.
		p.StandardInput.Write(string.Join("\n", lines) + "\n");
		p.StandardInput.Close();
		return p.StandardOutput.ReadToEnd();
	}

	static void SaveHole(string name)
	{
		// The start piece sits at z -8 turned 180 degrees, the wide ground at x 5 and the hole
		// piece at z 8; the edit test later finds the ground at (5, 0, 0).
		var e = new List<EditorElementData> { new EditorElementData { Id = "s", Prefab = "StartGrassArc", PosZ = -8, RotY = 180 },
			new EditorElementData { Id = "w", Prefab = "GroundGrassWide", PosX = 5 }, new EditorElementData { Id = "h", Prefab = "HoleGrassArc", PosZ = 8 } };
		e.ForEach(x => x.ScaleX = x.ScaleY = x.ScaleZ = 1);
		// The file name passed in is the name the browser lists under labelName.
		FileManager.SaveToFile("EditorData", name, FileManager.SerializeEditorData(new EditorData { EditorVersion = "1.0", DisplayName = "W", Description = "", Par = 3, Elements = e, Connections = new() }));
	}

	/// <summary>
	/// Counts matching lines, not occurrences, so a line holding the part twice counts once.
	/// </summary>
	static int Count(string text, string part) => text.Split('\n').Count(l => l.Contains(part));

	[Fact]
	public void FileBrowserListsPagesOfFiveOrSaysTheFolderIsEmpty()
	{
		Assert.Contains("labelLoading: This folder is empty.", Run("open WindowFileBrowser true", "show"));
		// Six holes is one more than a page of five, so the second page should list exactly one.
		for (int i = 0; i < 6; i++) SaveHole("Hole_" + i + ".json");

		string page1 = Run("open WindowFileBrowser true", "show"), page2 = Run("click OnNextClicked", "show");
		// The false argument opens the replay browser, which stays empty because only editor holes
		// were saved.
		string replays = Run("open WindowFileBrowser false", "show");

		Assert.Equal((5, 5, 1), (Count(page1, "labelName: Hole_"), Count(page1, "labelDate: "), Count(page2, "labelName: Hole_")));
		Assert.Contains("buttonPrev: enabled", page2);
		Assert.Contains("labelHeader: Replays", replays);
		Assert.Contains("This folder is empty.", replays);
	}

	[Fact]
	public void FileBrowserDeletesEditsPlaysAndMakesNewHoles()
	{
		SaveHole("Hole_a.json");
		SaveHole("Hole_b.json");

		// The delete click names no file, so which hole goes is not assumed; the survivor is read
		// from disk instead.
		string list = Run("open WindowFileBrowser true", "click OnDeleteClicked", "show");
		// Assert.Single fails unless exactly one file is left, and its name must be the one still
		// listed.
		string kept = Path.GetFileName(Assert.Single(Directory.GetFiles(Path.Combine(Dir, "EditorData"))));
		Assert.Equal(1, Count(list, "labelName: Hole_"));
		Assert.Contains("labelName: " + kept, list);

		// Editing loads the surviving hole into the Editor scene, where the wide ground saved at x
		// 5 shows at (5, 0, 0).
		Assert.Contains("position: (5, 0, 0)", Run("click OnEditClicked", "show GroundGrassWide"));
		Assert.Equal(("Editor", kept), (Sim.currentScene, GameManager.currentEditorFileName));
		// Playing from the browser builds the hole as clones in the Level scene, with the game
		// mode set to Editor.
		Assert.Contains("GroundGrassWide(Clone): active", Run("call GameManager.LoadMenu", "open WindowFileBrowser true", "click OnPlayClicked", "show GroundGrassWide(Clone)"));
		Assert.Equal(("Level", GameMode.Editor), (Sim.currentScene, GameManager.gameMode));

		Run("call GameManager.LoadMenu", "open WindowFileBrowser true", "click OnNewClicked");
		// New opens the Editor with no file name and no loaded data.
		Assert.Equal(("Editor", "", null), (Sim.currentScene, GameManager.currentEditorFileName, GameManager.editorData));
	}

	[Fact]
	public void PremiumHolesStepSwapThePreviewAndStartOnlyUnlockedOnes()
	{
		var asked = new List<string>();
		// Collects the product id of each failed purchase; the handler is removed again right
		// after so later tests don't feed this list.
		IAPManager.OnPurchaseFailed += asked.Add;
		string second = Run("open WindowPremiumHoles", "click OnNextHole", "show", "show PremiumHole002");
		// A slider value of 1 moves to the last hole, 010, which is locked, so Start is refused as
		// disabled and Unlock All asks for a purchase that fails here.
		string last = Run("set sliderHole.sliderValue 1", "show", "show PremiumHole010", "click OnStartClick", "click OnUnlockAllClick", "show");
		IAPManager.OnPurchaseFailed -= asked.Add;
		// Neither a typed command nor a line in the stored settings completes the purchase.
		Assert.Contains("error: a purchase can't be completed from the host", Run("call IAPManager.CompletePurchase DurablePremiumHoles", "set GameManager.productPremiumHolesPurchased true"));
		// Writes the purchased flag straight into the stored settings; the restarted host still
		// shows Unlock All enabled, so that flag alone is not taken as a purchase.
		PlayerPrefs.SetInt("ProductPremiumHolesPurchased", 1);
		PlayerPrefs.Save();
		Assert.Contains("buttonUnlockAll: enabled", Restart("open WindowPremiumHoles", "show"));

		Assert.Contains("panelLock: active", second);
		Assert.Contains("PremiumHole002: active", second);
		Assert.Contains("PremiumHole010: active", last);
		Assert.Contains("error: buttonStart is disabled", last);
		// Every refused step left the Menu scene open, only one purchase was asked for, and the
		// premium flag stayed false.
		Assert.Equal(("Menu", "DurablePremiumHoles", false), (Sim.currentScene, asked.Single(), GameManager.productPremiumHolesPurchased));

		// Hole 001 at slider value 0 is not locked, so Start loads it once the mode is Premium.
		Run("set sliderHole.sliderValue 0", "set GameManager.gameMode Premium", "click OnStartClick");
		Assert.Contains("labelCourse: Premium 001", Run("show", "show PremiumHole001(Clone)"));
	}

	[Fact]
	public void PremiumHolesReopenAtTheFirstHoleUnlockOnPurchaseAndRestoreTheCoursePreview()
	{
		// Two steps forward, then another window and back: the premium window reopens at slider 0
		// and hole 001.
		string again = Run("open WindowPremiumHoles", "click OnNextHole", "click OnNextHole", "open WindowAbout", "open WindowPremiumHoles", "show");
		Assert.Contains("sliderHole: 0\nlabelHole: 001", again);

		// The purchase is revoked right after the output is captured, so the unlocked state
		// doesn't carry into later tests.
		IAPManager.CompletePurchase("DurablePremiumHoles");
		string bought = Run("set sliderHole.sliderValue 1", "show");
		IAPManager.RevokePurchase("DurablePremiumHoles");
		Assert.Contains("buttonUnlockAll: disabled\nbuttonStart: enabled\npanelLock: inactive", bought);

		// Leaving the premium window brings back the preview object of the current course.
		string course = GameManager.GetCurrentCourse().GetPrefabName();
		Assert.Contains(course + ": active", Run("open WindowAbout", "show " + course));
	}

	[Fact]
	public void AudioSettingsApplyLiveMuteAtZeroAndAreReadBackOnTheNextStart()
	{
		// A music value of 0.4 shows as 40, and sfx at 0 mutes the effects rather than only
		// lowering them.
		Assert.Contains("labelMusic: 40", Run("open WindowSettingsAudio", "set sliderSfx.sliderValue 0", "set sliderMusic.sliderValue 0.4", "show"));
		Assert.Equal((true, 0.4f), (SoundManager.IsSFXMuted(), SoundManager.GetVolumeMusic()));
		Run("open WindowAbout");

		// The new process shows sfx 0 and music 0.4, so both values were stored by the time it
		// started.
		string next = Restart("open WindowSettingsAudio", "show");
		// Puts both sliders back to 1 in this process so effects are unmuted for the next
		// assertion.
		Run("open WindowSettingsAudio", "set sliderSfx.sliderValue 1", "set sliderMusic.sliderValue 1", "open WindowAbout");
		Assert.False(SoundManager.IsSFXMuted());
		Assert.Contains("sliderSfx: 0\nsliderMusic: 0.4", next);
	}

	[Fact]
	public void ControlSettingsAreStoredOnLeavingAndKeyBindingsOpen()
	{
		// Opening the key bindings window leaves the controls window, which stores both values.
		string bindings = Run("open WindowSettingsControls", "set sliderSensitivity.sliderValue 0.8", "set checkboxLeftHanded.isChecked true", "click OnKeyBindingsClick", "show");
		Assert.Equal((0.8f, true), (GameManager.controlSensitivity, GameManager.controlLeftHanded));
		string next = Restart("open WindowSettingsControls", "show");

		Assert.Contains("window: WindowSettingsKeyBindings", bindings);
		// The stored sensitivity of 0.8 is shown as 80 on the next start.
		Assert.Contains("labelSensitivity: 80\ncheckboxLeftHanded: checked", next);
	}

	[Fact]
	public void GameSettingsApplyAtOnceRevertOnLeavingAndKeepWhatWasSaved()
	{
		int quality = QualitySettings.GetQualityLevel();
		// English comes first in the language list, so the previous-language button is disabled.
		Assert.Contains("buttonPrevLanguage is disabled", Run("open WindowSettingsGame", "click OnPrevLanguage"));
		Run("click OnNextQuality", "click OnNextLanguage");
		// Both changes apply at once: quality one level up and German as the language.
		Assert.Equal((quality + 1, "German"), (QualitySettings.GetQualityLevel(), LocalizationManager.instance.currentLanguage));
		Run("open WindowAbout");
		// Leaving without Save puts quality and language back to their values on entry.
		Assert.Equal((quality, "English"), (QualitySettings.GetQualityLevel(), Localization.instance.currentLanguage));

		// Saved on one visit; a later visit that leaves without Save falls back to it.
		Run("open WindowSettingsGame", "click OnNextLanguage", "click OnSaveClick", "open WindowSettingsGame", "click OnNextQuality", "open WindowAbout");
		// The restarted host shows the saved German as Deutsch.
		string next = Restart("open WindowSettingsGame", "show");
		(int, string) kept = (QualitySettings.GetQualityLevel(), Localization.instance.currentLanguage);
		// Resets the stored language after reading it, so later tests start in English.
		StorageManager.SetSelectedLanguage("English");

		// Quality is back at its starting level because the second visit left unsaved, while
		// German holds from the first visit's Save.
		Assert.Equal((quality, "German"), kept);
		Assert.Contains("labelLanguage: Deutsch", next);
	}

	[Fact]
	public void RateAndReviewLaterNeverAndRate()
	{
		// Later closes back to the About window without marking the game rated.
		Assert.Contains("window: WindowAbout", Run("open WindowAbout", "open WindowRateAndReview", "click OnLaterClick", "show"));
		Assert.False(GameManager.rated);
		Run("open WindowRateAndReview", "click OnNeverClick");
		Assert.True(GameManager.rated);
		// Never marks it rated and stores Rated as 1 in the PlayerPrefs file in the data folder.
		Assert.Contains("Rated\t1", File.ReadAllText(Path.Combine(Dir, "PlayerPrefs.txt")));

		// Clears the rated flag so the Rate button can be checked: it opens the store page and
		// marks the game rated.
		StorageManager.SetRated(false);
		Assert.Contains("opened: market://details?id=com.example.minigolf", Run("open WindowRateAndReview", "click OnRateClick"));
		Assert.True(GameManager.rated);
	}

	[Fact]
	public void RewardClosesOnCollect()
	{
		// Collecting the reward closes the window back to the one open before it.
		Assert.Contains("window: WindowAbout", Run("open WindowAbout", "open WindowReward", "click OnGetRewardClick", "show"));
	}

	[Fact]
	public void WelcomeBonusAndAboutOpenAndReportTheirViews()
	{
		Assert.Contains("window: WindowWelcomeBonus", Run("open WindowWelcomeBonus", "show"));
		Run("open WindowAbout");
		// Each window opened logs a view named without its Window prefix, in opening order.
		Assert.Equal(new[] { "WelcomeBonus", "About" }, AndroidGoogleAnalytics.Instance.views.TakeLast(2));
	}

	[Fact]
	public void SharedWindowRemovesAdsOnlyWhenPaidRatesAndOpensAbout()
	{
		// Escape during a loaded level brings up the shared window.
		Run("call GameManager.LoadLevel true", "key Escape");
		// Cleared so that the last played clip is the one this click caused.
		SoundManager.playedClips.Clear();
		string unpaid = Run("click OnRemoveAdsClick WindowShared", "show");
		// Without the purchase the Remove Ads click plays the Error clip and the flag stays false.
		Assert.Equal(("Error", false), (SoundManager.playedClips.Last(), GameManager.productRemoveAdsPurchased));
		Assert.Contains("buttonRemoveAds: active", unpaid);

		IAPManager.CompletePurchase("DurableRemoveAds");
		// After the purchase the button is hidden, so the click is refused with an error and the
		// flag stays true.
		string paid = Run("show", "click OnRemoveAdsClick WindowShared");
		Assert.True(GameManager.productRemoveAdsPurchased);
		IAPManager.RevokePurchase("DurableRemoveAds");
		Assert.Contains("buttonRemoveAds: inactive", paid);
		Assert.Contains("error: buttonRemoveAds is hidden", paid);

		Run("click OnRateClick WindowShared", "click OnAboutClick WindowShared");
		// Rate opens exactly one URL, and About then switches to the About window.
		Assert.Single(Sim.openedUrls);
		Assert.Contains("window: WindowAbout", Run("show"));
	}
}
