/*
 * Runs the main menu panel. On Start it builds the logo, which is hidden for 0.1 s, chooses the
 * logo sprite, gives focus to the play button, subscribes to the more-games panel's show and hide
 * events and schedules an interstitial ad that every click pushes back. OnOpened starts coroutines
 * that refresh the daily challenge text every frame and poll for offer-wall coins every five
 * seconds, then preloads ads and runs a cloud sync. Most button handlers show a waiting blocker,
 * check the connection, and then either act or show the no-connection dialog. While the more-games
 * panel is up, moreGamesActive makes the exit button do nothing, and OnWillClose cancels the
 * pending ad.
 */
using System;
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MainMenuGui : MenuPanel {
    public DifficutlySelectGui difficultySelectGui;
    public GameObject mainMenuLogoPrefab;
    public Transform logoSpawner;
    public Text dailyPercentText;
    public Text dailyCountdownText;
    public Text timeText;
    public CanvasGroup dailyChallangeButton;
    public Image dailyChallangeColor;
    public Subbuttons subbuttons;
    public GameObject achievementsButtonObject;
    public MenuPanel levelSelectPanel;
    public BackButtonController backButton;
    public Animator offerWallButtonAnimator;
    public CloudSaveIndicator cloudSaveIndicator;
    public LevelSelectGui levelSelectGui;
    public MenuPanel shopPanel;
    public Text coinText;
    public GameObject playButton;
    public DropletController dailyChallengeDroplet;
    public GameObject Logo;
    public Sprite logo_1;
    public Sprite logo_2;
    /// <summary>
    /// Instance of mainMenuLogoPrefab made in Start; it stays inactive until SpawnLogoAfter turns
    /// it on.
    /// </summary>
    private GameObject mainMenuLogo;
    /// <summary>
    /// Set by OnShowMoreGames and cleared 0.5 s after OnHideMoreGames; ButtonExitPressed returns
    /// early while it is true.
    /// </summary>
    private bool moreGamesActive;
    /// <summary>
    /// At shutdown Unity calls OnApplicationQuit before OnDestroy, so this flag lets OnDestroy skip
    /// unsubscribing from the more-games singleton.
    /// </summary>
    private bool applicationQuit;

    private void Start() {
        this.mainMenuLogo = Instantiate(this.mainMenuLogoPrefab);
        // SetParent keeps the world transform by default, so the next two lines reset scale and
        // position to sit at the spawner's origin at unit size.
        this.mainMenuLogo.transform.SetParent(this.logoSpawner);
        this.mainMenuLogo.transform.localScale = Vector3.one;
        this.mainMenuLogo.transform.localPosition = Vector3.zero;
        this.mainMenuLogo.SetActive(false);
        // The Image on Logo gets logo_2 when IsChina() is true and logo_1 otherwise.
        if (ChanceAdManager.Instance.IsChina()) {
            this.Logo.gameObject.GetComponent<Image>().sprite = logo_2;
        } else {
            this.Logo.gameObject.GetComponent<Image>().sprite = logo_1;
        }
        StartCoroutine(this.SpawnLogoAfter(0.1f));
        // The play button is the only initially selected object, and it also gets focus right away
        // for keyboard or gamepad navigation.
        this.initiallySelected = new GameObject[1];
        this.initiallySelected[0] = this.playButton;
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.playButton);
        // These handlers are removed again in OnDestroy, so the singleton never calls back into a
        // destroyed panel.
        ZalderexMoreGames.MoreGamesPanelController.Instance.showPanelEvent += OnShowMoreGames;
        ZalderexMoreGames.MoreGamesPanelController.Instance.hidePanelEvent += OnHideMoreGames;
        // Invoke by method name, so a rename of WaitAd would silently stop the ad from showing.
        Invoke("WaitAd", 15f);
    }
    #region
    /// <summary>
    /// Shows one interstitial and does not schedule itself again; the next one is only scheduled by
    /// a click in Update. Example: a last click at t = 3 s shows the ad at t = 18 s.
    /// </summary>
    public void WaitAd() {
        Debug.Log("15秒已到调用插屏广告");
        Plugin_Miririo.Instance.show_insert();

    }

    //如果游戏运行到15秒，但还没有显示插屏广告，而玩家已经操作游戏，则取消调用插屏广告，并重新开始计时
    void Update() {
        //如果点屏幕
        if (Input.GetMouseButtonDown(0)) {
            Debug.Log("取消调用插屏广告，重新计时");
            // CancelInvoke with no arguments cancels every pending Invoke on this component, and
            // WaitAd is the only one.
            CancelInvoke();
            Invoke("WaitAd", 15f);
        }
    }
    #endregion
    private void OnDestroy() {
        if (!this.applicationQuit && ZalderexMoreGames.MoreGamesPanelController.Instance != null) {
            ZalderexMoreGames.MoreGamesPanelController.Instance.showPanelEvent -= OnShowMoreGames;
            ZalderexMoreGames.MoreGamesPanelController.Instance.hidePanelEvent -= OnHideMoreGames;
        }
    }

    private void OnApplicationQuit() {
        this.applicationQuit = true;
    }

    /// <summary>
    /// Runs as long as the panel stays active and asks for offer-wall coin rewards every 5 s; each
    /// reward reported through the callback opens a coin popup with the amount.
    /// </summary>
    private IEnumerator CheckForCompletedOffers() {
        while (true) {
            AdvertManager.Instance.RefreshCoinRewards((coins) => {
                                                          string message = string.Format(
                    LanguageManager.Instance.GetTextValue("Popup.OfferWallCoinsReceived.Message"), coins);
                string ok = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");

                // One green OK button; index 0 is that button, and pressing it closes the popup.
                MenuController.Instance.MenuSystem.ShowPopupMessage(MessagePopup.IconType.Coins, message, 1, new Color[1] {
                    Color.green
                }, new string[1] {
                    ok
                }, (button) => {
                    if (button == 0)
                        MenuController.Instance.MenuSystem.popupLayer.CloseCurrent();
                });
            });

            yield return new WaitForSeconds(5);
        }
    }
    public override void RefreshCoins() {
        this.coinText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
    }
    /// <summary>
    /// ResultsGui.productPrice is a static cache, so the price is fetched only once per run. After
    /// a failed request it stays null, and the next OnOpened tries again.
    /// </summary>
    private void RequestItemPricesForResults() {
        if (ResultsGui.productPrice != null) {
            return;
        }
        string[] productIds = new string[1]
        {
            Products.FreeCheckpoints.ToString()
        };

        PluginManager.Instance.Microtransactions.RequestProductData(productIds, (productResult) => {
            Logger.Log("StoreGUI: Prices arrived, success: " + productResult.success);
            if (productResult.success) {
                ProductData[] result = productResult.result;
                // Only one product id is requested, so the loop writes one formatted price; with
                // more results, the last one would win.
                for (int i = 0; i < result.Length; ++i) {
                    ProductData productData = result[i];
                    ResultsGui.productPrice = productData.FormattedPrice;
                }
            }
        });
    }
    /// <summary>
    /// Order matters: base setup first, then the coroutines and button states, then ad preloads and
    /// the coin text, and finally sync and the level select, which gets the same data.
    /// </summary>
    public override void OnOpened(Hashtable data) {

        base.OnOpened(data);
        this.RequestItemPricesForResults();
        StartCoroutine(this.CountDownCoroutine());
        StartCoroutine(this.TimeTextCoroutine());
        StartCoroutine(this.CheckForCompletedOffers());
        this.SetupGooglePlayButton();
        this.SetupDailyChallengeButton();

        // Same reward check as the five-second poll, but it also refreshes coinText before showing
        // the popup.
        AdvertManager.Instance.RefreshCoinRewards((coins) => {
            string message = string.Format(
                LanguageManager.Instance.GetTextValue("Popup.OfferWallCoinsReceived.Message"), coins);
            string ok = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
            coinText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();

            MenuController.Instance.MenuSystem.ShowPopupMessage(MessagePopup.IconType.Coins, message, 1, new Color[1] {
                Color.green
            }, new string[1] {
                ok
            }, (button) => {
                if (button == 0)
                    MenuController.Instance.MenuSystem.popupLayer.CloseCurrent();
            });
        });

        // Preloads the reward video, the interstitial and the offer wall, passing no callbacks, so
        // the panel is not told when they finish.
        AdvertManager.Instance.LoadRewardVideo(null);
        AdvertManager.Instance.LoadInterstitial();
        AdvertManager.Instance.LoadOfferWall(null);
        this.coinText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
        this.CheckForUndecidedAutoSync();
        this.CloudSaveSyncronize();
        levelSelectGui.OnOpened(data);
    }
    private void SetupGooglePlayButton() {
    }
    /// <summary>
    /// The daily challenge is only available after the tutorial. Before that the button cannot be
    /// pressed, is drawn at half opacity in gray and hides its droplet. The droplet is optional, so
    /// it is checked for null.
    /// </summary>
    private void SetupDailyChallengeButton() {
        if (SaveManager.Instance.IsTutorialCompleted()) {
            if (this.dailyChallengeDroplet != null) {
                this.dailyChallengeDroplet.gameObject.SetActive(true);
            }
            this.dailyChallangeButton.interactable = true;
            this.dailyChallangeButton.alpha = 1.0f;
            this.dailyChallangeColor.color = (Database.Instance.GetColor(ColorType.ButtonBlue));
        } else {
            if (this.dailyChallengeDroplet != null) {
                this.dailyChallengeDroplet.gameObject.SetActive(false);
            }
            this.dailyChallangeButton.interactable = false;
            this.dailyChallangeButton.alpha = 0.5f;
            this.dailyChallangeColor.color = (Database.Instance.GetColor(ColorType.ButtonGray));
        }
    }

    /// <summary>
    /// yield return null repeats this every frame, keeping the percentage and countdown text
    /// current.
    /// </summary>
    private IEnumerator CountDownCoroutine() {
        while (true) {
            int percentage = SaveManager.Instance.GetDailyChallengePercentage();
            this.dailyPercentText.text = percentage + "%";
            this.dailyCountdownText.text = DailyEventController.Instance.GetNextDayFormattedCountown();
            yield return null;
        }
    }

    /// <summary>
    /// Shows the same next-day countdown string in timeText, also once per frame.
    /// </summary>
    private IEnumerator TimeTextCoroutine() {
        while (true) {
            this.timeText.text = DailyEventController.Instance.GetNextDayFormattedCountown();
            yield return null;
        }
    }

    private IEnumerator SpawnLogoAfter(float seconds) {
        yield return new WaitForSeconds(seconds);
        this.mainMenuLogo.SetActive(true);
    }

    public void ButtonEditorPressed() {
        // Loads build scene index 5 directly, without a screen transition.
        SceneLoader.LoadLevel((int)Scenes.EditorMenu);
        SceneLoader.ActivateLevel();
    }
    public void ButtonExitPressed() {
        if (this.moreGamesActive) {
            return;
        }
        Plugin_Miririo.Instance.Exit(true);
        Debug.Log("Exit");
    }

    private void ButtonUnlockAllPressed() {

    }

    private void ButtonNoAdPressed() {

    }

    /// <summary>
    /// A difficulty of Unselected means none has been chosen for today's challenge yet, so the
    /// difficulty selector opens; otherwise the challenge starts at once.
    /// </summary>
    public void ButtonDailyChallengePressed() {
        AnalyticsManager.LogEvent("DailyChallengePressed");

        DailyChallengeData dailyChallengeData = DailyEventController.Instance.GetDailyChallengeDataForToday();
        if (dailyChallengeData.difficulty == DailyChallengeDifficulty.Unselected) {
            this.SelectDailyChallengeDifficulty();
        } else {
            this.BeginDailyChallenge(dailyChallengeData);
            Plugin_Miririo.Instance.EventInLevel("begin","SelectedLevel",null);
        }
    }

    private void SelectDailyChallengeDifficulty() {
        this.MenuSystem.guiLayer.OpenPanel(this.difficultySelectGui, null, 0f);
        //加入首次进入关卡打点

        Plugin_Miririo.Instance.EventInLevel("begin","SelectedLevel",null);
    }

    private void BeginDailyChallenge(DailyChallengeData dailyChallengeData) {
        // Covers the screen, starts the panel's close animation and tells the level select it is
        // closing, then loads the level after the transition time.
        ScreenTransition.Instance.Cover(0);
        this.Animator.SetBool(Animator.StringToHash("Open"), false);
        this.levelSelectGui.OnWillClose();
        StartCoroutine(this.LoadLevelAfter(dailyChallengeData, ScreenTransition.Instance.transitionTime));
    }

    /// <summary>
    /// Scene 4 is loaded with the challenge data under the key "dailyChallenge", but it is
    /// activated only after the close animation finishes.
    /// </summary>
    private IEnumerator LoadLevelAfter(DailyChallengeData dailyChallengeData, float seconds) {
        Hashtable data = new Hashtable();
        data["dailyChallenge"] = dailyChallengeData;

        SceneLoader.LoadLevel((int)Scenes.Ingame, true, data, true);

        Logger.Log("Animator normalized time: " + Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, "ff00ff");
        // First waits until the state time drops to 1 or below, which means a new state, the
        // closing one, has begun. Example: idle reports 3.4, the close state then reports 0.05.
        while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) {
            yield return null;
        }

        Logger.Log("Animator normalized time: " + Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, "0000ff");
        // Then waits until the close state passes 1.0, so it has played through once before
        // ActivateLevel swaps the scene.
        while (true) {
            Logger.Log("Animator normalized time: " + Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, "0000ff");
            if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f) {
                break;
            }
            yield return null;
        }

        SceneLoader.ActivateLevel();
    }

    /// <summary>
    /// Exit and the back button stay blocked for another 0.5 s, because HideMoreGames restores the
    /// flag and the back listener only after that delay.
    /// </summary>
    private void OnHideMoreGames() {
        MenuPanel.OnClosedEvent.Invoke();
        StartCoroutine(this.HideMoreGames());
        ButtonController.onClickEvent.Invoke(false);
    }
    private IEnumerator HideMoreGames() {
        yield return new WaitForSeconds(0.5f);
        this.moreGamesActive = false;
        InputController.Instance.AddInputListener(this.backButton);
    }
    private void OnShowMoreGames() {
        // Removes the back button listener so back input does not reach this menu while the
        // more-games panel is shown.
        InputController.Instance.RemoveInputListener(this.backButton);
        WaitingBlocker.Instance.HideWaitingBlocker();
        ButtonController.onClickEvent.Invoke(false);
        this.moreGamesActive = true;
    }
    public void ButtonPlayPressed() {
        // The tutorial starts while it is unfinished, except on WP8, which always goes to the
        // level select.
        if (!SaveManager.Instance.IsTutorialCompleted() && PlatformChecker.PlatformType != PlatformTypes.WP8) {
            ScreenTransition.Instance.Cover(0);
            StartCoroutine(this.LoadTutorialAfter(ScreenTransition.Instance.transitionTime));
        } else {
            this.ButtonOpenScreen(this.levelSelectPanel);
        }
        AnalyticsManager.LogEvent("PlayPressed");
    }
    /// <summary>
    /// On Android the store page opens in the browser, and the show and hide handlers are called by
    /// hand around it so the flag and back listener go through the same cycle. Other platforms use
    /// the panel, which raises those events itself.
    /// </summary>
    public void MoreGamesButton() {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) => {
                                                 WaitingBlocker.Instance.HideWaitingBlocker();
                                                 if (connected) {
                if (PlatformChecker.ValidPlatform(PlatformTypes.ANDROID)) {
                    this.OnShowMoreGames();
                    Application.OpenURL("https://play.google.com/store/apps/developer?id=Zalderex+Games+Ltd.");
                    this.OnHideMoreGames();
                } else {
                    ZalderexMoreGames.MoreGamesPanelController.Instance.Show();
                }
                AnalyticsManager.LogEvent("moreGamesPressed");
            } else {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }
    public void ButtonGooglePlayPressed() {
        this.GooglePlayPressed();
    }
    /// <summary>
    /// When not signed in, this logs in and then decides on auto-sync or runs a sync. When signed
    /// in, it toggles the sub-buttons and hides the offer-wall button while they are open.
    /// </summary>
    private void GooglePlayPressed() {
        Logger.Log("Google Play Button pressed");
        if (!PluginManager.Instance.GamePlatform.IsSignedIn()) {
            WaitingBlocker.Instance.ShowWaitingBlocker();
            InternetChecker.Instance.IsConnected((connected) => {
                if (connected) {
                    Logger.Log("Google Play Login");
                    PluginManager.Instance.GamePlatform.Login((GamePlatform.AsyncResult result) => {
                        Logger.Log("Google Play Result: " + result.success + " -> " + result.error);
                        WaitingBlocker.Instance.HideWaitingBlocker();
                        // While the auto-sync choice is still Undecided, the player is asked
                        // first; otherwise a sync starts straight away.
                        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.Undecided) {
                            this.CheckForUndecidedAutoSync();
                        } else {
                            this.CloudSaveSyncronize();
                        }
                    });

                } else {
                    WaitingBlocker.Instance.HideWaitingBlocker();
                    this.MenuSystem.ShowNoConnectionDialog();
                    AnalyticsManager.LogEvent("NoInternetConnection");
                }
            });
        } else {
            this.subbuttons.Toggle();
            if (this.subbuttons.IsOpened) {
                this.AnimationOfferWallHide();
            } else {
                this.AnimationOfferWallOpen();

            }
            // Moves focus onto the sub-button group so navigation continues from there.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.achievementsButtonObject);
        }
    }
    /// <summary>
    /// Closes the sub-buttons, then opens the platform achievements screen only when the device is
    /// online.
    /// </summary>
    public void ButtonAchievementsPressed() {
        this.subbuttons.Close();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.achievementsButtonObject);
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) => {
                                                 WaitingBlocker.Instance.HideWaitingBlocker();
                                                 if (connected) {
                PluginManager.Instance.GamePlatform.ShowAllAchievements();
                AnalyticsManager.LogEvent("AchievementsPressed");
            } else {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }
    /// <summary>
    /// Cancels the pending interstitial so it does not show after the menu has closed.
    /// </summary>
    public override void OnWillClose() {

        base.OnWillClose();

        this.levelSelectGui.OnWillClose();
        Debug.Log("取消调用插屏广告");
        CancelInvoke();
    }
    /// <summary>
    /// Same flow as achievements, but it opens all leaderboards with the all-time scope.
    /// </summary>
    public void ButtonLeaderboardPressed() {
        this.subbuttons.Close();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.achievementsButtonObject);
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) => {
                                                 WaitingBlocker.Instance.HideWaitingBlocker();
                                                 if (connected) {
                PluginManager.Instance.GamePlatform.ShowAllLeaderboards(LeaderboardData.TimeScope.AllTime);
                AnalyticsManager.LogEvent("LeaderboardsPressed");
            } else {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }
    public void ButtonLogoutPressed() {
        subbuttons.Close();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.achievementsButtonObject);
        // Logs out first, so the sync that follows runs against the signed-out platform and then
        // updates the indicator.
        PluginManager.Instance.GamePlatform.Logout();
        this.CloudSaveSyncronize();
    }
    public void ButtonOfferWall() {
        Debug.Log("ButtonOfferWall");
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected((connected) => {
                                                 WaitingBlocker.Instance.HideWaitingBlocker();
                                                 if (connected) {
                // Opens the offer wall with "coin" as the reward currency; coins earned there
                // reach the player through RefreshCoinRewards.
                AdvertManager.Instance.LaunchOfferWall("coin");
                AnalyticsManager.LogEvent("OfferWallButtonPressed");
            } else {
                MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }
    public void AnimationOfferWallOpen() {
    }
    public void AnimationOfferWallHide() {
    }

    /// <summary>
    /// Waits for the cover transition, then loads scene 4 with the current tutorial section.
    /// Example: section 3 gives the level resource "tutorial3".
    /// </summary>
    private IEnumerator LoadTutorialAfter(float seconds) {
        yield return new WaitForSeconds(seconds);

        int sectionNumber = SaveManager.Instance.GetCurrentTutorialSection(ConfigDatabase.Instance.tutorialConfig.firstTutorial, ConfigDatabase.Instance.tutorialConfig.lastTutorial);
        TutorialData tutorialData = new TutorialData();
        tutorialData.levelResource = "tutorial" + sectionNumber;
        tutorialData.sectionNumber = sectionNumber;

        Hashtable levelData = new Hashtable();
        levelData.Add("tutorialData", tutorialData);
        SceneLoader.LoadLevel((int)Scenes.Ingame, levelData);
        SceneLoader.ActivateLevel();
    }

    private void CheckForUndecidedAutoSync() {
    }

    /// <summary>
    /// Syncs only when AutoSync is On and shows an error on the indicator otherwise. When blocker
    /// is true, the screen is also blocked and, after the sync, the level select and every coin
    /// display are refreshed.
    /// </summary>
    private void CloudSaveSyncronize(bool blocker = false) {
        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.On) {
            this.cloudSaveIndicator.IndicateProgress();

            if (blocker) {
                WaitingBlocker.Instance.ShowWaitingBlocker();
            }

            SaveManager.Instance.Syncronize((success) => {
                // The callback can arrive after this panel has been destroyed, and Unity's ==
                // reports destroyed objects as null, so it returns early.
                if (this.cloudSaveIndicator == null) {
                    return;
                }

                if (success) {
                    this.cloudSaveIndicator.IndicateSuccess();
                } else {
                    this.cloudSaveIndicator.IndicateError();
                }

                if (blocker) {
                    WaitingBlocker.Instance.HideWaitingBlocker();
                    this.levelSelectGui.SelectLastUnlocked();
                    this.levelSelectGui.RefreshSelf();

                    // Finds every CoinDisplay in the scene so all of them show the synced total,
                    // not only this panel's coinText.
                    CoinDisplay[] coinDisplays = FindObjectsOfType<CoinDisplay>();
                    int coins = SaveManager.Instance.GetTotalCollectedCoins();

                    for (int i = 0; i < coinDisplays.Length; ++i) {
                        coinDisplays[i].SetText(coins.ToString());
                    }
                }

                // Rebuilds the daily challenge button because a sync can change whether the
                // tutorial counts as completed.
                if (this.dailyChallangeButton != null) {
                    this.SetupDailyChallengeButton();
                }
            });
        }
        else {
            this.cloudSaveIndicator.IndicateError();
        }
    }

    /// <summary>
    /// After a 1.2 s delay, and only on iOS without cloud save support, shows an info popup asking
    /// to enable iCloud; any button closes it.
    /// </summary>
    private IEnumerator CheckForSupportedCloudSave() {
        yield return new WaitForSeconds(1.2f);

        Logger.Log("CheckForSupportedCloudSave");

        if (PlatformChecker.PlatformType == PlatformTypes.IOS && !PluginManager.Instance.CloudSave.IsCloudSaveSupported()) {
            string message = LanguageManager.Instance.GetTextValue("Popup.EnableiCloud.Message");
            string ok = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");

            this.MenuSystem.ShowPopupMessage(MessagePopup.IconType.Info, message, 1, new Color[1] {
                Color.green
            }, new string[1] {
                ok
            }, (index) => {
                MenuController.Instance.MenuSystem.popupLayer.CloseCurrent();
            });
        }
    }

}
