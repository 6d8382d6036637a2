using UnityEngine;

/// <summary>
/// Only reports the view; the about content has no logic here.
/// </summary>
public class WindowAbout : NavigationElement {

    public static readonly string Tag = "WindowAbout";

    public override void OnNavigatedTo(params object[] args) {
        AndroidGoogleAnalytics.Instance.SendView("About");
    }

}
