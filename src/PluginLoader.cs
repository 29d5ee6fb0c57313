/*
 * Sets up sign-in, analytics, social handling and ad settings at startup from a coroutine begun in
 * Awake. Outside S2 it copies its keys into the static fields of AdvertManager and, five seconds
 * later, loads a reward video through AdvertManager.Instance, which creates that manager if none
 * exists yet.
 */
using System.Collections;
using UnityEngine;
 
 
public class PluginLoader : MonoBehaviour
{
    public const string FlurryApiKey = "YOUR_FLURRY_API_KEY";
    public static string rewardVideoPlace = "rewardedVideoZone";

    public static string supersonicAppKey = "YOUR_SUPERSONIC_APP_KEY";

    public static string FyberAppId = string.Empty;

    public static string FyberSecurityToken = string.Empty;

    public static string adMobIntersitialAdUnit = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";


    void Awake()
    {       
        StartCoroutine(SetupPlugins());
    }

    IEnumerator SetupPlugins()
    {
        // The rest runs one frame later, after objects already in the scene have had Awake and
        // Start.
        yield return null;
        bool autoLogin = true;
        GamePlatform gamePlatform = PluginManager.Instance.GamePlatform;
        // Only Google Play can suppress the auto sign-in; any other platform signs in.
        GooglePlayPlatform googleGamePlatform = gamePlatform as GooglePlayPlatform;
        autoLogin = googleGamePlatform == null || !googleGamePlatform.IsAutoSignInSupressed();
        if (autoLogin)
        {
            // The login result is ignored.
            PluginManager.Instance.GamePlatform.Login(delegate(GamePlatform.AsyncResult result)
            {
            });
        }

        AnalyticsManager.Initialize(FlurryApiKey);
        SocialHandler.Initialize();
        if (PlatformChecker.PlatformType != PlatformTypes.S2)
        {
            AdvertManager.adMobIntersitialAdUnit = adMobIntersitialAdUnit;
            AdvertManager.FyberAppId = FyberAppId;
            AdvertManager.FyberSecurityToken = FyberSecurityToken;
            AdvertManager.supersonicAppKey = supersonicAppKey;
            AdvertManager.supersonicUserId = SystemInfo.deviceUniqueIdentifier;
            AdvertManager.rewardVideoPlace = rewardVideoPlace;
            StartCoroutine(LoadRewardVideoAfter(5f));
        }
    }

    IEnumerator LoadRewardVideoAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        AdvertManager.Instance.LoadRewardVideo();
        Logger.Log("AdvertManager.LoadRewardVideo");
    }
}
