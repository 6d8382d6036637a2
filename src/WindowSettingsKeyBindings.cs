/*
 * Logs a screen view when the key bindings window is shown.
 */
using UnityEngine;

public class WindowSettingsKeyBindings : NavigationElement {

    public static readonly string Tag = "WindowSettingsKeyBindings";

    public override void OnNavigatedTo(params object[] args) {
        AndroidGoogleAnalytics.Instance.SendView("SettingsKeyBindings");
    }

}
