/*
 * Reports a "WelcomeBonus" screen view to analytics each time this window is navigated to.
 */
using UnityEngine;

public class WindowWelcomeBonus : NavigationElement
{
    public static readonly string Tag = "WindowWelcomeBonus";

    public override void OnNavigatedTo(params object[] args)
    {
        AndroidGoogleAnalytics.Instance.SendView("WelcomeBonus");
    }
}
