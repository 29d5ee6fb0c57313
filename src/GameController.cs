/*
 * Drives one play session in the in-game scene. It creates the shared databases and managers,
 * reads the scene data that picks a normal stage, daily challenge, tutorial or restart, and then
 * sets up music, level, ball, camera and the other subsystems in a fixed order over several
 * frames. Progress is tracked in the state and musicSelectState fields and announced through the
 * event delegates. The ball appears once state reaches Initialized, play starts from StartGame,
 * and KillBall or FinishGame end the run through EndGame. Scene changes carry a Hashtable keyed by
 * the constants below, and a restart hands the already built level to the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;

public partial class GameController : MonoBehaviour, IInputListener
{
    /// <summary>
    /// Keys of the Hashtable passed between scenes. OnLevelDataSet reads them, and RestartGame,
    /// NextLevel and ReParentLevelOnRestart write them. Which of the first three keys is present
    /// decides the run mode.
    /// </summary>
    public const string StageData = "stageData";
    public const string DailyChallengeData = "dailyChallenge";
    public const string TutorialData = "tutorialData";
    public const string RestartedData = "restarted";
    public const string PersistentLevelData = "persistentLevel";
    public const string StartPositionData = "startPosition";
    public const string CheckpointData = "checkpointData";

    /// <summary>
    /// Prefabs instantiated once in Awake as children of this object. The spawned copies go into
    /// the hidden fields below, and those copies are what the rest of the class uses.
    /// </summary>
    public Database prefabDatabasePrefab;
    public ConfigDatabase configDatabasePrefab;
    public SaveDatabase saveDatabasePrefab;
    public SectionDatabase sectionDatabasePrefab;
    public SaveManager saveManagerPrefab;
    public AudioEvents audioControllerPrefab;
    public AchievementController achievementControllerPrefab;
    public QualityManager qualityManagerPrefab;
    public DailyEventController dailyEventControllerPrefab;

    /// <summary>
    /// Scene components wired in the inspector; Initialize calls their setup methods in a fixed
    /// order.
    /// </summary>
    public BeatController beatController;
    public LevelController levelController;
    public BallController ballController;
    public InputController inputController;
    public CameraController cameraController;
    public BackgroundShaderController backgroundController;
    public PlayStatsController playStatsController;
    public FloatingNumberController floatingNumberController;
    public StartMachineController startMachine;
    public BigPercent percentInBackground;

    [HideInInspector]
    public Database prefabDatabase;
    [HideInInspector]
    public ConfigDatabase configDatabase;
    [HideInInspector]
    public SaveDatabase saveDatabase;
    [HideInInspector]
    public SectionDatabase sectionDatabase;
    [HideInInspector]
    public SaveManager saveManager;
    [HideInInspector]
    public AudioEvents audioController;
    [HideInInspector]
    public AchievementController achievementController;
    [HideInInspector]
    public QualityManager qualityManager;
    [HideInInspector]
    public DailyEventController dailyEventController;

    /// <summary>
    /// OnLevelDataSet sets each of these from its own key, or to null. Chained branches elsewhere
    /// test normal stage first, then daily challenge, then tutorial. With none set, InitLevel
    /// builds a debug level.
    /// </summary>
    public StageData stageData;
    public DailyChallengeData dailyChallengeData;
    public TutorialData tutorialData;
    bool isRestarted;

    public bool IsNormalStage { get { return stageData != null; } }
    public bool IsDailyChallenge { get { return dailyChallengeData != null; } }
    public bool IsTutorial { get { return tutorialData != null; } }
    public bool IsRestarted { get { return isRestarted; } }

    /// <summary>
    /// Stats carried over from a checkpoint restart. InitBall starts the ball at their last
    /// checkpoint position and InitStats seeds the play stats with them. Unlike the mode fields,
    /// this is left unchanged when the scene data lacks its key.
    /// </summary>
    PlayStats checkpointData;
    public PlayStats SavedCheckpointAfterRestart { get { return checkpointData; } }
    public PlayStats PlayStats { get { return playStatsController.playStats; } }

    /// <summary>
    /// persistentLevel is a level object handed over by ReParentLevelOnRestart. startPosition, when
    /// given, overrides every other spawn point. startTimer is stamped at the end of Initialize and
    /// gates input.
    /// </summary>
    Level persistentLevel;
    Position? startPosition;
    float startTimer;

    /// <summary>
    /// Falls back to a scene search only while the cached field is unset, as before Awake has run.
    /// ReferenceEquals skips Unity's overloaded null comparison.
    /// </summary>
    public static GameController Instance { get { if (ReferenceEquals(instance, null)) instance = FindObjectOfType<GameController>(); return instance; } }
    private static GameController instance;

    // Use this for initialization
    void Awake()
    {


        // -1 leaves the frame rate at the platform default.
        Application.targetFrameRate = -1;
        instance = this;

        // The databases are spawned before the SaveManager because its Init takes the save and
        // config databases.
        prefabDatabase = Instantiate(prefabDatabasePrefab, transform, false);
        configDatabase = Instantiate(configDatabasePrefab, transform, false);
        saveDatabase = Instantiate(saveDatabasePrefab, transform, false);
        sectionDatabase = Instantiate(sectionDatabasePrefab, transform, false);

        saveManager = Instantiate(saveManagerPrefab, transform, false);
        saveManager.Init(saveDatabase, configDatabase);

        audioController = Instantiate(audioControllerPrefab, transform, false);
        achievementController = Instantiate(achievementControllerPrefab, transform, false);
        qualityManager = Instantiate(qualityManagerPrefab, transform, false);
        dailyEventController = Instantiate(dailyEventControllerPrefab, transform, false);

        inputController.AddInputListener(this);

        // OnGameInitialized drops the ball once Initialize fires onInitialized.
        onInitialized += OnGameInitialized;

        // Start-of-run analytics. A daily challenge logs one event, a normal stage logs its
        // absolute stage index and any shields bought, and every mode logs the character in use.
        onGameStarted += () =>
        {
            if (IsDailyChallenge)
            {
                AnalyticsManager.LogEvent("dailyChallangePressed", (Dictionary<string, string>)null);
            }
            else if (IsNormalStage)
            {


                // Absolute zero-based index: with 10 stages per pack, pack 2 stage 3 gives 2 * 10
                // + 3 = 23.
                int currentLevel = stageData.levelPackNumber * ConfigDatabase.Instance.stagesInPack + stageData.levelNumber;

                AnalyticsManager.LogEvent("playOnLevel", new Dictionary<string, string> { { "level", currentLevel.ToString() } });

                if (PlayStats.shieldsBought > 0)
                {
                    AnalyticsManager.LogEvent("shieldBought", new Dictionary<string, string> { { "amount", PlayStats.shieldsBought.ToString() } });
                }
            }

            AnalyticsManager.LogEvent("playWithCharacter", new Dictionary<string, string> { { "character", SaveManager.Instance.GetUsedCharacter().ToString() } });
        };



        // End-of-run analytics. level stays -1 for any run that is not a normal stage, and that
        // value selects the daily event names below, so a tutorial run also goes through those
        // branches.
        onGameEnded += (success) =>
        {

           

            int level = -1;
            // Defaults to the daily challenge tries count and is replaced with the stage's own
            // count for a normal stage.
            string tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10).ToString();

            if (IsNormalStage)
            {
                level = stageData.levelPackNumber * ConfigDatabase.Instance.stagesInPack + stageData.levelNumber;
                tries = AnalyticsManager.RoundDown(SaveManager.Instance.GetLevelProgress(stageData.levelPackNumber, stageData.levelNumber).tries, 10).ToString();

                if (PlayStats.shieldsBought > 0)
                {
                    // Shields consumed this run: 3 bought with 1 left logs 2.
                    AnalyticsManager.LogEvent("shieldUsed", new Dictionary<string, string> { { "amount", (PlayStats.shieldsBought - PlayStats.shields).ToString() } });
                }
            }

            // Progress is scaled by 100 and rounded to a whole percent before bucketing: 0.734
            // becomes 73.
            string percent = AnalyticsManager.RoundDown(Mathf.RoundToInt(PlayStats.progress * 100), 10).ToString();

          

            if (success)
            {
                AnalyticsManager.LogEvent("levelSuccess", new Dictionary<string, string> { { "level", level.ToString() } });

                if (level == -1)
                {
                    AnalyticsManager.LogEvent("finishedDailyLevel", new Dictionary<string, string> { { "percent", percent }, { "tries", tries } });
                }
                else
                {
                    // Event names use the one-based stage number, so index 23 logs
                    // finishedLevel_24.
                    AnalyticsManager.LogEvent("finishedLevel_" + (level + 1), new Dictionary<string, string> { { "percent", percent }, { "tries", tries } });
                }
               
            }
            else
            {
                AnalyticsManager.LogEvent("levelFailed", new Dictionary<string, string> { { "level", level.ToString() } });

                if (level == -1)
                {
                    AnalyticsManager.LogEvent("resultOnDailyLevel", new Dictionary<string, string> { { "percent", percent } });
                }
                else
                {
                    AnalyticsManager.LogEvent("resultOnLevel_" + (level + 1), new Dictionary<string, string> { { "percent", percent } });
                }
            }

          

        };
    }


    



    /// <summary>
    /// Copies the run settings out of the scene Hashtable. The mode fields and the restart flag are
    /// reset when their key is absent, while persistentLevel and checkpointData keep whatever they
    /// held before. Initialize reads these fields only after waiting a couple of frames.
    /// </summary>
    void OnLevelDataSet(Hashtable data)
    {
        Logger.Log("levelDataSet", "ff0000");

        if (data.ContainsKey(StageData))
        {
            stageData = (StageData)data[StageData];
        }
        else
        {
            stageData = null;
        }

        if (data.ContainsKey(DailyChallengeData))
        {
            dailyChallengeData = (DailyChallengeData)data[DailyChallengeData];
        }
        else
        {
            dailyChallengeData = null;
        }

        if (data.ContainsKey(TutorialData))
        {
            tutorialData = (TutorialData)data[TutorialData];
        }
        else
        {
            tutorialData = null;
        }

        // The Hashtable indexer yields null for a missing key, so the as-cast leaves startPosition
        // empty and InitBall falls back to the checkpoint or the level start.
        startPosition = data[StartPositionData] as Position?;

        // Only the key's presence counts; RestartGame stores true under it.
        if (data.ContainsKey(RestartedData))
        {
            isRestarted = true;
        }
        else
        {
            isRestarted = false;
        }

        if (data.ContainsKey(PersistentLevelData))
        {
            Logger.Log("persistentlevelDataSet", "ff0000");
            persistentLevel = data[PersistentLevelData] as Level;
        }

        if (data.ContainsKey(CheckpointData))
        {
            checkpointData = data[CheckpointData] as PlayStats;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Setup runs as a coroutine so it can spread its work across frames.
        StartCoroutine(Initialize());
    }

    IEnumerator Initialize()
    {
        yield return null; // a masodik processzornak kell egy kis ido
        yield return null;
        // Records this stage as the last one played before anything is built.
        if (IsNormalStage)
        {
            SaveManager.Instance.SetLastPlayedStage(Instance.stageData.levelPackNumber, Instance.stageData.levelNumber);
        }
        yield return null;

        // Order matters. InitMusic initializes the beat controller before InitLevel adds the level
        // as a beat listener. InitLevel must also build the level before InitBall, which may read
        // the level's start position.
        InitMusic();
        InitLevel();
        InitBall();
        InitCamera();
        InitBackground();

        InitStats();
        InitFloatingNumbers();
        InitStartMachine();
        InitAchievements();

        // state must be Initialized before onInitialized fires, because the ball-drop coroutine
        // and SkipIntroAnim act only in that state.
        state = GameState.Initialized;



        yield return null; // hogy a level element API-i megiratkozzon
        yield return null;

        onInitialized();
        AdvertManager.Instance.LoadRewardVideo(null);
        AdvertManager.Instance.LoadInterstitial();

        // Subscribed only here, so a ball death before this point does not reach the advert
        // manager.
        onBallKilled += AdvertManager.Instance.OnBallKilled;
        // InputOccured ignores input until startDelay seconds after this stamp.
        startTimer = Time.time;
    }

    void InitFloatingNumbers()
    {
        floatingNumberController.Initialize();
    }

    void InitStartMachine()
    {
        startMachine.Initialize();
    }

    /// <summary>
    /// Chooses the level source by priority: a level carried over from a restart, then a normal
    /// stage resource, a generated daily challenge, a tutorial resource, and finally a fixed debug
    /// level. Each of the stage, daily and tutorial branches logs its own start event.
    /// </summary>
    void InitLevel()
    {
        if (persistentLevel != null)
        {
            Logger.Log("persistent data is not null");
            levelController.BuildLevel(persistentLevel);
        }
        else if (IsNormalStage)
        {
            levelController.BuildLevel(LevelData.CreateFromSave(stageData.levelResource));

            var analyticsData = new Dictionary<string, string>();
            
            var packIndex = Instance.stageData.levelPackNumber;

            // One-based stage number for analytics: pack 2 stage 3 with 10 per pack gives 24.
            var stage = packIndex * ConfigDatabase.Instance.stagesInPack + Instance.stageData.levelNumber + 1;

            var tries = SaveManager.Instance.GetLevelProgress(packIndex, Instance.stageData.levelNumber).tries;

            analyticsData.Add("stage", stage.ToString());
            analyticsData.Add("tries", AnalyticsManager.RoundDown(tries, 10).ToString());
            analyticsData.Add("totalStars", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedStars(), 10).ToString());
            AnalyticsManager.LogEvent("StageStarted", analyticsData);
        }
        else if (IsDailyChallenge)
        {
            var levelData = DailyChallengeBuilder.Instance.Build(dailyChallengeData);
            levelController.BuildLevel(levelData);

            var tries = SaveManager.Instance.GetDailyChallengeProgress().tries;

            AnalyticsManager.LogEvent("DailyChallengeStarted", "tries", AnalyticsManager.RoundDown(tries, 10).ToString());
        }
        else if (IsTutorial)
        {
            levelController.BuildLevel(LevelData.CreateFromSave(tutorialData.levelResource));
            AnalyticsManager.LogEvent("TutorialStarted", "section", tutorialData.sectionNumber.ToString());

        }
        else
        {
            // Debug level only
            levelController.BuildLevel(LevelData.CreateFromSave("giu1_001"));
        }

        // Hooked for every level source, so the level receives beats from the controller set up in
        // InitMusic.
        beatController.AddBeatListener(levelController);
    }

    /// <summary>
    /// Picks the beat tempo, which is 177 outside tutorials. Tutorials speed up towards the end:
    /// with lastTutorial 5, section 5 plays at 177, section 4 at 140 and earlier sections at 100.
    /// The chosen tempo is also written back into tutorialData.
    /// </summary>
    void InitMusic()
    {
        var musicBPM = 177f;
        if (IsTutorial)
        {
            if (tutorialData.sectionNumber == ConfigDatabase.Instance.tutorialConfig.lastTutorial)
            {
                tutorialData.bpm = 177;
            }
            else if (tutorialData.sectionNumber == ConfigDatabase.Instance.tutorialConfig.lastTutorial - 1)
            {
                tutorialData.bpm = 140f;
            }
            else
            {
                tutorialData.bpm = 100f;
            }

            musicBPM = tutorialData.bpm;
        }

        // The audio track comes from the saved music choice; the tempo chosen above is not passed
        // to it.
        beatController.Initialize(new BeatTimeline(musicBPM));

        audioController.InitializeGameAudio(saveManager.GetSelectedMusic());
    }

    /// <summary>
    /// Spawn point priority: an explicit start position, then the last checkpoint of a checkpoint
    /// restart, then the level's own start.
    /// </summary>
    void InitBall()
    {
        if (startPosition != null)
        {
            ballController.Initialize(startPosition.Value);
        }
        else if (checkpointData != null)
        {
            // Precondition: a carried-over checkpoint must hold lastCheckpointPosition, since
            // reading .Value on an empty nullable throws.
            ballController.Initialize(checkpointData.lastCheckpointPosition.Value);
        }
        else
        {
            ballController.Initialize(levelController.level.data.startPosition);
        }

    }

    void InitCamera()
    {
        cameraController.Initialize();
    }

    void InitBackground()
    {
        backgroundController.Initialize();
    }

    void InitStats()
    {
        // Passes the carried-over checkpoint, which is null for a fresh run.
        playStatsController.Init(checkpointData);
    }

    void InitAchievements()
    {
        achievementController.Initialize();
    }

    /// <summary>
    /// Runs from onInitialized. It resets the static not-enough-coins popup flag and then drops the
    /// ball.
    /// </summary>
    void OnGameInitialized()
    {
        Logger.Log("OnGameInitialized");
        NotEnoughCoinsPopup.isNotEnoughOpen = false;
        DropDownBall();
    }

    void DropDownBall()
    {
        StartCoroutine(DropDownBallCoroutine());
    }

    IEnumerator DropDownBallCoroutine()
    {
        isRestarted = true;
        if (!isRestarted)
        {
            yield return new WaitForSeconds(startMachine.DropAnimationTime);
        }
        else
        {
            yield return null;
        }

        // The state guard makes the ball appear only once, whichever of this coroutine and
        // SkipIntroAnim gets there first. Once play has started or ended, nothing happens here.
        if (state == GameState.Initialized)
        {
            ballController.ball.Appear();
            state = GameState.BallAppeared;

            onBallAppeared(SaveManager.Instance.GetUsedCharacter());
        }
    }

    /// <summary>
    /// Fast-forwards the start animation and shows the ball at once if it has not appeared yet.
    /// Called on a jump during the intro and when music selection begins.
    /// </summary>
    public void SkipIntroAnim()
    {
        startMachine.SkipIntroAnim();

        if (state == GameState.Initialized)
        {
            ballController.ball.Appear();
            state = GameState.BallAppeared;
            onBallAppeared(SaveManager.Instance.GetUsedCharacter());
        }
    }

    /// <summary>
    /// Starts the run only when the music selector is fully hidden and play has not already begun.
    /// SelectMusic keeps the selector non-hidden for 0.8 seconds after a choice, so calls in that
    /// window are ignored. onGameStarted fires before the beat starts playing.
    /// </summary>
    public void StartGame()
    {
        if (musicSelectState != MusicSelectState.Hidden)
        {
            return;
        }
        if (state == GameState.Playing)
            return;

        state = GameState.Playing;

        onGameStarted();
        beatController.Play();
    }

    /// <summary>
    /// Listeners of onBallKilled hear about the death before EndGame switches state to
    /// FinishedFailed.
    /// </summary>
    public void KillBall()
    {
        onBallKilled();
        EndGame(false);
    }

    /// <summary>
    /// Completes a run. It marks the tutorial finished when the last tutorial section is cleared.
    /// For a normal stage, it moves the last played stage forward to the next one if that stage has
    /// no progress yet.
    /// </summary>
    public void FinishGame()
    {
        if (IsTutorial && tutorialData.sectionNumber >= ConfigDatabase.Instance.tutorialConfig.lastTutorial)
        {
            SaveManager.Instance.RegisterTutorialCompleted();
        }
        onBallFinished();

        if (!IsTutorial && !IsDailyChallenge)
        {
            Logger.Log("FinishGame", "0000ff");
            int nextLevelNumber = stageData.levelNumber + 1;
            int nextPackNumber = stageData.levelPackNumber;
            // Wraps to the next pack after the last stage: with 10 stages per pack, stage 9 of
            // pack 0 leads to stage 0 of pack 1. Past the final pack, the current stage is kept.
            if (stageData.levelNumber >= ConfigDatabase.Instance.stagesInPack - 1)
            {
                nextLevelNumber = 0;
                nextPackNumber++;
            }

            if (nextPackNumber >= Database.Instance.levelPacks.Length)
            {
                nextPackNumber = stageData.levelPackNumber;
                nextLevelNumber = stageData.levelNumber;
            }
            SaveData.LevelProgressSave progressSave = SaveManager.Instance.GetLevelProgress(nextPackNumber, nextLevelNumber);
            // If the next stage already has recorded progress, the last played stage stays where
            // Initialize set it.
            if (progressSave.percent == 0)
            {
                SaveManager.Instance.SetLastPlayedStage(nextPackNumber, nextLevelNumber);
            }
        }

        EndGame(true);
    }

    /// <summary>
    /// state is set before onGameEnded fires, so listeners see the final outcome, and the beat
    /// controller stops last. Both outcomes also report to the in-level event plugin. The score
    /// upload is sent only when its server object exists.
    /// </summary>
    void EndGame(bool success)
    {
        

        if (success)
        {
            state = GameState.FinishedSuccess;

            Umeng.Analytics.Event("StageSuccess");
            Plugin_Miririo.Instance.EventInLevel("success", "SelectedLevel", null);
            Debug.Log("EndGame_success");
        }
        else
        {
            state = GameState.FinishedFailed;

            Plugin_Miririo.Instance.EventInLevel("fail", "SelectedLevel", "跟着节奏来");
        }

        onGameEnded(success);

        if (Server_Miririo.Instance != null)
            Server_Miririo.Instance.UploadScoreToServer(Mathf.RoundToInt(PlayStats.progress * 100));

        beatController.Stop();
    }

    /// <summary>
    /// Drops any leftover shields, and fires onShieldUsed only when there were some.
    /// </summary>
    public void RemoveAllUnusedShields()
    {
        if (PlayStats.shields > 0)
        {
            PlayStats.shields = 0;
            onShieldUsed();
        }
    }

    /// <summary>
    /// Collects the pickup on a tile at most once per run. Coins already recorded in the save for
    /// this stage or daily challenge are marked as picked up first, so onPickup is not raised for
    /// them again. Other pickup types and tutorial coins skip that lookup.
    /// </summary>
    public void PickUp(TileData tileData)
    {
        if (tileData.pickupData == null)
        {
            return;
        }

        if (tileData.pickupData.type == PickupType.Coin)
        {
            if (IsNormalStage)
            {
                int packIndex = stageData.levelPackNumber;
                int levelIndex = stageData.levelNumber;

                if (SaveManager.Instance.IsCoinCollected(packIndex, levelIndex, tileData.position))
                {
                    tileData.pickupData.isPickedUp = true;
                }
            }
            else if (IsDailyChallenge)
            {
                if (SaveManager.Instance.IsDailyCoinCollected(tileData.position))
                {
                    tileData.pickupData.isPickedUp = true;
                }
            }
        }

        if (tileData.pickupData != null)
        {
            if (!tileData.pickupData.isPickedUp)
            {
                tileData.pickupData.isPickedUp = true;
                onPickup(tileData);
            } 
        }
    }

    /// <summary>
    /// Stores the checkpoint position in the play stats before notifying listeners, so a restart
    /// from checkpoint can use it.
    /// </summary>
    public void SaveCheckpoint(TileData tileData)
    {
        playStatsController.SaveCheckpoint(tileData.position);
        onCheckpoint(tileData);
    }

    /// <summary>
    /// onGameWillExit fires before any scene load. A normal stage reopens the terrain editor with
    /// its resource name, a daily challenge goes to the main menu, and a tutorial loads no scene.
    /// </summary>
    public void ReturnToEditor()
    {
        onGameWillExit();

        var sceneData = new Hashtable();

        if (IsNormalStage)
        {
            sceneData.Add("name", stageData.levelResource);
            sceneData.Add("loadTerrain", true);
            SceneLoader.LoadLevel((int)Scenes.TerrainEditor, false, sceneData, true);
            SceneLoader.ActivateLevel();
        }
        else if (IsDailyChallenge)
        {
            SceneLoader.LoadLevel((int)Scenes.MainMenu, false);
            SceneLoader.ActivateLevel();
        }
    }

    /// <summary>
    /// Sends the current stage to the menu as levelToSelect, together with whether the shop should
    /// open, and logs the menu press with a mode-specific stage label.
    /// </summary>
    public void ReturnToMainMenu(bool shop = false)
    {

        onGameWillExit();

        var sceneData = new Hashtable();
        sceneData.Add("levelToSelect", stageData);
        sceneData.Add("IsShop", shop);

        if (IsNormalStage)
        {
            var level = Instance.stageData.levelPackNumber * ConfigDatabase.Instance.stagesInPack + Instance.stageData.levelNumber + 1;
            AnalyticsManager.LogEvent("IngameMenuPressed", "stage", level.ToString());
           

        }
        else if (IsDailyChallenge)
        {
            AnalyticsManager.LogEvent("IngameMenuPressed", "stage", DailyChallengeData);
        }
        else if (IsTutorial)
        {
            AnalyticsManager.LogEvent("IngameMenuPressed", "stage", Instance.tutorialData.sectionNumber.ToString());
        }

        SceneLoader.LoadLevel((int)Scenes.MainMenu, false, sceneData, true);
    }

    /// <summary>
    /// Restarts the same run in a new scene. From a checkpoint, the last checkpoint's stats are
    /// copied with shields cleared and then logged. The scene data always carries the mode's data
    /// and the restart flag. The level is handed over by ReParentLevelOnRestart rather than loaded
    /// again.
    /// </summary>
    public void RestartGame(bool fromCheckpoint)
    {
        var sceneData = new Hashtable();
        if (fromCheckpoint && playStatsController.IsCheckpointAvaible())
        {
            // Clears shields on the stored checkpoint before the copy, so the restarted run starts
            // without them.
            playStatsController.lastCheckpoint.shields = 0;
            sceneData[CheckpointData] = new PlayStats(playStatsController.lastCheckpoint);

            var analyticsData = new Dictionary<string, string>();

            // A daily or tutorial run has no stage: stage -1 and the daily tries, as at the game's end.
            var stage = -1;
            var tries = SaveManager.Instance.GetDailyChallengeProgress().tries;
            if (IsNormalStage)
            {
                var packIndex = Instance.stageData.levelPackNumber;
                stage = packIndex * ConfigDatabase.Instance.stagesInPack + Instance.stageData.levelNumber + 1;
                tries = SaveManager.Instance.GetLevelProgress(packIndex, Instance.stageData.levelNumber).tries;
            }
            analyticsData.Add("stage", stage.ToString());
            analyticsData.Add("tries", AnalyticsManager.RoundDown(tries, 10).ToString());

            int percentage = Mathf.RoundToInt(PlayStats.progress * 100);
            analyticsData.Add("percent", AnalyticsManager.RoundDown(percentage, 10).ToString());
            analyticsData.Add("points", AnalyticsManager.RoundDown(PlayStats.NumberOfPointsCollected, 10).ToString());
            // Difficulty is derived from the ball's current height using the level config.
            analyticsData.Add("difficulty", LaneCalculator.GetDifficultyForHeight(Instance.ballController.ball.GetPosition().height, ConfigDatabase.Instance.levelConfig).ToString());
            analyticsData.Add("totalStars", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedStars(), 10).ToString());

            AnalyticsManager.LogEvent("CheckpointUsed", analyticsData);

        }

        if (IsNormalStage)
        {
            sceneData[StageData] = stageData;
        }
        else if (IsDailyChallenge)
        {
            sceneData[DailyChallengeData] = dailyChallengeData;
        }
        else if (IsTutorial)
        {
            sceneData[TutorialData] = tutorialData;
        }
        sceneData.Add(RestartedData, true);

        StartCoroutine(ReParentLevelOnRestart(sceneData));
    }

    /// <summary>
    /// Load should start first.
    /// In a second frame, level will be resetted.
    /// Loading should only be started after level is free.
    /// </summary>
    IEnumerator ReParentLevelOnRestart(Hashtable levelData)
    {
        // Copies the Level component's references onto a fresh object, then moves every child
        // under it, 20 per frame, so a large level does not stall a single frame.
        // DontDestroyOnLoad lets the new object survive the scene load. It is passed on as
        // PersistentLevelData, where InitLevel builds from it, and it stays inactive until then.
        var lev = levelController.level;

        var newLevelObj = new GameObject(lev.name, typeof(Level));


        var newLevel = newLevelObj.GetComponent<Level>();
        newLevel.endShinePrefab = lev.endShinePrefab;
        newLevel.recordMarkerPrefab = lev.recordMarkerPrefab;
        newLevel.tilesWithSpecialActions = lev.tilesWithSpecialActions;
        newLevel.data = lev.data;
        newLevel.tiles = lev.tiles;
        newLevel.endShine = lev.endShine;
        newLevel.recordMarkers = lev.recordMarkers;

        var levTransform = lev.transform;
        var newLevTransform = newLevel.transform;

        yield return null;

        var i = 0;
        while (levTransform.childCount > 0)
        {
            i++;
            // Always takes child 0 because reparenting removes it from the old transform, so
            // childCount shrinks until the loop ends.
            levTransform.GetChild(0).SetParent(newLevTransform);

            // With 45 children, pauses follow the 20th and 40th moves, and the last 5 move in the
            // third frame.
            if (i % 20 == 0)
            {
                yield return null;
            }
        }

        DontDestroyOnLoad(newLevelObj.gameObject);

        levelData.Add(PersistentLevelData, newLevel);

        newLevel.gameObject.SetActive(false);

        SceneLoader.LoadLevel((int)Scenes.Ingame, false, levelData, true);
    }

    /// <summary>
    /// Loads the following stage or tutorial section. For stages, the pack end comes from the
    /// pack's resource count. The next stage loads only if its pack exists and the save reports it
    /// unlocked; otherwise nothing happens. After the last tutorial section, the main menu opens
    /// instead.
    /// </summary>
    public void NextLevel()
    {
        if (IsNormalStage)
        {
            int currentLevelPack = Instance.stageData.levelPackNumber;
            int currentLevel = Instance.stageData.levelNumber;

            bool levelPackEnd = false;
            if (currentLevelPack >= 0)
            {
                // A pack with 8 resources ends at stage 7, so stage 7 moves on to stage 0 of the
                // next pack.
                levelPackEnd = currentLevel >= Database.Instance.levelPacks[currentLevelPack].levelResources.Length - 1;
            }

            if (levelPackEnd)
            {
                currentLevelPack++;
                currentLevel = 0;
            }
            else
            {
                currentLevel++;
            }
            if (currentLevelPack < prefabDatabase.levelPacks.Length && SaveManager.Instance.IsLevelUnlocked(currentLevelPack, currentLevel))
            {
                string nextLevelName = prefabDatabase.levelPacks[currentLevelPack].levelResources[currentLevel];

                StageData data = new StageData();
                data.levelResource = nextLevelName;
                data.levelPackNumber = currentLevelPack;
                data.levelNumber = currentLevel;

                Hashtable sceneData = new Hashtable();
                sceneData.Add(StageData, data);

                SceneLoader.LoadLevel((int)Scenes.Ingame, sceneData);
            }
        }
        else if (IsTutorial)
        {


            if (tutorialData.sectionNumber < ConfigDatabase.Instance.tutorialConfig.lastTutorial)
            {
                var newtutorial = new TutorialData();
                newtutorial.sectionNumber = tutorialData.sectionNumber + 1;
                // Tutorial resources are named by section number, so section 3 loads tutorial3.
                newtutorial.levelResource = "tutorial" + newtutorial.sectionNumber;

                Hashtable sceneData = new Hashtable();
                sceneData.Add(TutorialData, newtutorial);

                SceneLoader.LoadLevel((int)Scenes.Ingame, sceneData);
            }
            else
            {
                // No more tutorails, return to main menu
                Hashtable sceneData = new Hashtable();
                sceneData.Add("levelToSelect", new StageData(string.Empty, 0, 0));

                SceneLoader.LoadLevel((int)Scenes.MainMenu, false, sceneData, true);
            }

        }
    }

    public void PauseGame()
    {
    }

    /// <summary>
    /// Opens the music selector only from the hidden state, showing the ball first. The return
    /// value tells the caller whether selection began.
    /// </summary>
    public bool BeginMusicSelect()
    {
        if (musicSelectState == MusicSelectState.Hidden)
        {
            SkipIntroAnim();
            musicSelectState = MusicSelectState.Selecting;
            onBeginMusicSelect();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The choice is saved and announced at once, but the selector stays non-hidden for 0.8
    /// seconds, which blocks StartGame and BeginMusicSelect until the delay ends.
    /// </summary>
    public void SelectMusic(MusicType music)
    {
        if (musicSelectState == MusicSelectState.Selecting)
        {
            saveManager.SetSelectedMusic(music);
            onMusicSelected(music);

            StartCoroutine(SetMusicStateAfter(MusicSelectState.Hidden, 0.8f));
        }
    }

    /// <summary>
    /// Shared delayed setter; its parameter shadows the game state field and only changes
    /// musicSelectState.
    /// </summary>
    IEnumerator SetMusicStateAfter(MusicSelectState state, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        musicSelectState = state;
    }

    // INPUT EVENT
    public void InputOccured(InputEventType inputType)
    {
        // Input arriving less than startDelay seconds after Initialize stamped startTimer is
        // dropped.
        if (startTimer + startDelay > Time.time)
        {
            return;
        }

        // A jump during the intro skips the intro instead of starting play.
        if (inputType == InputEventType.Jump && state == GameState.Initialized)
        {
            SkipIntroAnim();
        }

        // A test play from the editor (a stage outside the packs) goes back to the editor.
        if (inputType == InputEventType.Back && IsNormalStage && stageData.levelPackNumber < 0)
        {
            ReturnToEditor();
        }
    }

}

