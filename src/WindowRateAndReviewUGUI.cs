/// <summary>
/// Rating prompt dialog that records a screen view when shown. Later just closes it. Never and Rate
/// both mark the game as rated in storage and save before closing, and Rate then calls
/// GameManager.LinkToApp.
/// </summary>
public class WindowRateAndReviewUGUI : NavigationElement {
	public static readonly string Tag = "WindowRateAndReview";

    public override void OnNavigatedTo(params object[] args) {
        AndroidGoogleAnalytics.Instance.SendView("RateAndReview");
    }

    public void OnLaterClick() {
		SoundManager.PlayCappedSFX (SoundManager.Load ("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, UnityEngine.Vector3.zero);
        GoBack();
    }

    public void OnNeverClick() {
		SoundManager.PlayCappedSFX (SoundManager.Load ("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, UnityEngine.Vector3.zero);
        StorageManager.SetRated(true);
        StorageManager.Save();
        GoBack();
    }

    public void OnRateClick() {
		SoundManager.PlayCappedSFX (SoundManager.Load ("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, UnityEngine.Vector3.zero);
        StorageManager.SetRated(true);
        StorageManager.Save();
        GoBack();

        GameManager.LinkToApp();
    }
}
