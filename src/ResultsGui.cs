using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;


/// <summary>
/// GUI when level complete.
/// </summary>
public class ResultsGui : MenuPanel
{

    /// <summary>
    /// The slotmachine gui.
    /// </summary>
    public SlotmachineGui slotmachineGui;

    /// <summary>
    /// The restart button.
    /// </summary>
    public Button restartButton;

    /// <summary>
    /// The next level button.
    /// </summary>
    public Button nextButon;

    /// <summary>
    /// More games button
    /// </summary>
    public Button moreGamesButton;

    /// <summary>
    /// Rate button
    /// </summary>
    public Button rateButton;

    /// <summary>
    /// Double coin button
    /// </summary>
    public Button doubleCoinButton;

    /// <summary>
    /// The progress bar.
    /// </summary>
    public ProgressBar progressBar;

    /// <summary>
    /// The daily progress.
    /// </summary>
    public DailyProgressPercent dailyProgress;

    /// <summary>
    /// The best daily percent progress.
    /// </summary>
    public DailyProgressPercent bestDailyPercentProgress;

    /// <summary>
    /// The new text.
    /// </summary>
    public GameObject newText;

    /// <summary>
    /// The coin progress.
    /// </summary>
    public GameObject coinProgress;

    /// <summary>
    /// The daily coin progress.
    /// </summary>
    public GameObject coinProgressDaily;

    /// <summary>
    /// The percent progress.
    /// </summary>
    public DailyProgressPercent percentProgress;

    /// <summary>
    /// The best percent progress.
    /// </summary>
    public DailyProgressPercent bestPercentProgress;

    /// <summary>
    /// The hint text.
    /// </summary>
    public Text hintText;

    /// <summary>
    /// The coins text in the center of the screen.
    /// </summary>
    public Text coinsText;

    /// <summary>
    /// The coins text on the upper right side.
    /// </summary>
    public Text coinsText2;

    /// <summary>
    /// The now coins text.
    /// </summary>
    public Text nowCoinsText;

    /// <summary>
    /// The duble coin button coins text.
    /// </summary>
    public Text dubleCoinButtonCoinsText;

    /// <summary>
    /// The warning to coins image.
    /// </summary>
    public Image warningToCoinsImage;

    /// <summary>
    /// Pack is locked popup
    /// </summary>
    public PackLockedPopup packLockedPopup;

    /// <summary>
    /// The coming soon popup.
    /// </summary>
    public ComingSoonPopup comingSoonPopup;

    /// <summary>
    /// The not enought coins popup.
    /// </summary>
    public NotEnoughCoinsPopup coinPopup;

    public Button videoRewardButton;

    public Image videoRewardButtonIcon;
    public Image videoRewardGrayIcon;
    public Image videoRewardButtonBackground;

    /// <summary>
    /// the string to show the value of free checkpoints
    /// </summary>
    public Text purchaseCost;

    /// <summary>
    /// The double coins button icon.
    /// </summary>
    public Image doubleCoinsButtonIcon;

    /// <summary>
    /// The double coins gray icon.
    /// </summary>
    public Image doubleCoinsGrayIcon;

    /// <summary>
    /// The double coins button background
    /// </summary>
    public Image doubleCoinsButtonBackground;

    /// <summary>
    /// The double coins subbuttons.
    /// </summary>
    public Subbuttons doubleCoinSubbuttons;

    /// <summary>
    /// /Hack to set the icon and text of checkpoint button on Result menu
    /// </summary>
	public CheckpointButtonReferences[] checkpointButtonReferences;

    /// <summary>
    /// The cloud save indicator.
    /// </summary>
    public CloudSaveIndicator cloudSaveIndicator;

    /// <summary>
    /// The leaderboard button.
    /// </summary>
    public Button leaderboardButton;

    public GameObject shield;

    /// <summary>
    /// Stars of fireworks (prefab).
    /// </summary>
    public Firework fireworkPrefab;

    /// <summary>
    /// The fireworks in the gui.
    /// </summary>
    public List<Firework> firework;

    /// <summary>
    /// The video reward button controller.
    /// </summary>
    private ButtonController videoRewardButtonController;

    /// <summary>
    /// The reward the current video is watched for.
    /// </summary>
    private VideoRewardType videoRewardType = VideoRewardType.None;

    ///<summary>
    ///the reference to the checkpoint button corrected for platform
    /// </summary>
    private CheckpointButtonReferences checkpointButtonReference;

    /// <summary>
    /// Determines whether this instance is the last 
    /// level of the pack by the levels as well.
    /// </summary>
    private bool isThisTheLastLevelOfThePack;

    /// <summary>
    /// Determines if the itemprices are downloading
    /// </summary>
    private bool isPricesDownloading = false;

    /// <summary>
    /// purchase pending
    /// </summary>
    private Products? pendingPurchase;

    // Needed because a single gameobject cannot be binded more than once in Animator
    /// <summary>
    /// The active on win.
    /// </summary>
    public List<GameObject> activeOnWin;

    /// <summary>
    /// The active on lose.
    /// </summary>
    public List<GameObject> activeOnLose;

    /// <summary>
    /// The need to reanimate camera.
    /// </summary>
    private bool needToReanimateCamera = false;

    public GameObject ShareButtonIcon;
    public Sprite shareButtonIcon_1;
    public Sprite shareButtonIcon_2;

    public GameObject AndroidContinueImage;
    public GameObject ContinueImage;
    public Sprite continueImage_1;
    public Sprite continueImage_2;

    public GameObject DoubleImage;

    public GameObject VideoIcon;
    public Sprite videoIcon_1;
    public Sprite videoIcon_2;

    public GameObject VideoIconGray;
    public Sprite videoIconGray_1;
    public Sprite videoIconGray_2;

    /// <summary>
    /// The instance.
    /// </summary>
    public static ResultsGui instance;

    /// <summary>
    /// The message popup.
    /// </summary>
    public MenuPanel messagePopup;
    
    public List<GameObject> deactivateUponClose = new List<GameObject>();

    /// <summary>
    /// The on light up stars event.
    /// </summary>
    public static System.Action<int> onLightUpStarsEvent = delegate{};

    /// <summary>
    /// The on coin animation finished event.
    /// </summary>
    public static System.Action<int> onCoinAnimationFinishedEvent = delegate{};

