// Stand-in for the AdMob ads plugin: banner shown/hidden and interstitials loaded/shown are only recorded.
using UnityEngine;

public sealed class GADBannerSize
{
	public static readonly GADBannerSize BANNER = new GADBannerSize();
}

public static class AdMobManager
{
	public static bool bannerShown;
	public static bool interstitialLoaded;
	public static int interstitialsShown;

	public static void LoadInterstitialAd() { interstitialLoaded = true; }

	/// <summary>Shows the loaded interstitial once; without one loaded nothing shows.</summary>
	public static void ShowInterstitialAd()
	{
		if (!interstitialLoaded) return;
		interstitialLoaded = false;
		interstitialsShown++;
	}

	public static void ShowBannerAd(TextAnchor anchor, GADBannerSize size) { bannerShown = true; }
	public static void HideBannerAd() { bannerShown = false; }
}
