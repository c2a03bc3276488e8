// Stand-in for the ad service (UnityEngine.Advertisements and the game's AdsManager plug-in):
// nothing is shown. An ad is ready unless a test says otherwise, and a shown ad closes at once.
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		/// <summary>Stand-in only: whether an ad is ready; only a test sets it false.</summary>
		public static bool ready = true;
		public static bool isShowing;
		public static bool IsReady() => ready;
		public static void Show() => isShowing = false;
	}
}

public class AdsManager
{
	public static AdsManager instance = new AdsManager();
	/// <summary>Stand-in only: the last ad asked for, and whether the banner shows.</summary>
	public string lastRequest;
	public bool bannerShown = true;
	public string storeUrl = "market://details?id=com.example.busgame";

	public void HideBanner() => bannerShown = false;
	public void ShowAdcoloy_Interstitial() => lastRequest = "interstitial";
	public void ShowChartBoost() => lastRequest = "chartboost";
	public void ShowUnityAd() => lastRequest = "video";
	public bool CheckRewardedVideoIsAvailable() => UnityEngine.Advertisements.Advertisement.IsReady();
	public void RateUs() => Application.OpenURL(storeUrl);

	public void ShowRewardedVideo()
	{
		lastRequest = "rewarded";
		if (UnityEngine.Advertisements.Advertisement.IsReady()) UnityEngine.Advertisements.Advertisement.Show();
	}
}