    /// <summary>
    /// Price of the item.
    /// </summary>
    public static string productPrice = null; 

    /// <summary>
    /// Next level's levelpack number.
    /// </summary>
    private int nextLevelPack = -1;

    /// <summary>
    /// Next level's levelnumber in the levelpack
    /// </summary>
    private int nextLevelNumber = -1;

    /// <summary>
    /// The needb to animate coins.
    /// </summary>
    private bool needToAnimateCoins = true;

    /// <summary>
    /// The free checkpoints string.
    /// </summary>
    private string freeCheckpointsString = string.Empty;

    /// <summary>
    /// Enum for specify what was watching purchase 
    /// </summary>
    private enum VideoRewardType
    {
        None = 0,
        DoubleCoin = 1,
        Checkpoint = 2,

    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (ChanceAdManager.Instance.IsChina())
        {
            ShareButtonIcon.gameObject.GetComponent<Image>().sprite = shareButtonIcon_2;

            AndroidContinueImage.gameObject.GetComponent<Image>().sprite = continueImage_2;
            ContinueImage.gameObject.GetComponent<Image>().sprite = continueImage_2;

            VideoIcon.gameObject.GetComponent<Image>().sprite = videoIcon_2;
            VideoIconGray.gameObject.GetComponent<Image>().sprite = videoIconGray_2;

            DoubleImage.SetActive(true);

            moreGamesButton.gameObject.SetActive(false);
            rateButton.gameObject.SetActive(false);
        }
        else
        {
            ShareButtonIcon.gameObject.GetComponent<Image>().sprite = shareButtonIcon_1;

            AndroidContinueImage.gameObject.GetComponent<Image>().sprite = continueImage_1;
            ContinueImage.gameObject.GetComponent<Image>().sprite = continueImage_1;

            VideoIcon.gameObject.GetComponent<Image>().sprite = videoIcon_1;
            VideoIconGray.gameObject.GetComponent<Image>().sprite = videoIconGray_1;

            DoubleImage.SetActive(false);
        }
    }

    public override void RefreshCoins()
    {
        coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
        coinsText2.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
    }

