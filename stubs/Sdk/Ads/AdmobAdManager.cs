// Stand-in for the ad network behind the game's IAdManager (interstitials, reward videos and the
// offer wall), written from the game's calls. No ad is fetched: a Load call makes the ad ready,
// showing it prints what would be shown and uses it up; a reward video is always watched to the
// end, and an opened offer wall credits one completed offer, reported by RefreshCoinRewards.
// With noFill set (the environment setting ADS_NO_FILL=1) the network has no ad to give: every
// load fails.
using System;
using UnityEngine;

public class AdmobAdManager : IAdManager
{
	static AdmobAdManager instance;

	public int rewardVideoCoins = 5;
	public int offerWallCoins = 50;
	public bool noFill = Environment.GetEnvironmentVariable("ADS_NO_FILL") == "1";

	bool interstitialLoaded;
	bool rewardVideoLoaded;
	bool offerWallLoaded;
	int offerWallCoinsPending;

	public static AdmobAdManager Instance
	{
		get
		{
			if (instance == null)
				instance = new AdmobAdManager();
			return instance;
		}
	}

	public void Initialize()
	{
		Debug.Log("Ads: initialized");
	}

	public void LoadInterstitial()
	{
		interstitialLoaded = !noFill;
		Debug.Log(noFill ? "Ads: no interstitial to load" : "Ads: interstitial loaded");
	}

	public bool IsLoadedInterstitial()
	{
		return interstitialLoaded;
	}

	// Once the shown ad is closed the next one is requested, so one is ready again.
	public bool LaunchInterstitial()
	{
		if (!interstitialLoaded)
			return false;
		Debug.Log("Ads: interstitial shown and closed");
		LoadInterstitial();
		return true;
	}

	public void LoadRewardVideo(Action<bool> result = null)
	{
		rewardVideoLoaded = !noFill;
		Debug.Log(noFill ? "Ads: no reward video to load" : "Ads: reward video loaded");
		if (result != null)
			result(rewardVideoLoaded);
	}

	public bool IsRewardVideoLoaded()
	{
		return rewardVideoLoaded;
	}

	public void ShowRewardVideo(Action<AdvertManager.VideoFinishedResult, int> result = null)
	{
		if (!rewardVideoLoaded)
		{
			Debug.Log("Ads: no reward video loaded");
			if (result != null)
				result(AdvertManager.VideoFinishedResult.NotLoaded, 0);
			return;
		}
		rewardVideoLoaded = false;
		Debug.Log("Ads: reward video shown and watched to the end, reward " + rewardVideoCoins);
		if (result != null)
			result(AdvertManager.VideoFinishedResult.Completed, rewardVideoCoins);
	}

	public void LoadOfferWall(Action<bool> result = null)
	{
		offerWallLoaded = !noFill;
		Debug.Log(noFill ? "Ads: no offer wall to load" : "Ads: offer wall loaded");
		if (result != null)
			result(offerWallLoaded);
	}

	public bool IsOfferWallLoaded()
	{
		return offerWallLoaded;
	}

	public bool LaunchOfferWall(string currencyName)
	{
		if (!offerWallLoaded)
			return false;
		Debug.Log("Ads: offer wall shown, one offer completed for " + offerWallCoins + " " + currencyName);
		offerWallCoinsPending += offerWallCoins;
		return true;
	}

	// Reports the coins credited since the last call, when there are any.
	public void RefreshCoinRewards(Action<int> result = null)
	{
		if (offerWallCoinsPending <= 0)
			return;
		int coins = offerWallCoinsPending;
		offerWallCoinsPending = 0;
		Debug.Log("Ads: offer wall credited " + coins);
		if (result != null)
			result(coins);
	}
}
