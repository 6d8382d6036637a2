/*
 * Runs the editor menu window, which shows ads and a shared backdrop while it is open. Its buttons
 * save, upload, play or reset the hole being edited, or leave for the config window or the main
 * menu. Save, send and play each call SaveEditorData on the controller before anything is stored,
 * uploaded or played.
 */
using UnityEngine;
using UnitySampleAssets.ImageEffects;

public class WindowEditorMenu : NavigationElement
{
	public static readonly string Tag = "WindowEditorMenu";
	
	public GameObject windowShared;
	public Grayscale grayscaleEffect;
	public EditorController editorController;

	public UIButton buttonSend;

	/// <summary>
	/// Initialize
	/// </summary>
	public override void OnNavigatedTo(params object[] args)
	{
		// Show banner ad
		AdMobManager.ShowBannerAd(TextAnchor.LowerCenter, GADBannerSize.BANNER);
		
		// Show interstitial ad
		AdMobManager.ShowInterstitialAd();
		
		// Analytics
		AndroidGoogleAnalytics.Instance.SendView("EditorMenu");

		windowShared.SetActive(true);

		// Sending is allowed only when more than two objects are placed, and this is checked again
		// after each save.
		buttonSend.isEnabled = editorController.GetObjectCount() > 2;
	}

	public override void OnNavigatedFrom()
	{
		// Hide banner ad
		AdMobManager.HideBannerAd();
		
		windowShared.SetActive(false);
	}

	public void OnBackClicked()
	{
		navigationManager.Navigate(WindowEditor.Tag);
	}

	private void OnConfigClicked()
	{
		navigationManager.Navigate(WindowEditorConfig.Tag);
	}

	public void OnNewClicked()
	{
		// The current file name and data are cleared before loading the editor, so the new session
		// is not tied to a stored file.
		GameManager.currentEditorFileName = string.Empty;
		GameManager.editorData = null;
		GameManager.LoadEditor();
	}
	
	public void OnSaveClicked()
	{
		editorController.SaveEditorData();
		editorController.SerializeEditorData();

		buttonSend.isEnabled = editorController.GetObjectCount() > 2;
	}

	public void OnMenuClicked()
	{
		GameManager.LoadMenu();
	}

	public void OnSendClicked()
	{
		editorController.SaveEditorData();
		string serializedData = FileManager.SerializeEditorData(GameManager.editorData);
		StartCoroutine(FileManager.SendEditorData("http://www.games.example/Services/SendEditorData", GameManager.currentEditorFileName, serializedData));
		// The button stays disabled after one send until a later save or a return to this window
		// enables it again.
		buttonSend.isEnabled = false;
	}
	
	public void OnPlayClicked()
	{
		editorController.SaveEditorData();
		editorController.SerializeEditorData();

		GameManager.gameMode = GameMode.Editor;
		GameManager.numberOfPlayers = 1;
		GameManager.LoadLevel(true);
	}
}