    /// <summary>
    /// Raises the opened event.
    /// </summary>
    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);

        // Animate camera
        StartCoroutine(CameraSliderBackwards());

        GameGuiController.Instance.SetBackground(false);

        // Hide tip text until we know what to say
        hintText.text = string.Empty;



        // Setup totalt coins text on the middle center
        if (needToAnimateCoins)
        {
            nowCoinsText.text = "+" + GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString();
            coinsText.text = (SaveManager.Instance.GetTotalCollectedCoins() - GameController.Instance.PlayStats.NumberOfCoinsCollected).ToString();
            coinsText2.text = (SaveManager.Instance.GetTotalCollectedCoins() - GameController.Instance.PlayStats.NumberOfCoinsCollected).ToString();
        }
        else
        {
            coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
            coinsText2.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
        }


        freeCheckpointsString = LanguageManager.Instance.GetTextValue("Store.FreeCheckpoint");
        
        if(purchaseCost != null)
        {
            purchaseCost.text = freeCheckpointsString;
        }

        // Do not show any specific buttons or displays yet
        if (doubleCoinButton != null) doubleCoinButton.gameObject.SetActive(false);
        if (progressBar != null) progressBar.gameObject.SetActive(false);
        if (dailyProgress != null) dailyProgress.gameObject.SetActive(false);
        if (percentProgress != null) percentProgress.gameObject.SetActive(false);
        if (warningToCoinsImage != null) warningToCoinsImage.gameObject.SetActive(false);
        if (leaderboardButton != null) leaderboardButton.gameObject.SetActive(false);
		if (shield != null) shield.SetActive(false);

        RequestItemPrices();
        StartCoroutine(UpdatePrices());

        // Selects proper checkpoint button from available versions
        SetupCheckpointButton();


        // Stage finished or died
        if (GameController.Instance.IsNormalStage)
        {
            SetupNextButton();


            // Show earned points as coins
            int points = GameController.Instance.PlayStats.NumberOfPointsCollected;


           
            // Progress bar with coins
            if (progressBar != null) progressBar.gameObject.SetActive(true);
            if (percentProgress != null) percentProgress.gameObject.SetActive(true);
            SetupProgressBar(points);


            // Get height and guess what type of level we are playing on
            int heightInMeters = GameController.Instance.ballController.ball.GetPosition().height;
            LaneType difficulty = LaneCalculator.GetDifficultyForHeight(heightInMeters, ConfigDatabase.Instance.levelConfig);


            // Pick and show tip
            ShowTip(GameController.Instance.state == GameState.FinishedSuccess, difficulty, points);

            // Setup percent progress and history
            SetupNormalProgress();

            // Setup leaderboard
            SetupLeaderboardButton();


            if (GameController.Instance.PlayStats.shields > 0)
            {
                StartCoroutine(RemoveUnusedShields(1.0f, shield));
            }


            // Ask for rating when the stage is first completed,
            // and ask only once..
            if ((GameController.Instance.state == GameState.FinishedSuccess) &&
                (GameController.Instance.stageData.levelNumber == 7) &&
                !SaveManager.Instance.IsRateItSuppressed() && !ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
            {

#if !UNITY_WP8 && !UNITY_WP8_1

                this.MenuSystem.ShowRateItDialog();

#endif
            }


            nowCoinsText.gameObject.SetActive(false);
            coinProgressDaily.SetActive(false);

        }

        // Daily challenge finished or died
        else if (GameController.Instance.IsDailyChallenge)
        {
            coinProgress.gameObject.SetActive(false);
            nextButon.gameObject.SetActive(false);
            dailyProgress.gameObject.SetActive(true);


            // Speedrun coin or regular progress bar
            SetupDailyProgress();

            // Daily challenge font tips
            ShowDailyTip(GameController.Instance.state == GameState.FinishedSuccess);

            // Double coins button
            SetupDoubleCoinsButton();

            // Setup leaderboard
            SetupLeaderboardButton();
        }

        // Tutorial finished or died
        else if (GameController.Instance.IsTutorial)
        {
            restartButton.gameObject.SetActive(GameController.Instance.state == GameState.FinishedFailed);
            nextButon.gameObject.SetActive(GameController.Instance.state == GameState.FinishedSuccess);

            ShowTutorialTip(GameController.Instance.state == GameState.FinishedSuccess, GameController.Instance.tutorialData.sectionNumber);
            moreGamesButton.gameObject.SetActive(false);
            rateButton.gameObject.SetActive(false);
            
            coinProgress.SetActive(false);
            coinProgressDaily.SetActive(false);
        }


        if (GameController.Instance.IsDailyChallenge && SaveManager.Instance.GetTotalCollectedCoins() >= 100)
        {
            AnalyticsManager.LogEvent("got100Coins");
        }

        // Save progress to cloud
        CloudSaveSyncronize();


        // Remove the needless object, and add needed ones..
        if (GameController.Instance.PlayStats.progress == 1)
        {
            activeOnLose.ForEach(b => b.SetActive(false));
            activeOnWin.ForEach(b => b.SetActive(true));
        }
        else
        {
            activeOnWin.ForEach(b => b.SetActive(false));
            activeOnLose.ForEach(b => b.SetActive(true));

            moreGamesButton.gameObject.SetActive(false);
            rateButton.gameObject.SetActive(false);
        }
        

        // Start coin animating action after the other elements are in correct place
        if (GameController.Instance.IsDailyChallenge && needToAnimateCoins)
        {

            StartCoroutine(CoinAnimation(GameController.Instance.PlayStats.NumberOfCoinsCollected, GameController.Instance.PlayStats.coinsBeforeThis));
            needToAnimateCoins = false;
        }

    }

	IEnumerator RemoveUnusedShields(float duration , GameObject obj)
	{
       

        shield.GetComponentInChildren<Text>().text = GameController.Instance.PlayStats.shields.ToString();
		shield.SetActive(true);

		yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(1f);

        GameController.Instance.onShieldUsed();

		shield.GetComponentInChildren<Text>().text = "0";

		yield return new WaitForSeconds(duration);

        obj.SetActive(false);
	}


    private IEnumerator CoinAnimation(int collected, int all)
    {
        yield return new WaitForSeconds(2.0f);

        onCoinAnimationFinishedEvent(collected);

        int now = all;
        int rem = collected;

        while (now <= collected + all)
        {
            coinsText.text = now.ToString();
            coinsText2.text = now.ToString();
            nowCoinsText.text = "+" + rem.ToString();

            now++;
            rem--;

            yield return new WaitForSeconds(0.02f);
		}
		
        yield return new WaitForSeconds(1.0f);

        nowCoinsText.gameObject.SetActive(false);
    }


    private IEnumerator CoinAnimationFromVideo(int collected, int all)
    {
        yield return new WaitForSeconds(2.0f);

        onCoinAnimationFinishedEvent(collected);

        int now = all;
        int rem = collected;

        while (now <= collected + all)
        {
            coinsText.text = now.ToString();
            coinsText2.text = now.ToString();
            dubleCoinButtonCoinsText.text = "+" + rem.ToString();

            now++;
            rem--;

            yield return new WaitForSeconds(0.02f);
        }
    }


    private IEnumerator CameraSliderBackwards()
    {
        // to let the UI settle
        yield return null;
        yield return null;
        yield return null;


        if (needToReanimateCamera)
        {
            UnityEngine.Object.FindObjectOfType<RiseUp>().SlideUp();
        }
    }

    private void CloudSaveSyncronize()
    {
        if (SaveManager.Instance.AutoSync == CloudSaveAutoSync.On)
        {
            cloudSaveIndicator.IndicateProgress();
            SaveManager.Instance.Syncronize(success => {
                if (cloudSaveIndicator == null) return; // Might be destroyed already if timeout happened

              if (success)
                    cloudSaveIndicator.IndicateSuccess();
              else 
                    cloudSaveIndicator.IndicateError(); });
        }
        else
            cloudSaveIndicator.IndicateError();
    }

    private void IncrementAnalytics()
    {
        if(SaveManager.Instance.IsFreeCheckpointsGranted())
        {
            return;
        }
        
        int currentExposure = PlayerPrefs.GetInt("Freecheckpoints_Number", 0);
        currentExposure++;
       PlayerPrefs.SetInt("Freecheckpoints_Number", currentExposure);
       AnalyticsManager.LogEvent("FreeCheckpointsButtonAppeared");
    }

    /// <summary>
    /// Raises the will close event.
    /// </summary>
    public override void OnWillClose()
    {
        base.OnWillClose();

        StopAllCoroutines();

        

        Animator.SetBool("Open", false);
        RiseUp.instance.SlideDown();

        needToReanimateCamera = true;

        for (int i = 0; i < firework.Count; ++i)
            firework[i].Stop();

        for (int i = 0; i < deactivateUponClose.Count; ++i)
            deactivateUponClose[i].SetActive(false);
    }

	//To get the Prices for Checkpoints
    
    private void RequestItemPrices() 
    {
        if(productPrice != null) 
        {
            return;
        }
                
        string[] productIds = { Products.FreeCheckpoints.ToString() };
        
        isPricesDownloading = true;
        PluginManager.Instance.Microtransactions.RequestProductData(productIds, productResult =>
        {
            Logger.Log("StoreGUI: Prices arrived, success: " + productResult.success);
            isPricesDownloading = false;
            
            if (productResult.success) 
            {
                foreach (ProductData prodItem in productResult.result) 
                {
                    productPrice = prodItem.FormattedPrice;
                }
            }
            
            if (pendingPurchase != null)
            {
                Logger.Log("StoreGUI: Pending purchase: " + pendingPurchase.ToString());
                InitiatePurchase(pendingPurchase.Value);
            }
        }); //Get The Prices
    }
	
    private IEnumerator UpdatePrices()
    {
        if(purchaseCost != null)
        {
            while(true)
            {
                if (productPrice != null)
                {
                    purchaseCost.text = freeCheckpointsString + " " + productPrice;
                }
                yield return new WaitForSeconds(1.2f);
            }
        }
    }

    /// <summary>
    /// Setups the checkpoint button.
    /// </summary>
    private void SetupCheckpointButton()
    {
        foreach (CheckpointButtonReferences button in checkpointButtonReferences)
        {
            if (button == null) continue;
            // The portions of the checkpoint button that are different are children of this object
            ConditionalObject buttonRef = button.GetComponent<ConditionalObject>();
            if (buttonRef == null)
                break;
            buttonRef.Check();
            if (buttonRef.gameObject.activeSelf)
                checkpointButtonReference = button;
        }

        if (checkpointButtonReference != null)
        {
            checkpointButtonReference.gameObject.SetActive(false);

            if (GameController.Instance.playStatsController.IsCheckpointAvaible() && GameController.Instance.state != GameState.FinishedSuccess)
            {
                IncrementAnalytics();

                checkpointButtonReference.gameObject.SetActive(true);

                if (PlatformChecker.PlatformType == PlatformTypes.TV)
                {
                    EventSystem.current.SetSelectedGameObject(checkpointButtonReference.gameObject);
                }

                if (videoRewardButtonController == null)
                {
                    videoRewardButtonController = videoRewardButton.GetComponent<ButtonController>();
                }


                if (ChanceAdManager.Instance.IsChina())
                {
                    videoRewardButtonController.originalInteractable = true;
                    videoRewardButton.interactable = true;

                    videoRewardButtonIcon.gameObject.SetActive(true);
                    videoRewardGrayIcon.gameObject.SetActive(false);
                    videoRewardButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonPurple);
                }
                else
                {
                    if (AdvertManager.Instance.IsRewardVideoLoaded())
                    {
                        videoRewardButtonController.originalInteractable = true;
                        videoRewardButton.interactable = true;

                        videoRewardButtonIcon.gameObject.SetActive(true);
                        videoRewardGrayIcon.gameObject.SetActive(false);
                        videoRewardButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonPurple);
                    }
                    else
                    {
                        videoRewardButtonController.originalInteractable = false;
                        videoRewardButton.interactable = false;

                        videoRewardButtonIcon.gameObject.SetActive(false);
                        videoRewardGrayIcon.gameObject.SetActive(true);
                        videoRewardButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGray);
                    }

                }

                int chechpointIndex = GameController.Instance.playStatsController.lastCheckpoint.lastCheckpointValue;

                int checkpointCost = ConfigDatabase.Instance.GetCheckpointCostForValue(chechpointIndex);

                if(checkpointCost == 0 || SaveManager.Instance.IsFreeCheckpointsGranted())
                {
                    checkpointButtonReference.costObject.SetActive(false);
                    checkpointButtonReference.freeObject.SetActive(true);
                }
                else
                {
                    checkpointButtonReference.costObject.SetActive(true);
                    checkpointButtonReference.freeObject.SetActive(false);

                    checkpointButtonReference.checkpointCostText.text = checkpointCost.ToString();
                }
            }
        }
    }
    

    /// <summary>
    /// When level is at the end of level pack?
    /// </summary>
    private void SetupNextButton()
    {
        // Get next level's information
        nextLevelPack = GameController.Instance.stageData.levelPackNumber;
        nextLevelNumber = GameController.Instance.stageData.levelNumber;
        if (nextLevelPack >= 0)
        {
            isThisTheLastLevelOfThePack = nextLevelNumber >= Database.Instance.levelPacks[nextLevelPack].levelResources.Length - 1;
        }

        // Update values to should be already unlocked stage
        if (isThisTheLastLevelOfThePack)
        {
            nextLevelPack++;
            nextLevelNumber = 0;
        }
        else
        {
            nextLevelNumber++;
        }


        // Is the next level available?
		if ( (SaveManager.Instance.IsLevelUnlocked(nextLevelPack, nextLevelNumber)) || 
		     ( (isThisTheLastLevelOfThePack) && (nextLevelPack < Database.Instance.levelPacks.Length) ) ) {
			nextButon.gameObject.SetActive (true);
		} else {
			nextButon.gameObject.SetActive (false);
		}
    }
    

    /// <summary>
    /// Setups the leaderboard button.
    /// </summary>
    private void SetupLeaderboardButton()
    {
        if (leaderboardButton != null && PluginManager.Instance.GamePlatform.IsSignedIn())
        {
            leaderboardButton.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Setups the double coins button.
    /// </summary>
    private void SetupDoubleCoinsButton()
    {
        // Bail, if in editor...
        if (doubleCoinButton == null)
        {
            return;
        }


        // Show DoubleCoin button only when user has not yet doubled coins
        if (!GameController.Instance.PlayStats.dailyCoinsDoubled)
        {


            // Get coins collected from level
            int coins = GameController.Instance.PlayStats.NumberOfCoinsCollected;
            

            // Check daily challenge and is there no coins given at all
            if (GameController.Instance.IsDailyChallenge && coins > 0 && ChanceAdManager.Instance.IsChina())
            {
                // Open subbutton
                if (doubleCoinSubbuttons != null)
                {
                    doubleCoinSubbuttons.Reset();
                    doubleCoinSubbuttons.Open();
                }
                
                doubleCoinButton.gameObject.SetActive(true);
                // Show the amount of coins
                if (dubleCoinButtonCoinsText != null)
                {
                    dubleCoinButtonCoinsText.text = "+" + coins;
                }
 
                // activate double coins button Rich

                if ((doubleCoinsGrayIcon != null))
                {
                    doubleCoinsButtonIcon.enabled = true;
                    doubleCoinsGrayIcon.enabled = false;
                    doubleCoinsButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGreen);
                }

            }
            else if (GameController.Instance.IsDailyChallenge && coins > 0 && AdvertManager.Instance.IsRewardVideoLoaded())
            {

                // Open subbutton
                if (doubleCoinSubbuttons != null)
                {
                    doubleCoinSubbuttons.Reset();
                    doubleCoinSubbuttons.Open();
                }
                

                doubleCoinButton.gameObject.SetActive(true);
                // Show the amount of coins
                if (dubleCoinButtonCoinsText != null)
                {
                    dubleCoinButtonCoinsText.text = "+" + coins;
                }

                // activate double coins button Rich

                if ((doubleCoinsGrayIcon != null))
                {
                    doubleCoinsButtonIcon.enabled = true;
                    doubleCoinsGrayIcon.enabled = false;
                    doubleCoinsButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGreen);
                }

            }
            
        }
    }


    /// <summary>
    /// Setups the daily progress.
    /// </summary>
    private void SetupDailyProgress()
    {
        // Fill progress bar
        float best = SaveManager.Instance.GetDailyChallengePercentage() / 100f;


        // Lane finished?
        if (GameController.Instance.state == GameState.FinishedSuccess)
        {
            dailyProgress.SetProgress(1.0f);
        }
        else
        {
            dailyProgress.SetProgress(GameController.Instance.PlayStats.progress);
        }
               

        // Show the best record
        bestDailyPercentProgress.SetProgress(best);

        // Hide new text
        newText.SetActive(false);
    }


    /// <summary>
    /// Setups the progress bar on canvas depending on level vs daily challenge.
    /// </summary>
    private void SetupNormalProgress()
    {
        // Normal stage completetion percentage
        percentProgress.SetProgress(GameController.Instance.PlayStats.progress);


        // Format color: red if < 100 % and green if == 100%
        int currentPercentage = Mathf.RoundToInt(GameController.Instance.PlayStats.progress * 100f);
        percentProgress.SetColor(currentPercentage != 100 ? Color.red : Color.green);

        
        // Get previous sucessfull attempts
        int levelpack = GameController.Instance.stageData.levelPackNumber;
        int level = GameController.Instance.stageData.levelNumber;
        bestPercentProgress.SetProgress(SaveManager.Instance.GetBestPercentage(levelpack, level));
    }


    /// <summary>
    /// Setups the progress bar on canvas depending on level vs daily challenge.
    /// </summary>
    private void SetupProgressBar(int pointsCollected)
    {
        // Bail out, if in editor
        if (progressBar == null)
        {
            return;
        }

        // Set progress bar sections setting
        progressBar.SetStarValue(0, ConfigDatabase.Instance.pointsConfig.easyPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
        progressBar.SetStarValue(1, ConfigDatabase.Instance.pointsConfig.mediumPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
        progressBar.SetStarValue(2, ConfigDatabase.Instance.pointsConfig.hardPoints, ConfigDatabase.Instance.pointsConfig.TotalPoints);
        progressBar.onLightUpStarsEvent = onLightUpStarsEvent;

        StartCoroutine(RollUpProgressBar(pointsCollected));
    }


    /// <summary>
    /// Count up the coins on progress bar.
    /// </summary>
    /// <returns>The up progress bar.</returns>
    /// <param name="pointsCollected">Points collected.</param>
    private IEnumerator RollUpProgressBar(int pointsCollected)
    {
        int totalPoints = ConfigDatabase.Instance.pointsConfig.TotalPoints;
        for (int currentProgress = 0; currentProgress <= pointsCollected; currentProgress++)
        {
            yield return new WaitForSeconds(0.04f);
            progressBar.SetTotalPointsProgresss(currentProgress, totalPoints, GameController.Instance.state == GameState.FinishedSuccess);
        }
    }


    /// <summary>
    /// Shows Daily Challenge tip.
    /// </summary>
    private void ShowDailyTip(bool success)
    {
        if (success)
        {
            string key = ConfigDatabase.Instance.tipsConfig.dailyFinished.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.dailyFinished.number + 1);
            if (PlatformChecker.PlatformType == PlatformTypes.TV && LanguageManager.Instance.HasKey(key + ".TV"))
                key = key + ".TV";
            hintText.text = LanguageManager.Instance.GetTextValue(key);
        }
        else
        {
            string key = ConfigDatabase.Instance.tipsConfig.diedOnDaily.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedOnDaily.number + 1);
            if (PlatformChecker.PlatformType == PlatformTypes.TV && LanguageManager.Instance.HasKey(key + ".TV"))
                key = key + ".TV";
            hintText.text = LanguageManager.Instance.GetTextValue(key);
        }
    }

    private void ShowTutorialTip(bool success, int section)
    {
        if (success)
        {
            string key = "Tutorial.Tip.Finished." + section;

            if (PlatformChecker.PlatformType == PlatformTypes.TV && LanguageManager.Instance.HasKey(key + ".TV"))
                key = key + ".TV";

            hintText.text = LanguageManager.Instance.GetTextValue(key);
        }
        else
        {
            string key = "Tutorial.Tip.Died." + section;

            if (PlatformChecker.PlatformType == PlatformTypes.TV && LanguageManager.Instance.HasKey(key + ".TV"))
                key = key + ".TV";

            hintText.text = LanguageManager.Instance.GetTextValue(key);
        }
    }

    /// <summary>
    /// Shows the tip.
    /// </summary>
    /// <param name="success">If set to <c>true</c> success.</param>
    /// <param name="difficulty">Difficulty.</param>
    /// <param name="points">Points.</param>
    private void ShowTip(bool success, LaneType difficulty, int points)
    {
        // Success
        if (success)
        {

            // 1,2, or 3 stars
            if (points >= ConfigDatabase.Instance.pointsConfig.easyPoints)
            {
                string key = ConfigDatabase.Instance.tipsConfig.stageFinished.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.stageFinished.number + 1);
                if (PlatformChecker.PlatformType == PlatformTypes.TV && LanguageManager.Instance.HasKey(key + ".TV"))
                    key = key + ".TV";
                hintText.text = LanguageManager.Instance.GetTextValue(key);

            }
            // Cleared the level but without a single star
            else
            {
                hintText.text = LanguageManager.Instance.GetTextValue("Tip.StageFinished.WithoutStar");
            }



        }


        


        // Died
        else
        {

            // Died on hard
            if (difficulty == LaneType.Hard)
            {
                string key = ConfigDatabase.Instance.tipsConfig.diedOnHard.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedOnHard.number + 1);
                if (PlatformChecker.PlatformType == PlatformTypes.TV && LanguageManager.Instance.HasKey(key + ".TV"))
                    key = key + ".TV";
                hintText.text = LanguageManager.Instance.GetTextValue(key);

            }


            // Anything else
            else
            {
                string key = ConfigDatabase.Instance.tipsConfig.diedElsewhere.key + "." + UnityEngine.Random.Range(1, ConfigDatabase.Instance.tipsConfig.diedElsewhere.number + 1);
                if (PlatformChecker.PlatformType == PlatformTypes.TV && LanguageManager.Instance.HasKey(key + ".TV"))
                    key = key + ".TV";
                hintText.text = LanguageManager.Instance.GetTextValue(key);
            }
        }
    }


    /// <summary>
    /// Restarts the game.
    /// </summary>
    public void ButtonRestartGame()
    {
        Debug.Log("Restart");

        // Start transition
        ScreenTransition.Instance.Cover(0);

        // Wait while screen covers
        StartCoroutine(RestartGameAfter(0.9f, false));
		Plugin_Miririo.Instance.show_insert ();
    }


    /// <summary>
    /// Restarts the game after seconds.
    /// </summary>
    /// <returns>The game after.</returns>
    /// <param name="seconds">Seconds.</param>
    private IEnumerator RestartGameAfter(float seconds, bool fromCheckpoint)
    {
        Animator.SetBool("Open", false);


        // Close player
        RiseUp.instance.SlideDown();
        needToReanimateCamera = true;

        // Close firework gameobjects
        for (int i = 0; i < firework.Count; ++i)
            firework[i].Stop();

        for (int i = 0; i < deactivateUponClose.Count; ++i)
            deactivateUponClose[i].SetActive(false);


        // Starts the game (so between scenes don't destroy this instance)

        GameController.Instance.RestartGame(fromCheckpoint);


        // Wait while current animation
        while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
        {
            yield return null;
        }


        // Wait for there is life === animation is completed
        while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }
        while (!SceneLoader.ActivateLevel())
        {
            // wait until we can actually activate the level
            yield return null;
        }
    }

    /// <summary>
    /// Starts the next level.
    /// </summary>
    public void ButtonNextLevel()
    {
        if (GameController.Instance.IsNormalStage)
        {
            // Get information what was the next level
            if (nextLevelPack >= Database.Instance.levelPacks.Length)
            {
                Hashtable data= new Hashtable();

                menuSystem.popupLayer.OpenPanel(comingSoonPopup, data);



            }
            else if (!SaveManager.Instance.IsLevelUnlocked(nextLevelPack, nextLevelNumber))
            {
                // The next pack is still locked: nothing would load, so the pack locked popup tells why.
                Hashtable data = new Hashtable();
                data.Add(PackLockedPopup.starsData, ConfigDatabase.Instance.progressConfig.levelpackRequirements[nextLevelPack]);
                data.Add(PackLockedPopup.collectedStarsData, SaveManager.Instance.GetTotalCollectedStars());
                data.Add(PackLockedPopup.levelPackNumberData, nextLevelPack);
                menuSystem.popupLayer.OpenPanel(packLockedPopup, data);
            }
            else
            {

                // Start transition
                ScreenTransition.Instance.Cover(0);
                
                OnWillClose();

                StartCoroutine(NextLevelAfter(ScreenTransition.Instance.transitionTime));
            }
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            ButtonRestartGame();
        }
        else
        {
            // Start transition
            ScreenTransition.Instance.Cover(0);

            OnWillClose();
            
            StartCoroutine(NextLevelAfter(ScreenTransition.Instance.transitionTime));
        }
    }


    /// <summary>
    /// Starts the next level.
    /// </summary>
    private IEnumerator NextLevelAfter(float seconds)
    {
        GameController.Instance.NextLevel();


        // Wait while current animation
        while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
        {
            yield return null;
        }


        // Wait for there is life === animation is completed
        while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }
        SceneLoader.ActivateLevel();
    }
    

    /// <summary>
    /// Opens the main menu. 
    /// </summary>
    public void ButtonReturnToMainMenu()
    {
        // Start transition
        ScreenTransition.Instance.Cover(0);

        OnWillClose();

        StartCoroutine(ButtonReturnToMainMenuAfter(ScreenTransition.Instance.transitionTime));
    }


    /// <summary>
    /// Opens the main menu after seconds.
    /// </summary>
    /// <returns>The return to main menu after.</returns>
    /// <param name="seconds">Seconds.</param>
    private IEnumerator ButtonReturnToMainMenuAfter(float seconds)
    {
        GameController.Instance.ReturnToMainMenu(false);
        

        // Wait while current animation
        while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
        {
            yield return null;
        }


        // Wait for there is life === animation is completed
        while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            yield return null;
        }
        SceneLoader.ActivateLevel();
    }

    /// <summary>
    /// Store listener
    /// </summary>
    public void ButtonShopPressed()
    {
        OnWillClose();
        StartCoroutine(ButtonShopAfter(ScreenTransition.Instance.transitionTime));
    }
    
    /// <summary>
    /// Let user return to main menu then open the specific menu.
    /// </summary>
    /// <returns>The open after.</returns>
    /// <param name="seconds">Seconds.</param>
    IEnumerator ButtonShopAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        
        GameController.Instance.ReturnToMainMenu(true);
        SceneLoader.ActivateLevel();
    }


    /// <summary>
    /// Start slotmachine function.
    /// </summary>
    public void ButtonSlotMachine()
    {
        Hashtable data = new System.Collections.Hashtable(1);
        this.MenuSystem.guiLayer.OpenPanel(slotmachineGui, data);
        
        GameGuiController.Instance.SetBackground(true, 0.3f);

        string logKey = "slotmachinePressed";
        
        Dictionary<string, string> logValue = new Dictionary<string, string>();
        logValue.Add("location", "results");
        
        AnalyticsManager.LogEvent(logKey, logValue);

    }

    /// <summary>
    /// Doubles the collected coins by watching a video.
    /// </summary>
    public void ButtonDoubleCoins()
    {
        Logger.Log("Double coins press");


        // Bail out if user triggers multiple button pressings..
        if (GameController.Instance.PlayStats.dailyCoinsDoubled)
        {
            return;
        }

        // Show the waitinblocker first
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected => {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                if (AdvertManager.Instance.IsRewardVideoLoaded())
                {
                    videoRewardType = VideoRewardType.DoubleCoin;
                    AdvertManager.Instance.ShowRewardVideo(OnVideoFinishedResultEvent);
                    Logger.Log("Double show ad");
                }
                else
                {
                    AdvertManager.Instance.LoadRewardVideo();
                    if (ChanceAdManager.Instance.IsChina())
                    {
                        this.MenuSystem.WaitLoadAd();
                    }
                }
            }
            else
            {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
        parameters.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());

        AnalyticsManager.LogEvent("DoubleCoinPressed", parameters);
    }


    /// <summary>
    /// Clicking checkpoint icon initiates purchasing checkpoint.
    /// </summary>
    public void ButtonCheckpointRewardVideo()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected => {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                if(AdvertManager.Instance.IsRewardVideoLoaded())
                {
                    if (ChanceAdManager.Instance.IsChina())
                    {
                        videoRewardType = VideoRewardType.Checkpoint;
                        AdvertManager.Instance.ShowRewardVideo(OnVideoFinishedResultEvent);
                    }
                    else
                    {
                        videoRewardButtonIcon.gameObject.SetActive(false);
                        videoRewardGrayIcon.gameObject.SetActive(true);

                        videoRewardButton.interactable = false;

                        videoRewardType = VideoRewardType.Checkpoint;
                        AdvertManager.Instance.ShowRewardVideo(OnVideoFinishedResultEvent);
                    }
                }
                else
                {
                    AdvertManager.Instance.LoadRewardVideo();
                    if (ChanceAdManager.Instance.IsChina())
                    {
                        this.MenuSystem.WaitLoadAd();
                    }
                }
            }
            else
            {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
        AnalyticsManager.LogEvent("VideoCheckpointPressed");
    }

    /// <summary>
    /// Start Animate close 
    /// </summary>
    private void AnimateClose()
    {
        Animator.SetBool(UnityEngine.Animator.StringToHash("Open"), false);
    }

   

        /// <summary>
    /// Decide what to do with the video result.
    /// </summary>
        private void OnVideoFinishedResultEvent(AdvertManager.VideoFinishedResult res,int amount)
    {
        // Load new ad
        AdvertManager.Instance.LoadRewardVideo();

        Logger.Log("Double coins finish " + videoRewardType + " " + res);

        // Decide what to do depending of success
        if (res == AdvertManager.VideoFinishedResult.Completed)
        {
            switch (videoRewardType)
            {
                case VideoRewardType.None:
                    return;
                case VideoRewardType.Checkpoint:
                    // Start transition
                    ScreenTransition.Instance.Cover(0);

                    StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, true));
                    break;

                case VideoRewardType.DoubleCoin:
                    {
                        // Update coins gui
                        int levelCoins = GameController.Instance.PlayStats.NumberOfCoinsCollected;
                        int totalCoins = SaveManager.Instance.GetTotalCollectedCoins();

                        StartCoroutine(AnimateCoins(1.0f, totalCoins, totalCoins + levelCoins));


                        // Give coins
                        SaveManager.Instance.AddCoinsOutsideOfStage(levelCoins);

                        // Hide button and icon
                        doubleCoinButton.interactable = false;
                        if (doubleCoinsGrayIcon != null && !ChanceAdManager.Instance.IsChina())
                        {
                            
                            doubleCoinsButtonIcon.enabled = false;
                            doubleCoinsGrayIcon.enabled = true;
                            doubleCoinsButtonBackground.color = Database.Instance.GetColor(ColorType.ButtonGray);
                        }
                        
                        GameController.Instance.PlayStats.dailyCoinsDoubled = true;
                                

                        // Update gui string..

                        if (ChanceAdManager.Instance.IsChina())
                        {
                            doubleCoinButton.gameObject.SetActive(false);
                            this.MenuSystem.GetCoins(GameController.Instance.PlayStats.NumberOfCoinsCollected);
                        }

                        StartCoroutine(CoinAnimationFromVideo(levelCoins, totalCoins));
                        doubleCoinButton.interactable = false;

                        // Analytics
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        parameters.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
                        parameters.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());

                        AnalyticsManager.LogEvent("DoubleCoinSuccess", parameters);
                        PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.DoubleCoinSucceeded.ToString(), levelCoins);

                        CloudSaveSyncronize();
                        break;
                    }
            }


            Logger.Log("FyberAdProvider OnVideoFinishedResultEvent: Completed, videoRewardType: " + videoRewardType);

            videoRewardType = VideoRewardType.None;
            
        }
        else
        {
            ButtonController.onClickEvent(false);
            switch (videoRewardType)
            {
                case VideoRewardType.None:
                    return;
                case VideoRewardType.Checkpoint:

                    if (ChanceAdManager.Instance.IsChina())
                    {
                        ButtonReturnToMainMenu();
                    }

                    AnalyticsManager.LogEvent("CheckpointVideoFailed");
                    
                    break;
                case VideoRewardType.DoubleCoin:
                {
                    // Analytics
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("coins", GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString());
                    parameters.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());

                    AnalyticsManager.LogEvent("DoubleCoinFailed", parameters);
                    break;
                }
            }
            Logger.Log("FyberAdProvider OnVideoFinishedResultEvent: Dismissed, videoRewardType: " + videoRewardType);
        }
    }
 

 
        
    /// <summary>
    /// Animates the coins from given to given value by the time.
    /// </summary>
    /// <returns>Just a coin.</returns>
    /// <param name="animTime">Animation duration in seconds.</param>
    /// <param name="coin">Start coin value</param>
    /// <param name="maxCoin">Max coins shown</param>
    private IEnumerator AnimateCoins(float animTime, int coin, int maxCoin)
    {
      yield break;
        
    }



    /// <summary>
    /// Share result to facebook.
    /// </summary>
    public void ButtonFacebookPressed()
    {
        
        int starCount = 0;
        if (ConfigDatabase.Instance.pointsConfig.easyPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 1;
        }
        if (ConfigDatabase.Instance.pointsConfig.mediumPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 2;
        }
        if (ConfigDatabase.Instance.pointsConfig.hardPoints <= GameController.Instance.PlayStats.NumberOfPointsCollected)
        {
            starCount = 3;
        }
        
		string tries = String.Empty;
		string stageNumber = String.Empty;
		string stageNumberShare = String.Empty;
		if (GameController.Instance.IsNormalStage) 
		{	
            int levelpack = GameController.Instance.stageData.levelPackNumber;
			stageNumber = ((levelpack * ConfigDatabase.Instance.stagesInPack) + GameController.Instance.stageData.levelNumber + 1).ToString();
			stageNumberShare = String.Format(LanguageManager.Instance.GetTextValue("StageInfo.Stage"), stageNumber);
            tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetLevelProgress(levelpack, GameController.Instance.stageData.levelNumber).tries, 10).ToString();
		}
		else if (GameController.Instance.IsDailyChallenge)
		{
			stageNumber = "dailyChallenge";
			stageNumberShare = LanguageManager.Instance.GetTextValue("StageInfo.DailyChallenge");
			tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10).ToString();
		}
        else if (GameController.Instance.IsTutorial)
	    {
		    stageNumber = GameController.Instance.tutorialData.sectionNumber.ToString();
		    tries = "tutorial";
	    }

        int percentage = Mathf.RoundToInt(GameController.Instance.PlayStats.progress * 100f);

        // Show the waitinblocker first
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected => {

            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                Umeng.Analytics.Event("Share");

                if (ChanceAdManager.Instance.IsChina())
                {
                    ShareInstance.Instance.ReadlyShare();
                }
                else
                {
                    SendShare(starCount, stageNumberShare, percentage);
                    SendAnalytics(tries, stageNumber, percentage);
                }


            }
            else
            {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }

    #region facebook_share

    private static void SendShare(int starCount, string stageNumberShare, int percentage)
    {
        SocialHandler.ShareData data = new SocialHandler.ShareData();

        string caption = string.Empty;
        if (GameController.Instance.state == GameState.FinishedSuccess)
        {
            caption = string.Format(LanguageManager.Instance.GetTextValue("Share.Caption.Success"), stageNumberShare);
        }
        else
        {
            caption = string.Format(LanguageManager.Instance.GetTextValue("Share.Caption.Failed"), percentage, stageNumberShare);
        }

        data.name = "Give It Up!";
        data.link = "https://share.example/game/?preview=1";
        data.caption = caption;
        data.description = LanguageManager.Instance.GetTextValue("Share.Description");

        Logger.Log("Share with " + data);

        SocialHandler.FacebookShare(data);
    }

    #endregion

    private static void SendAnalytics(string tries, string stageNumber, int percentage)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        int triesCount;
        parameters.Add("tries", Int32.TryParse(tries, out triesCount) ? AnalyticsManager.RoundDown(triesCount, 10).ToString() : tries);
        parameters.Add("percent", AnalyticsManager.RoundDown(percentage, 10).ToString());
        AnalyticsManager.LogEvent("sharePressed", parameters);
    }

    /// <summary>
    /// Opens leaderboards with proper themes for the mode. Daily challenge gets champions list
    /// </summary>
    public void ButtonLeaderboardPressed()
    {
        // Show the waitinblocker first
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected => {

            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                PluginManager.Instance.GamePlatform.ShowAllLeaderboards(LeaderboardData.TimeScope.AllTime);
            }
            else
            {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }


    /// <summary>
    /// Opens rating dialog in case the user changes
    /// his mind.
    /// </summary>
    public void ButtonRatePressed()
    {
        // Show the waitinblocker first
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(connected => {

            WaitingBlocker.Instance.HideWaitingBlocker();

            if (connected)
            {
                this.MenuSystem.ShowRateItDialog();
                AnalyticsManager.LogEvent("RatePressed");
            }
            else
            {
                this.MenuSystem.ShowNoConnectionDialog();
                AnalyticsManager.LogEvent("NoInternetConnection");
            }
        });
    }


    /// <summary>
    /// Starts current level from lastCheckpoint regardless
    /// of position.
    /// </summary>
    public void ButtonCheckpointPressed()
    {
        int chechpointIndex = GameController.Instance.playStatsController.lastCheckpoint.lastCheckpointValue;
        int coins = SaveManager.Instance.GetTotalCollectedCoins();
        int checkpointCost = ConfigDatabase.Instance.GetCheckpointCostForValue(chechpointIndex);

        if(SaveManager.Instance.IsFreeCheckpointsGranted())
        {
            ScreenTransition.Instance.Cover(0);
            StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, true));
        }
        else
        {
            if (coins >= checkpointCost)
            {
                SaveManager.Instance.ReduceCoins(checkpointCost);

                // Start transition
                ScreenTransition.Instance.Cover(0);
                StartCoroutine(RestartGameAfter(ScreenTransition.Instance.transitionTime, true));

                PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.CheckpointUsed.ToString(), checkpointCost);
            }
            else
            {
                int difference = Mathf.Abs(coins - checkpointCost);

                Hashtable data = new Hashtable();
                data.Add("difference", difference);
                data.Add("EnableBackground", true);
                this.MenuSystem.popupLayer.OpenPanel(coinPopup, data);
            }
        }
    }


    public void GrantFreeCheckpoints_before()
    {
        Hashtable data = new Hashtable();

        this.MenuSystem.popupLayer.OpenPanel(this.messagePopup, data);

    }
    /// <summary>
    /// Initiates purchasing free checkpoints
    /// </summary>
    public void ButtonPurchaseCheckpointPressed()
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InitiatePurchase(Products.FreeCheckpoints);
       
    }
    
    /// <summary>
    /// Purchases the product.
    /// </summary>
    /// <param name="product">Product.</param>
    private void InitiatePurchase(Products product)
    {
        WaitingBlocker.Instance.ShowWaitingBlocker();
        PluginManager.Instance.Microtransactions.BuyProduct(product.ToString(), false, buyResult =>
        {
            WaitingBlocker.Instance.HideWaitingBlocker();

            if (!buyResult.success)
            {
                Logger.Log("StoreGUI: Purchase not completed: " + product.ToString());
                return;
            }
            
            SaveManager.Instance.SetFreeCheckpoints(true);
            SaveManager.Instance.SetBonusRemoveAdsGiven(true);
            SetupCheckpointButton();
			
			string body = LanguageManager.Instance.GetTextValue("Popup.Purchase.Success");
			string button = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
			
			this.MenuSystem.ShowPopupMessage(MessagePopup.IconType.Info, body, 1, 
			                      new Color[]{ Database.Instance.GetColor(ColorType.ButtonGreen) }, 
			                      new string[]{ button }, index => 
			{
				this.MenuSystem.popupLayer.CloseCurrent();
			});
			int freeCheckpoints = AnalyticsManager.RoundDown(PlayerPrefs.GetInt("Freecheckpoints_Number", 0), 10);
			AnalyticsManager.LogEvent("FreeCheckpointsBought", "afterImpressions", freeCheckpoints.ToString());
			AnalyticsManager.LogEvent("InAppSucceeded", "product", product.ToString());
		});
    }
}
