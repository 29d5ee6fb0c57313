/*
 * Gates every ad operation behind the same checks: platform S2, the config flag
 * noAdsNoRateNoMoreGames and, for interstitials, the purchased and bonus remove-ads states in
 * SaveManager. When any check holds, the operation returns false, does nothing or reports
 * Dismissed. One persistent instance is reached through Instance, which clones a Resources prefab
 * and initialises it on first use. Initialize routes offer wall credits to
 * OfferwallAdCreditedEvent and asks the interstitial manager to load. OnBallKilled counts deaths
 * in PlayerPrefs and launches a delayed interstitial once the configured count is reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvertManager : MonoBehaviour
{
    /// <summary>
    /// These static settings are filled in by PluginLoader at startup, except on S2, before the
    /// reward video load it schedules.
    /// </summary>
    public static string rewardVideoPlace = string.Empty;

    public static string supersonicAppKey = string.Empty;

    public static string supersonicUserId = null;

    public static string adMobIntersitialAdUnit = string.Empty;

    public static string FyberAppId = string.Empty;

    public static string FyberSecurityToken = string.Empty;

    public static System.Action<bool> onInterstitalOpened = delegate(bool obj)
    {
    };

    public static System.Action<bool> onVideoAdOpened = delegate(bool obj)
    {
    };

    /// <summary>
    /// Receives the total coins, the credited delta and a callback for the amount actually granted;
    /// Initialize replaces this no-op default with OfferwallAdCreditedEvent.
    /// </summary>
    public System.Action<int, int, System.Action<int>> offerWallCoinsReceived = delegate(int a, int b, System.Action<int> c)
    {
    };

    private bool initialised = false;

    private static AdvertManager instance;

    /// <summary>
    /// Every ad call (interstitial, reward video, offer wall) goes through the AdmobAdManager
    /// singleton, read afresh on each access.
    /// </summary>
    private IAdManager interstitialManager
    {
        get
        {
            return AdmobAdManager.Instance;
        }
    }

    public static AdvertManager Instance
    {
        get
        {
            // An AdvertManager already in a loaded scene is preferred; only when none exists is
            // the prefab named Advert Manager loaded from Resources, cloned, kept across scene
            // loads and initialised.
            if (instance == null)
            {
                instance = FindObjectOfType<AdvertManager>();
            }

            if (instance == null)
            {
                Logger.Log("Creating AdvertManager instance", "0000ff");
                AdvertManager prefab = UnityEngine.Resources.Load<AdvertManager>("Advert Manager");
                instance = GameObject.Instantiate<AdvertManager>(prefab);
                DontDestroyOnLoad(instance.gameObject);
                instance.Initialize();
            }

            return instance;
        }
    }

    private void Awake()
    {
        // Any AdvertManager that wakes registers itself and survives scene loads, but unlike the
        // one Instance creates it is not initialised here.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool isChinaAd()
    {
        return ChanceAdManager.Instance.IsChina();
    }

    public void Initialize()
    {
        // On S2 and TV3 this returns before setting initialised, so nothing is wired or loaded and
        // each later call checks again.
        if (PlatformChecker.PlatformType == PlatformTypes.S2 || PlatformChecker.PlatformType == PlatformTypes.TV3)
        {
            return;
        }

        if (!initialised)
        {
            // The flag is set first, so any later call, including one made during the loads below,
            // returns at once.
            initialised = true; 
            offerWallCoinsReceived = OfferwallAdCreditedEvent;
            // The interstitial manager is initialised before LoadInterstitial asks it for an ad.
            interstitialManager.Initialize();
            LoadRewardVideo();
            LoadOfferWall();
            LoadInterstitial();
        }
    }

    public void LoadRewardVideo(System.Action<bool> result = null)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.S2
            || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return;
        }

        // VideoRequested is logged only when no video is reported as loaded.
        if (!IsRewardVideoLoaded())
        {
            AnalyticsManager.LogEvent("VideoRequested");
        }

        interstitialManager.LoadRewardVideo(delegate(bool loaded)
        {
            if (!loaded)
            {
                StartCoroutine(ShowLoadAdFailedIfWaiting());
            }

            if (result != null)
            {
                result(loaded);
            }
        });
    }

    /// <summary>
    /// A reward video that fails to load while the player waits for it (the wait-for-ad popup is
    /// open) turns the wait into the load-failed popup. It looks half a second later, as the caller
    /// opens the wait popup after asking for the load.
    /// </summary>
    IEnumerator ShowLoadAdFailedIfWaiting()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        MenuSystem menuSystem = FindObjectOfType<MenuSystem>();
        if (menuSystem != null && menuSystem.popupLayer.CurrentlyOpen == menuSystem.waitLoadAd)
        {
            menuSystem.popupLayer.CloseCurrent();
            menuSystem.LoadAdFailed();
        }
    }

    public bool IsRewardVideoLoaded()
    {
        bool loaded = false;
        if (PlatformChecker.PlatformType == PlatformTypes.S2
            || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return loaded;
        }

        return interstitialManager.IsRewardVideoLoaded();
    }

    public enum VideoFinishedResult
    {
        Dismissed,
        Completed,
        NotLoaded
    }

    public void ShowRewardVideo(System.Action<VideoFinishedResult, int> result = null)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.S2 || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            // When ads are off, a given callback still gets an answer: Dismissed with a reward of
            // zero.
            if (result != null)
            {
                result(VideoFinishedResult.Dismissed, 0);
            }

            return;
        }

        // Sound is muted while the video is open.
        onVideoAdOpened(true);
        interstitialManager.ShowRewardVideo(delegate(VideoFinishedResult finished, int amount)
        {
            onVideoAdOpened(false);
            if (result != null)
            {
                result(finished, amount);
            }
        });
    }

    public void LoadOfferWall(System.Action<bool> result = null)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.S2
            || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return;
        }

        if (!IsOfferWallLoaded())
        {
            AnalyticsManager.LogEvent("OfferWall Requested");
        }

        interstitialManager.LoadOfferWall(result);
    }

    public bool IsOfferWallLoaded()
    {
        bool loaded = false;
        if (PlatformChecker.PlatformType == PlatformTypes.S2
            || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return loaded;
        }

        return interstitialManager.IsOfferWallLoaded();
    }

    public bool LaunchOfferWall(string currencyName)
    {
        // Returns false when ads are off; otherwise the offer wall opens and its next credit is
        // granted (OfferwallOpenedEvent).
        if (PlatformChecker.PlatformType == PlatformTypes.S2 || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return false;
        }

        PlayerPrefs.SetInt("OfferwallOpenedEvent", 1);
        return interstitialManager.LaunchOfferWall(currencyName);
    }

    public void RefreshCoinRewards(System.Action<int> result = null)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.S2
            || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return;
        }

        // The network reports each credit on its own, so it stands as both the total and the delta.
        interstitialManager.RefreshCoinRewards(delegate(int coins)
        {
            offerWallCoinsReceived(coins, coins, result);
        });
    }

    /// <summary>
    /// While the OfferwallOpenedEvent preference is 0, the credit is not granted: only the reported
    /// total is saved in OfferWallTotalCoinsHack as a baseline.
    /// </summary>
    private void OfferwallAdCreditedEvent(int totalCoins, int deltaOfCoins, System.Action<int> result)
    {
        if (PlayerPrefs.GetInt("OfferwallOpenedEvent", 0) == 0)
        {
            Logger.Log("Elmentjük a visszajáró offer wall jutalmat: " + deltaOfCoins + " total: " + totalCoins);
            PlayerPrefs.SetInt("OfferWallTotalCoinsHack", totalCoins);
            PlayerPrefs.Save();
            return;
        }

        // Coins are granted only for a positive delta while a MenuController exists; result is
        // invoked without a null check, so it must be set.
        if (deltaOfCoins > 0 && MenuController.Instance != null)
        {
            Logger.Log("I got OfferwallAdCreditedEvent, current coin = " + deltaOfCoins);
            int registeredOfferwallCoins = PlayerPrefs.GetInt("OfferWallTotalCoinsHack", 0);
            // A delta equal to the total is taken as cumulative and replaced by its growth over
            // the stored baseline: with 50 stored and total and delta both 80, 30 coins are
            // granted.
            if (totalCoins == deltaOfCoins)
            {
                deltaOfCoins = totalCoins - registeredOfferwallCoins;
                Logger.Log("OfferWall hack próba, az uj delta: " + deltaOfCoins);
            }

            SaveManager.Instance.AddCoinsOutsideOfStage(deltaOfCoins);
            result(deltaOfCoins);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("coins", AnalyticsManager.RoundDown(deltaOfCoins, 10).ToString());
            parameters.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
            AnalyticsManager.LogEvent("OfferWallRewardSuccess", parameters);
            PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.OfferWallCompleted.ToString(), deltaOfCoins);
            // Each CoinDisplay in loaded scenes gets the new total written into its Text
            // component, which it must carry.
            CoinDisplay[] coinDisplays = GameObject.FindObjectsOfType<CoinDisplay>();
            int newTotalCoinAmount = SaveManager.Instance.GetTotalCollectedCoins();
            for (int i = 0; i < coinDisplays.Length; i++)
            {
                coinDisplays[i].GetComponent<UnityEngine.UI.Text>().text = newTotalCoinAmount.ToString();
            }
        }

        // The flag is cleared whichever branch ran, so the next credit is stored as a baseline
        // until the preference is set to a nonzero value.
        PlayerPrefs.SetInt("OfferwallOpenedEvent", 0);
        result = delegate(int obj)
        {
        };
    }

    public void LoadInterstitial()
    {
        // Interstitials have two more gates than the other ad types: the purchased and the bonus
        // remove-ads.
        if (PlatformChecker.PlatformType == PlatformTypes.S2
            || SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven()
            || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return;
        }

        interstitialManager.LoadInterstitial();
    }

    public bool IsLoadedInterstitial()
    {
        bool loaded = false;
        if (PlatformChecker.PlatformType == PlatformTypes.S2
            || SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven()
            || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return loaded;
        }

        return interstitialManager.IsLoadedInterstitial();
    }

    public bool LaunchInterstitial()
    {
        if (PlatformChecker.PlatformType == PlatformTypes.S2 || SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven() || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return false;
        }

        onInterstitalOpened(true);
        interstitialManager.LaunchInterstitial();
        onInterstitalOpened(false);
        PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.InterstitialAppeared.ToString(), null, false);
        return true;
    }

    public void OnBallKilled()
    {
        // There is no S2 check of its own; on S2 IsLoadedInterstitial returns false, so the count
        // only grows.
        if (SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven()
            || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            return;
        }

        // Only normal stages and daily challenges count deaths.
        if (GameController.Instance.IsNormalStage || GameController.Instance.IsDailyChallenge)
        {
            int counter = 0;
            // The stored value counts earlier deaths: with howManyDeathForInterstitial at 3,
            // stored 0 and 1 become 1 and 2, and the third death finds 2, at least 3 minus 1, and
            // shows an ad. If none is loaded then, the count keeps rising and the next death with
            // one loaded shows it.
            if ((counter = PlayerPrefs.GetInt("BallKilled", 0)) >= Database.Instance.howManyDeathForInterstitial - 1
                && IsLoadedInterstitial())
            {
                PlayerPrefs.SetInt("BallKilled", 0);
                StartCoroutine(ResultsLaunchInterstitial());
            }
            else
            {
                PlayerPrefs.SetInt("BallKilled", counter + 1);
            }

            // Saved on every counted death so the count survives restarts.
            PlayerPrefs.Save();
        }
    }

    IEnumerator ResultsLaunchInterstitial()
    {
        // The ad opens 0.8 seconds after the death, and LaunchInterstitial rechecks the remove-ads
        // gates at that moment.
        yield return new WaitForSeconds(0.8f);
        LaunchInterstitial();
    }
}
