/*
 * Runs the pause window: showing it pauses the level, shows a banner ad, logs a screen view and
 * picks a random tip, and leaving it hides the ad and the shared window. Its buttons either go
 * back to the playing window or reload the level or menu. Restart and menu clicks also send an
 * analytics event naming the interrupted hole, except in editor mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.ImageEffects;

public class WindowPausedUGUI : NavigationElement {
  public static readonly string Tag = "WindowPaused";

  public GameObject windowShared;
  public LevelController level;
  public Grayscale grayscaleEffect;
  public Text textTip;
  
  private string[] tips = new string[] {
    "Tip: Press <color=#00a800ff>V</color> or <color=#00a800ff>Mouse 2</color> to change view mode while playing.",
    "Tip: You can create and play your own holes in the <color=#00a800ff>Editor</color>.",
    "Tip: You can save your best moments and play them back from the <color=#00a800ff>Replays</color> menu.",
    "Tip: You can play turn-based local multiplayer matches for up to 4 players in <color=#00a800ff>Versus</color> game mode.",
    "Tip: You can find <color=#00a800ff>shortcuts</color> on most holes by cleverly using boosters, obstacles and slopes.",
    "Tip: <color=#00a800ff>Send in</color> the holes you created in the Editor for a chance to be included in a future update."
  };
  
  public override void OnNavigatedTo(params object[] args) {
    AdMobManager.ShowBannerAd(TextAnchor.LowerCenter, GADBannerSize.BANNER);
    AndroidGoogleAnalytics.Instance.SendView("Paused");
    // The level is paused only when the game is in the Playing state, so opening this window from
    // another state does not call Pause.
    if (GameManager.gameState == GameState.Playing) {
      level.Pause();
    }
    // The integer overload of Random.Range excludes its upper bound, so the index lands between 0
    // and tips.Length - 1.
    textTip.text = tips[Random.Range(0, tips.Length)];
    windowShared.SetActive(true);    
  }
  
  public override void OnNavigatedFrom() {
    AdMobManager.HideBannerAd();
    windowShared.SetActive(false);
  }
  
  public void OnResumeClick() {
    SoundManager.PlayCappedSFX(SoundManager.Load("Swipe"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
    navigationManager.Navigate(WindowPlayingUGUI.Tag);
  }
  
  public void OnRestartClick() {
    if (GameManager.gameMode != GameMode.Editor) {
      // Course and hole are shifted by one and padded to two digits, so course 2 and hole 8 become
      // "Course03Hole09" and the event is "Holes:Course03Hole09:Interrupted:Restart".
      string courseStr = (GameManager.course + 1).ToString("D2");
      string holeStr = (GameManager.hole + 1).ToString("D2");
      string key = string.Format("Course{0}Hole{1}", courseStr, holeStr);
      GA.API.Design.NewEvent(string.Format("Holes:{0}:Interrupted:Restart", key), 1f);
    }
    SoundManager.PlayCappedSFX(SoundManager.Load("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
    // The level reload is passed true here; the menu path below calls LoadMenu instead.
    GameManager.LoadLevel(true);
  }
  
  public void OnMenuClick() {
    if (GameManager.gameMode != GameMode.Editor) {
      string courseStr = (GameManager.course + 1).ToString("D2");
      string holeStr = (GameManager.hole + 1).ToString("D2");
      string key = string.Format("Course{0}Hole{1}", courseStr, holeStr);
      GA.API.Design.NewEvent(string.Format("Holes:{0}:Interrupted:Menu", key), 1f);
    }
    SoundManager.PlayCappedSFX(SoundManager.Load("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
    GameManager.LoadMenu();
  }
}
