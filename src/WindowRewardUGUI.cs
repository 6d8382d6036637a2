/*
 * Reward window that records a screen view when shown and goes back when the get-reward button is
 * clicked.
 */
using UnityEngine;

public class WindowRewardUGUI : NavigationElement {
	public static readonly string Tag = "WindowReward";
	public GameObject panelShowVideo;
	public GameObject panelGetReward;

    public override void OnNavigatedTo(params object[] args) {
        AndroidGoogleAnalytics.Instance.SendView("Reward");
    }

    public void OnGetRewardClick() {
        GoBack();
    }
}
