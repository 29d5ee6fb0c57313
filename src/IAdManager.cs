/*
 * Interface for an ad backend that covers reward videos, an offer wall and interstitials, each
 * with load, readiness and show calls. Every callback parameter defaults to null, so callers may
 * leave it out.
 */
using System;

public interface IAdManager
{
    void Initialize();
    void LoadRewardVideo(Action<bool> result = null);
    bool IsRewardVideoLoaded();
    void ShowRewardVideo(Action<AdvertManager.VideoFinishedResult, int> result = null);
    void LoadOfferWall(Action<bool> result = null);
    bool IsOfferWallLoaded();
    bool LaunchOfferWall(string currencyName);
    void RefreshCoinRewards(Action<int> result = null);
    bool IsLoadedInterstitial();
    void LoadInterstitial();
    bool LaunchInterstitial();
}
