// Stand-in for the ad network behind the game's IAdManager (interstitials, reward videos and the
// offer wall), written from the game's calls. No ad is fetched: a Load call makes the ad ready,
// showing it prints what would be shown and uses it up; a reward video is always watched to the
// end, and an opened offer wall credits one completed offer, reported by RefreshCoinRewards.
using System;
using UnityEngine;

public class AdmobAdManager : IAdManager
{
	static AdmobAdManager instance;

	public int rewardVideoCoins = 5;
	public int offerWallCoins = 50;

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
		interstitialLoaded = true;
		Debug.Log("Ads: interstitial loaded");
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
		rewardVideoLoaded = true;
		Debug.Log("Ads: reward video loaded");
		if (result != null)
			result(true);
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
		offerWallLoaded = true;
		Debug.Log("Ads: offer wall loaded");
		if (result != null)
			result(true);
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
