/*
 * Drives the options menu: toggles for music, tap indicator, graphics quality and cloud auto-sync,
 * a language cycler, platform sign-in buttons, credits, rating and purchase restore. OnOpened
 * subscribes the toggle handlers, shows the option items and calls Initialize, which loads each
 * toggle's state from SaveManager and QualityManager and reapplies the saved language. OnWillClose
 * unsubscribes the handlers again. Most network actions follow one pattern: show the
 * WaitingBlocker, check connectivity, hide the blocker, then act or show the no-connection dialog.
 * Toggle handlers write their setting straight back to SaveManager or QualityManager and log an
 * analytics event.
 */
using System.Collections.Generic;
using SmartLocalization;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OptionsGui : MenuPanel
{
    public ToggleButton musicToggle;
    public ToggleButton tapIndicatorToggle;
    public Text languageText;
    public CreditsController credits;
    public GameObject rateItButton;
    public ToggleButton graphicsToggle;
    public ToggleButton autoSyncToggle;
    public OptionItem restorePurchasesButton;
    public GameObject CloudBtn;
    public GameObject AchivementBtn;
    public GameObject LeaderboardBtn;
    public GameObject LogInBtn;
    public GameObject LogOutBtn;
    public GameObject RestoreButton;
    public GameObject LanguageButton;
    public GameObject buttonsContainer;
    public ScrollRect buttonsScroll;
    public Slider buttonsSlider;

    /// <summary>
    /// Static hook raised after every graphics toggle so other components can react to the new
    /// quality preset. It starts as an empty lambda, and OnGraphicsToggle still checks it for null
    /// in case a caller assigns null.
    /// </summary>
    public static System.Action onQualityChange = () => {};

    /// <summary>
    /// Filled from LanguageManager in Initialize; both language indices below point into this list.
    /// </summary>
    private List<SmartCultureInfo> languages = new List<SmartCultureInfo>();
    private int currentLanguageIndex = 0;
    /// <summary>
    /// Index of the last language applied by ChangeLanguage, or -1. Initialize resets it to -1
    /// after reapplying the saved language, so only a language the player picks while the panel is
    /// open is logged on close.
    /// </summary>
    private int swapLanguage = -1;
    public GameObject paddingForTV;
    /// <summary>
    /// Every OptionItem under buttonsContainer, gathered once in Awake. Their array order gives
    /// each item its index and is the count used by ItemSelected's scroll math.
    /// </summary>
    OptionItem[] optionButtons;

    public GameObject CreditsContainer;
    public GameObject CreditsContainer_1;
    public CreditsController credits_1;

    void Awake()
    {
        // Each item starts hidden and receives this panel and its array index. ShowOptionButtons
        // and HideOptionButtons later switch the same array on and off.
        optionButtons = buttonsContainer.GetComponentsInChildren<OptionItem>();
        for (int i = 0; i < optionButtons.Length; i++)
        {
            optionButtons[i].gameObject.SetActive(false);
            optionButtons[i].Initialize(this, i);
        }
        if(ChanceAdManager.Instance.IsChina())
        {
            CreditsContainer.name = "Credits Container(1)";
            CreditsContainer_1.name = "Credits Container";
        }
    }

    /// <summary>
    /// Exactly one of the two credits containers is active: CreditsContainer_1 when IsChina()
    /// returns true, otherwise CreditsContainer. In either case the active container ends up
    /// carrying the name "Credits Container". OnOpened uses the same test to pick which
    /// CreditsController to reset.
    /// </summary>
    void Start()
    {
        if(ChanceAdManager.Instance.IsChina())
        {
            CreditsContainer.SetActive(false);
            CreditsContainer_1.SetActive(true);
            CreditsContainer.name = "Credits Container(1)";
            CreditsContainer_1.name = "Credits Container";
        }
        else
        {
            CreditsContainer.SetActive(true);
            CreditsContainer_1.SetActive(false);
        }
    }

    void Update()
    {
        // Runs every frame, so the slider follows both manual dragging and the jumps made by
        // ItemSelected. In Unity's normalized scroll position, 1 is the top and 0 is the bottom.
        buttonsSlider.value = buttonsScroll.verticalNormalizedPosition;
    }

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        // Each opening starts at the top of the button list.
        buttonsScroll.verticalNormalizedPosition = 1;
        if(ChanceAdManager.Instance.IsChina())
        {
            credits_1.ScrollInitializer();
        }
        else
        {
            credits.ScrollInitializer();
        }
        // These are subscribed on every opening and removed in OnWillClose. Initialize runs
        // afterwards without firing any handler, because ToggleButton.Initialize sets state
        // without invoking onToggle.
        musicToggle.onToggle += OnMusicToggle;
        tapIndicatorToggle.onToggle += OnTapToggle;
        graphicsToggle.onToggle += OnGraphicsToggle;
        autoSyncToggle.onToggle += OnAutoSyncToggle;

        ShowOptionButtons();
        // On Android TV the graphics toggle is hidden and the padding object is shown; on other
        // platforms the padding stays hidden.
        if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV)
        {
            graphicsToggle.gameObject.SetActive(false);

            paddingForTV.SetActive(true);
        }
        else
        {
            paddingForTV.SetActive(false);
        }

        if (ConfigDatabase.Instance.featureConfig.noInAppPurchases)
        {
            restorePurchasesButton.gameObject.SetActive(false);
        }

        Initialize();
        AnalyticsManager.LogEvent("optionsPressed");
    }

    /// <summary>
    /// Loads the current settings into every control. SyncNow also calls this after a cloud sync,
    /// so the controls show whatever SaveManager holds afterwards.
    /// </summary>
    void Initialize()
    {
        // The music toggle shows on for any volume above zero, e.g. 0.4 shows as state 1, while 0
        // or below shows as state 0.
        musicToggle.Initialize(SaveManager.Instance.MasterVolume <= 0 ? 0 : 1);
        tapIndicatorToggle.Initialize(SaveManager.Instance.TapIndicator ? 1 : 0);
        // The graphics toggle shows state 1 only for the High preset; every other preset shows 0.
        graphicsToggle.Initialize(QualityManager.Instance.GetQuality().preset == QualityPreset.High ? 1 : 0);
        autoSyncToggle.Initialize(SaveManager.Instance.AutoSync == CloudSaveAutoSync.On ? 1 : 0);
        languages = LanguageManager.Instance.GetSupportedLanguages();
        // Searches for the saved language code, passing "en" to GetLanguageCode. If no supported
        // language matches, currentLanguageIndex keeps its earlier value (0 on the first opening),
        // so the first language or the last one chosen is applied.
        for (int i = 0; i < languages.Count; i++)
        {
            if (languages[i].languageCode == SaveManager.Instance.GetLanguageCode("en"))
            {
                currentLanguageIndex = i;
                break;
            }
        }
        // ChangeLanguage sets swapLanguage, so it is cleared right after. Reapplying the saved
        // language is therefore not logged as a switch in OnWillClose.
        ChangeLanguage(currentLanguageIndex);
        swapLanguage = -1;

        if (SaveManager.Instance.IsRateItSuppressed() || ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
        {
            rateItButton.SetActive(false);
        }
        else
        {
            rateItButton.SetActive(false);
        }

        autoSyncToggle.SetInteractable(PlatformChecker.PlatformType == PlatformTypes.Android ||
                                       PluginManager.Instance.GamePlatform.IsSignedIn());

        UpdateGamePlatformBtns();
    }

    /// <summary>
    /// Auto-sync is interactable on Android or when signed in. On Android the cloud, achievement
    /// and leaderboard buttons are shown, the login button appears only while signed out, and the
    /// logout button is hidden. On other platforms every one of these buttons, plus restore and
    /// language, is hidden in both sign-in states.
    /// </summary>
    void UpdateGamePlatformBtns()
    {
        autoSyncToggle.SetInteractable(PlatformChecker.PlatformType == PlatformTypes.Android ||
                               PluginManager.Instance.GamePlatform.IsSignedIn());

        if (PlatformChecker.PlatformType == PlatformTypes.Android)
        {
            CloudBtn.SetActive(true);
            AchivementBtn.SetActive(true);
            LeaderboardBtn.SetActive(true);
            if (!PluginManager.Instance.GamePlatform.IsSignedIn())
            {
                LogInBtn.SetActive(true);
            }
            else
            {
                LogInBtn.SetActive(false);
            }
            LogOutBtn.SetActive(false);
        }
        else
        {
            if (PluginManager.Instance.GamePlatform.IsSignedIn())
            {
                CloudBtn.SetActive(false);
                AchivementBtn.SetActive(false);
                LeaderboardBtn.SetActive(false);
                LogInBtn.SetActive(false);
                LogOutBtn.SetActive(false);
                RestoreButton.SetActive(false);
                LanguageButton.SetActive(false);
            }
            else
            {
                CloudBtn.SetActive(false);
                AchivementBtn.SetActive(false);
                LeaderboardBtn.SetActive(false);
                LogInBtn.SetActive(false);
                LogOutBtn.SetActive(false);
                RestoreButton.SetActive(false);
                LanguageButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// After the connectivity check, starts the platform login and refreshes the buttons when it
    /// completes. The result value is not read, because UpdateGamePlatformBtns queries IsSignedIn
    /// itself.
    /// </summary>
    public void LoginButtonPressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
              PluginManager.Instance.GamePlatform.Login(
              (GamePlatform.AsyncResult res) =>
              {
                  this.UpdateGamePlatformBtns();
              });
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
            }
        });
    }

    public void LogoutButtonPressed()
    {
        PluginManager.Instance.GamePlatform.Logout();
        UpdateGamePlatformBtns();
    }

    IEnumerator UpdateLater()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        yield return new WaitForSeconds(1.2f);
        UpdateGamePlatformBtns();
    }

    void ShowOptionButtons()
    {
        for (int i = 0; i < optionButtons.Length; i++)
        {
            optionButtons[i].Show();
        }
    }

    /// <summary>
    /// A language is logged only if ChangeLanguage ran since Initialize cleared swapLanguage, and
    /// only the last choice is logged. For example, cycling en→de→fr logs fr once.
    /// </summary>
    public override void OnWillClose()
    {
        base.OnWillClose();
        musicToggle.onToggle -= OnMusicToggle;
        tapIndicatorToggle.onToggle -= OnTapToggle;
        graphicsToggle.onToggle -= OnGraphicsToggle;
        autoSyncToggle.onToggle -= OnAutoSyncToggle;
        HideOptionButtons();

        if (swapLanguage > -1)
        {
            AnalyticsManager.LogEvent("LanguageSwitched", "languageCode", languages[swapLanguage].languageCode);
        }
    }

    void HideOptionButtons()
    {
        for (int i = 0; i < optionButtons.Length; i++)
        {
            optionButtons[i].Hide();
        }
    }

    /// <summary>
    /// State 0 means Low and any other state means High. This matches Initialize, which shows 1
    /// only for the High preset.
    /// </summary>
    void OnGraphicsToggle(int state)
    {
        if (state == 0)
        {
            QualityManager.Instance.SetQuality(QualityPreset.Low);
            AnalyticsManager.LogEvent("QualitySetLow");
        }
        else
        {
            QualityManager.Instance.SetQuality(QualityPreset.High);
            AnalyticsManager.LogEvent("QualitySetHigh");
        }
        if (onQualityChange != null)
        {
            onQualityChange();
        }
    }

    /// <summary>
    /// Writes exactly 0 or 1, so an earlier partial volume such as 0.5 becomes 1 after turning
    /// music off and on.
    /// </summary>
    public void OnMusicToggle(int state)
    {
        if (state == 0)
        {
            SaveManager.Instance.MasterVolume = 0.0f;
            AnalyticsManager.LogEvent("MusicTurnedOff");
            Logger.Log("Turn off music and sound");
        }
        else
        {
            SaveManager.Instance.MasterVolume = 1;
            AnalyticsManager.LogEvent("MusicTurnedOn");
            Logger.Log("Turn on music and sound");
        }
    }

    void OnTapToggle(int state)
    {
        if (state == 0)
        {
            SaveManager.Instance.TapIndicator = false;
            AnalyticsManager.LogEvent("TapIndicatorTurnedOff");
        }
        else
        {
            SaveManager.Instance.TapIndicator = true;
            AnalyticsManager.LogEvent("TapIndicatorTurnedOn");
        }
    }

    /// <summary>
    /// Turning auto-sync on stores the setting and starts an immediate SyncNow; turning it off only
    /// stores the setting.
    /// </summary>
    public void OnAutoSyncToggle(int state)
    {
        if (state == 0)
        {
            SaveManager.Instance.AutoSync = CloudSaveAutoSync.Off;
        }
        else
        {
            SaveManager.Instance.AutoSync = CloudSaveAutoSync.On;
            SyncNow();
        }
    }

    /// <summary>
    /// Cycles forward through the supported languages and wraps to index 0 after the last one. With
    /// 3 languages, index 2 goes to 0. At least one supported language is needed, since
    /// ChangeLanguage reads the list at the index.
    /// </summary>
    public void ButtonLanugagePressed()
    {
        currentLanguageIndex++;

        if (currentLanguageIndex >= languages.Count)
        {
            currentLanguageIndex = 0;
        }

        ChangeLanguage(currentLanguageIndex);
    }

    /// <summary>
    /// Applies the code to both the live LanguageManager and the saved setting, shows the
    /// language's native name, and records the index for the close-time analytics event.
    /// </summary>
    void ChangeLanguage(int index)
    {
        LanguageManager.Instance.ChangeLanguage(languages[index].languageCode);
        SaveManager.Instance.ChangeLanguage(languages[index].languageCode);
        languageText.text = languages[index].nativeName;
        swapLanguage = index;
    }

    public void ButtonRatePressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                // The rate dialog and its event only follow a positive connectivity result.
                MenuSystem.ShowRateItDialog();
                AnalyticsManager.LogEvent("ratePressed");
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    /// <summary>
    /// Connectivity is checked first; InitiateRestorePurchases then shows its own blocker while the
    /// store call runs.
    /// </summary>
    public void ButtonRestorePurchases()
    {
        AnalyticsManager.LogEvent("RestorePurchasePressed");
        Logger.Log("ButtonRestorePurchases");
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                InitiateRestorePurchases();
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    /// <summary>
    /// RestorePurchases takes two callbacks. The first reports overall success or failure as a
    /// popup with a single OK button that closes it. The second receives the restored product names
    /// and grants each one through SaveManager.
    /// </summary>
    void InitiateRestorePurchases()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        Microtransactions mt = PluginManager.Instance.Microtransactions;
        mt.RestorePurchases((restoreResult) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (restoreResult.success)
            {
                Logger.Log("Restore Purchases Success arrived");
                MenuSystem.ShowPopupMessage(MessagePopup.IconType.Message,
                    LanguageManager.Instance.GetTextValue("Popup.Purchase.Success"),
                    1,
                    new[] { Color.green },
                    new[] { LanguageManager.Instance.GetTextValue("Popup.Generic.Ok") },
                    (btn) =>
                    {
                        MenuSystem.popupLayer.CloseCurrent();
                    }
                );
            }
            else
            {
                Logger.Log("Restore Purchases Failed arrived");

                string text = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");
                // Only on Android is the store's error text appended on a new line under the
                // failure message.
                if (PlatformChecker.PlatformType == PlatformTypes.Android)
                {
                    text = text + "\n" + restoreResult.error;
                }
                MenuSystem.ShowPopupMessage(MessagePopup.IconType.Alert,
                    text,
                    1,
                    new[] { Color.green },
                    new[] { LanguageManager.Instance.GetTextValue("Popup.Generic.Ok") },
                    (btn) =>
                    {
                        MenuSystem.popupLayer.CloseCurrent();
                    }
                );
            }
        },
        (productHandler) =>
        {
            // Known names map to level packs 1 and 2, ad removal, or free checkpoints; free
            // checkpoints also set the bonus ad-removal flag. Any other name is parsed
            // case-insensitively as a CharacterId, and because Enum.Parse also accepts numeric
            // strings, a number in range grants that character too.
            foreach (string productSku in productHandler.restoredProductNames)
            {
                if (productSku == Products.UnlockPack2.ToString())
                {
                    SaveManager.Instance.PurchaseLevelPack(1);
                }
                else if (productSku == Products.UnlockPack3.ToString())
                {
                    SaveManager.Instance.PurchaseLevelPack(2);
                }
                else if (productSku == Products.RemoveAds.ToString())
                {
                    SaveManager.Instance.SetRemoveAdsPurchased(true);
                }
                else if (productSku == Products.FreeCheckpoints.ToString())
                {
                    SaveManager.Instance.SetFreeCheckpoints(true);
                    SaveManager.Instance.SetBonusRemoveAdsGiven(true);
                }
                else
                {
                    try
                    {
                        CharacterId cid = (CharacterId)System.Enum.Parse(typeof(CharacterId), productSku, ignoreCase: true);
                        SaveManager.Instance.AddOwnedCharacter(cid);
                        SaveManager.Instance.SetBonusRemoveAdsGiven(true);
                    }
                    catch (System.Exception)
                    {
                        Logger.LogWarning("Unknown restored product: " + productSku);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Re-runs Initialize whether or not the sync succeeded. This also resets swapLanguage to -1,
    /// so a language picked before turning auto-sync on is not logged on close.
    /// </summary>
    void SyncNow()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        SaveManager.Instance.Syncronize((success) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            Initialize();
        });
    }

    /// <summary>
    /// Puts item i at position 1 - i/n. With 5 items, index 0 gives 1 (the top) and index 2 gives
    /// 0.6. The last index reaches 0.2, not 0.
    /// </summary>
    public void ItemSelected(int index)
    {
        buttonsScroll.verticalNormalizedPosition = 1f - (1f / (float)optionButtons.Length) * (float)index;
    }

    public void ButtonAchievementsPressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                // The platform's achievement UI opens only when the connectivity check succeeds.
                PluginManager.Instance.GamePlatform.ShowAllAchievements();
                AnalyticsManager.LogEvent("AchievementsPressed");
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    public void ButtonLeaderboardPressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (connected)
            {
                // Leaderboards always open with the all-time scope.
                PluginManager.Instance.GamePlatform.ShowAllLeaderboards(LeaderboardData.TimeScope.AllTime);
                AnalyticsManager.LogEvent("leaderboarsPressed");
            }
            else
            {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }
}
