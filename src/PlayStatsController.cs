/*
 * Tracks one run's stats and turns game events into progress, saves, leaderboard scores and
 * analytics. Init needs GameController.Instance and its built level; it picks fresh or checkpoint
 * stats, subscribes to game and tile events, finds each lane's exit column and spawns record
 * markers. Jumps move progress toward the lane's exit, and pickups add points and coins. Game
 * start and end branch on normal stage, daily challenge or tutorial to report to SaveManager and
 * the platform services. Checkpoints are PlayStats copies made with the copy constructor.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayStats
{
    /// <summary>
    /// Number of coins before this life.
    /// </summary>
    public int coinsBeforeThis;

    /// <summary>
    /// This range is [0.0, 1.0].
    /// </summary>
    public float progress;

	/// <summary>
	/// Set from the saved daily challenge percentage at game start. It is compared with progress
	/// times 100 when the daily score is sent, so it is on a 0–100 scale.
	/// </summary>
	public float lastProgress;

    /// <summary>
    /// Number of collected points.
    /// </summary>
    public LinkedList<Position> pointsCollected = new LinkedList<Position>();

    /// <summary>
    /// Number of collected coins.
    /// </summary>
    public LinkedList<Position> coinsCollected = new LinkedList<Position>();

    public int shields = 0;
    public int shieldsBought = 0;

    public int achievementJumpCount = 0;
    public int achievementJumpOverSpikes = 0;
    public int achievementJumpUpCount = 0;

    /// <summary>
    /// null if there is no checkpoint.
    /// </summary>
    public Position? lastCheckpointPosition = null;

    /// <summary>
    /// When saving a checkpoint it needs to draw markers. For that we need to pass checkpoint data over scenes.
    /// </summary>
    public int lastCheckpointValue = -1;

    /// <summary>
    /// Used for a checkpoint visual appearance.
    /// </summary>
    public bool dailyCoinsDoubled;

    /// <summary>
    /// Used for adding spikes analytics
    /// </summary>
    public bool deathCausedBySpikes = false;

    public PlayStats()
    {
        progress = 0.0f;
        lastProgress = 0.0f;
        shields = 0;
        achievementJumpCount = 0;
        achievementJumpOverSpikes = 0;
        achievementJumpUpCount = 0;
        pointsCollected = new LinkedList<Position>();
        coinsCollected = new LinkedList<Position>();
        lastCheckpointPosition = null;
        lastCheckpointValue = -1;
        dailyCoinsDoubled = false;
        deathCausedBySpikes = false;
    }

    /// <summary>
    /// Copies progress, shields, the checkpoint data and the daily flag, and copies both position
    /// lists into new lists so later pickups don't change the copy. Achievement counters and
    /// deathCausedBySpikes restart at zero. coinsBeforeThis and shieldsBought are not copied and
    /// stay at 0.
    /// </summary>
    public PlayStats(PlayStats other)
    {
        progress = other.progress;
        lastProgress = other.lastProgress;
        pointsCollected = new LinkedList<Position>();
        shields = other.shields;
        achievementJumpCount = 0;
        achievementJumpOverSpikes = 0;
        achievementJumpUpCount = 0;
        deathCausedBySpikes = false;

        foreach (Position pos in other.pointsCollected)
        {
            pointsCollected.AddLast(pos);
        }

        coinsCollected = new LinkedList<Position>();
        foreach (Position pos in other.coinsCollected)
        {
            coinsCollected.AddLast(pos);
        }

        lastCheckpointPosition = other.lastCheckpointPosition;
        lastCheckpointValue = other.lastCheckpointValue;
        dailyCoinsDoubled = other.dailyCoinsDoubled;
    }

    /// <summary>
    /// Number of points collected in the moment of request.
    /// </summary>
    public int NumberOfPointsCollected
    {
        get { return pointsCollected.Count; }
    }

    /// <summary>
    /// Number of coins collected in the moment of request.
    /// </summary>
    public int NumberOfCoinsCollected
    {
        get { return coinsCollected.Count; }
    }
}

public class PlayStatsController : MonoBehaviour
{
    /// <summary>
    /// Both start as empty delegates so they can be invoked with no subscribers and no null check.
    /// </summary>
    public Action onPlayStatsChanged = () => { };
    public Action<int> onLevelPackUnlocked = (delegate (int a) { });

    [HideInInspector]
    public PlayStats playStats;

    [HideInInspector]
    public PlayStats lastCheckpoint;

    /// <summary>
    /// Maps a lane's start height to the smallest exit column in that lane; filled by
    /// CalculateStageExits.
    /// </summary>
    Dictionary<int, int> exitsForLane = new Dictionary<int, int>();
    /// <summary>
    /// True once Init received checkpoint data or SaveCheckpoint has run; nothing here clears it.
    /// </summary>
    public bool IsCheckpointAvaible()
    {
        return lastCheckpoint != null;
    }

    public void Init(PlayStats checkpointData)
    {
        // With checkpoint data, the given object becomes the live stats and a separate copy
        // becomes the checkpoint, so play doesn't change the restore point.
        if (checkpointData == null)
            playStats = new PlayStats();
        else
        {
            playStats = checkpointData;
            lastCheckpoint = new PlayStats(playStats);
        }

        GameController.Instance.onLevelBuilt += OnLevelBuilt;
        GameController.Instance.onGameStarted += OnGameStarted;
        GameController.Instance.onPickup += OnPickup;
        GameController.Instance.onGameEnded += OnGameEnded;
        GameController.Instance.levelController.onJumpedOnTile += OnJumpedOnTile;

        // Exits must be known before any jump, because OnJumpedOnTile divides by them.
        CalculateStageExits();
        InitRecordMarkers();

        onPlayStatsChanged();
    }

    void OnLevelBuilt()
    {
    }

    void InitRecordMarkers()
    {
        if (GameController.Instance.IsNormalStage)
        {
            foreach (var record in GameController.Instance.saveManager.GetLevelProgress(GameController.Instance.stageData.levelPackNumber,
                                GameController.Instance.stageData.levelNumber).recordsPerLane.Values)
            {
                GameController.Instance.levelController.level.SpawnRecordMarker(record);
            }
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            foreach (var record in GameController.Instance.saveManager.GetDailyChallengeProgress().recordsPerLane.Values)
            {
                GameController.Instance.levelController.level.SpawnRecordMarker(record);
            }
        }
    }

    void CalculateStageExits()
    {
        // Example with 10 rows per lane: exits at (index 40, height 3) and (index 35, height 7)
        // are both in lane 0, which keeps 35.
        foreach (Position tile in GameController.Instance.levelController.level.data.endPositions)
        {
            int laneHeight = LaneCalculator.GetLaneHeightForTileHeight(tile.height, ConfigDatabase.Instance.levelConfig);
            int index = tile.index;

            if (exitsForLane.ContainsKey(laneHeight))
            {
                if (index < exitsForLane[laneHeight]) exitsForLane[laneHeight] = index;
            }
            else
            {
                exitsForLane.Add(laneHeight, index);
            }
        }
    }

    public void SaveCheckpoint(Position position)
    {
        // The values are set on the live stats before copying, so the snapshot carries its own
        // checkpoint position and value.
        playStats.lastCheckpointValue = GameController.Instance.levelController.level.data.GetCheckpointValue(position);
        playStats.lastCheckpointPosition = position;
        lastCheckpoint = new PlayStats(playStats);
    }

    void OnJumpedOnTile(Tile tile)
    {

        int laneHeight = LaneCalculator.GetLaneHeightForTileHeight(tile.data.position.height, ConfigDatabase.Instance.levelConfig);
        int index = tile.data.position.index;

        int exit;
        // Lanes with no exit leave progress unchanged. Index 14 with exit 35 gives 0.4, and past
        // the exit the value clamps to 1.
        if (exitsForLane.TryGetValue(laneHeight, out exit))
        {
            playStats.progress = Mathf.Clamp01((float)index / (float)exit);
            onPlayStatsChanged();
        }
    }

    void OnGameStarted()
    {
        if (GameController.Instance.IsNormalStage)
        {
            SaveManager.Instance.IncrementNumberOfTries(GameController.Instance.stageData.levelPackNumber, GameController.Instance.stageData.levelNumber);
            SaveManager.Instance.IncrementPlayCount();
            SendAttemptsLeaderboardData();
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            SaveManager.Instance.IncrementDailyTries();
            // Keeps the saved daily percentage so that at game end the daily leaderboard adds only
            // the improvement.
            playStats.lastProgress = SaveManager.Instance.GetDailyChallengePercentage();
        }
        else if (GameController.Instance.IsTutorial)
        {
            SaveManager.Instance.IncrementTutorialTries(GameController.Instance.tutorialData.sectionNumber);
        }

        onPlayStatsChanged();
    }

    void OnGameEnded(bool success)
    {
        // A win counts as full progress, whatever tile was reached last.
        if (success)
            playStats.progress = 1f;
        if (GameController.Instance.IsNormalStage)
        {
            if (success)
            {
                // The leaderboard submit and the unlock check happen only on success. The unlock
                // check reads saved level progress as the earlier state, and it runs before this
                // run's stats are passed to SaveManager.GameEnded.
                SendLeaderboardData();
                CheckForLevelPackUnlock();
            }
            SaveManager.Instance.BallKilled(GameController.Instance.stageData.levelPackNumber,
                                            GameController.Instance.stageData.levelNumber, GameController.Instance.ballController.ball.GetPosition());
            SaveManager.Instance.GameEnded(GameController.Instance.stageData.levelPackNumber,
                GameController.Instance.stageData.levelNumber, playStats, success);

            SendNormalAnalytics(success);
        }
		else if (GameController.Instance.IsDailyChallenge)
		{
			// For example, progress 0.456 becomes 46.
			int percent = Mathf.RoundToInt(playStats.progress * 100);
			SaveManager.Instance.BallKilledOnDaily(GameController.Instance.dailyChallengeData.difficulty,
				GameController.Instance.ballController.ball.GetPosition(), percent);
			SaveManager.Instance.DailyChallengeEnded(playStats, success);

			SendDailyLeaderboardData();
			SendDailyAnalytics(success);
		}
		else if (GameController.Instance.IsTutorial)
		{
			SaveManager.Instance.TutorialEnded(GameController.Instance.tutorialData.sectionNumber, playStats, success);

			SendTutorialAnalytics(success);
		}

        // Records are updated for every mode and outcome, after the mode-specific handling.
        UpdateRecords();

        onPlayStatsChanged();
    }

    void SendAttemptsLeaderboardData()
    {
        int playCount = SaveManager.Instance.GetPlayCount();
        Logger.Log("Sending attempts to leaderboard, with #attempts: " + playCount);

        Leaderboards leaderboard = Leaderboards.Attempts;
        // Only exceptions thrown by SubmitScore itself are caught and logged; the result of the
        // submission arrives later in the callback.
        try
        {
        PluginManager.Instance.GamePlatform.SubmitScore(leaderboard.ToString(), playCount, (GamePlatform.AsyncResult result) =>
        {
            Logger.Log("Attempts Leaderboard score submitted result: " + result.success + " error: " + result.error);
        });
        }
        catch (Exception)
        {
            Logger.LogError("No such leaderboard");
        }
    }

    private void SendLeaderboardData()
    {
        // A 1-based global stage number: pack 2 with 10 stages per pack and level 4 gives 25.
        int levelId = GameController.Instance.stageData.levelPackNumber * ConfigDatabase.Instance.stagesInPack
            + GameController.Instance.stageData.levelNumber + 1;

        Logger.Log("Sending leaderboard data for stage " + levelId, "AA00FF");

        Leaderboards leaderboard = Leaderboards.CompletedLevels;

        try {
            PluginManager.Instance.GamePlatform.SubmitScore(leaderboard.ToString(), levelId, (GamePlatform.AsyncResult result) =>
            {
                Logger.Log("Leaderboard score submitted result: " + result.success + " error: " + result.error);
            });
        }
        catch (Exception)
        {
            Logger.LogError("No such leaderboard");
        }
    }

    private void SendDailyLeaderboardData()
    {
        Leaderboards leaderboard = Leaderboards.DailyChallengeRank;
        float currentProgress = Mathf.RoundToInt(GameController.Instance.PlayStats.progress * 100);
        float lastProgress = playStats.lastProgress;
        // The stored score grows only by the improvement: a last value of 40 and a current value
        // of 65 adds 25. An equal or lower value adds nothing and submits nothing.
        if (currentProgress > lastProgress)
        {
            GameController.Instance.saveDatabase.SaveData.player.dailyChallengeLeaderboardScore += (int)currentProgress - (int)lastProgress;
            Logger.Log("Sending daily leaderboard data with score: " + GameController.Instance.saveDatabase.SaveData.player.dailyChallengeLeaderboardScore);
            
            try
            {
                PluginManager.Instance.GamePlatform.SubmitScore(leaderboard.ToString(), GameController.Instance.saveDatabase.SaveData.player.dailyChallengeLeaderboardScore, (GamePlatform.AsyncResult result) =>
                {
                    Logger.Log("Leaderboard score submitted result: " + result.success + " error: " + result.error);
                });
            }
            catch (Exception)
            {
                Logger.LogError("No daily leaderboard");
            }
        }
    }

    void UpdateRecords()
    {
        Position pos = GameController.Instance.ballController.ball.GetPosition();
        // Records are keyed by the ball's difficulty band, cast to int.
        int lane = (int)LaneCalculator.GetDifficultyForHeight(pos.height, ConfigDatabase.Instance.levelConfig);
        Dictionary<int, Position> recordsPerLane = null;

        if (GameController.Instance.IsNormalStage)
            recordsPerLane = GameController.Instance.saveManager.GetLevelProgress(GameController.Instance.stageData.levelPackNumber,
                                GameController.Instance.stageData.levelNumber).recordsPerLane;
        else if (GameController.Instance.IsDailyChallenge)
            recordsPerLane = GameController.Instance.saveManager.GetDailyChallengeProgress().recordsPerLane;

        // Only lanes that already hold a record are updated, and only when the ball reached a
        // higher index.
        if (recordsPerLane != null && recordsPerLane.ContainsKey(lane))
        {
            if (recordsPerLane[lane].index < pos.index)
            {
                recordsPerLane[lane] = pos;
            }
        }
    }

    void CheckForLevelPackUnlock()
    {
        int levelpack = GameController.Instance.stageData.levelPackNumber;
        int level = GameController.Instance.stageData.levelNumber;

        // StageData built without pack numbers holds -1, so such stages never unlock packs.
        if (levelpack < 0 || level < 0) return;

        int previousStars = 0;
        int currentStars = 0;

        // Adds up stars over every level twice. The previous total uses saved progress; the
        // current total replaces this level's saved points with this run's points.
        for (int i = 0; i < Database.Instance.levelPacks.Length; i++)
        {
            for (int j = 0; j < Database.Instance.levelPacks[i].levelResources.Length; j++)
            {
                previousStars += PointsToStars(SaveManager.Instance.GetLevelProgress(i, j).pointsCollected);
                if (j == level && i == levelpack)
                    currentStars += PointsToStars(playStats.NumberOfPointsCollected);
                else
                    currentStars += PointsToStars(SaveManager.Instance.GetLevelProgress(i, j).pointsCollected);
            }
        }

        Logger.Log(string.Format("previousStars: {0}, currentStars: {1}", previousStars, currentStars));

        for (int i = 0; i < ConfigDatabase.Instance.progressConfig.levelpackRequirements.Length; i++)
        {
            // Pack 0 is never checked for unlocking.
            if (i == 0) continue;

            // Fires when this run crosses a requirement: with 30 needed, a previous total of 29
            // and a current total of 31 unlock the pack. Packs already purchased are skipped.
            if (previousStars < ConfigDatabase.Instance.progressConfig.levelpackRequirements[i] &&
                ConfigDatabase.Instance.progressConfig.levelpackRequirements[i] <= currentStars &&
                !SaveManager.Instance.IsLevelPackPurchased(i))
            {
                onLevelPackUnlocked(i);

                AnalyticsManager.CheckedLogEvent("StagePackUnlocked_" + i, null);
            }
        }

        // If this run earned fewer stars than were saved, current is below previous and the
        // increment is clamped to 0.
        PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.StarsEarned.ToString(), Mathf.Max(0, currentStars - previousStars));
    }

    int PointsToStars(int points)
    {
        int stars = 0;

        // One star for each threshold met: with thresholds 5, 10 and 15, a score of 12 points
        // gives 2 stars.
        if (points >= ConfigDatabase.Instance.pointsConfig.easyPoints) stars++;
        if (points >= ConfigDatabase.Instance.pointsConfig.mediumPoints) stars++;
        if (points >= ConfigDatabase.Instance.pointsConfig.hardPoints) stars++;

        return stars;
    }

    void OnPickup(TileData tileData)
    {
        // Tiles without a pickup are ignored. Other pickup types add nothing but still raise the
        // change event.
        if (tileData.pickupData == null) return;

        if (tileData.pickupData.type == PickupType.Point)
        {
            playStats.pointsCollected.AddLast(tileData.position);
        }

        if (tileData.pickupData.type == PickupType.Coin)
        {
            playStats.coinsCollected.AddLast(tileData.position);
            // In tutorials, coins are recorded only in the stats.
            if (GameController.Instance.IsNormalStage)
                SaveManager.Instance.CoinCollected(GameController.Instance.stageData.levelPackNumber,
                GameController.Instance.stageData.levelNumber, tileData.position);
            else if (GameController.Instance.IsDailyChallenge)
                SaveManager.Instance.DailyCoinCollected(tileData.position);
        }

        onPlayStatsChanged();
    }

    void SendTutorialAnalytics(bool success)
    {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("section", GameController.Instance.tutorialData.sectionNumber.ToString());
		parameters.Add("tries", AnalyticsManager.RoundDown(SaveManager.Instance.GetTutorialProgress(GameController.Instance.tutorialData.sectionNumber).tries, 10).ToString());

		// The percent is sent only on failure; tries and percent are rounded down to tens.
		if (!success)
		{
			int percent = Mathf.RoundToInt(playStats.progress * 100);
			parameters.Add("percent", AnalyticsManager.RoundDown(percent, 10).ToString());
		}

		AnalyticsManager.LogEvent(success ? "TutorialSucceeded" : "TutoriaFailed", parameters);

        GooglePlayEvents ev = GooglePlayEvents.Tutorial1Succeeded;
        // Sections outside 1–4 keep the Tutorial1Succeeded event.
        switch (GameController.Instance.tutorialData.sectionNumber)
        {
            case 1:
                ev = GooglePlayEvents.Tutorial1Succeeded;
                break;
            case 2:
                ev = GooglePlayEvents.Tutorial2Succeeded;
                break;
            case 3:
                ev = GooglePlayEvents.Tutorial3Succeeded;
                break;
            case 4:
                ev = GooglePlayEvents.Tutorial4Succeeded;
                break;
        }

        if (success)
            PluginManager.Instance.Analytics.LogEvent(ev.ToString(), null, false);
    }

	void SendDailyAnalytics(bool success)
	{
		int percent = Mathf.RoundToInt(playStats.progress * 100);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("tries", AnalyticsManager.RoundDown(SaveManager.Instance.GetDailyChallengeProgress().tries, 10).ToString());

		if (!success)
		{
			parameters.Add("percent", AnalyticsManager.RoundDown(percent, 10).ToString());
		}

		parameters.Add("collectedCoins", AnalyticsManager.RoundDown(playStats.NumberOfCoinsCollected,10).ToString());

		AnalyticsManager.LogEvent(success ? "DailyChallengeSucceeded" : "DailyChallengeFailed", parameters);

        // Collected coins are reported whether or not the challenge succeeded.
        PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.DailyChallengeReward.ToString(), playStats.NumberOfCoinsCollected);

        if (success)
            PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.DailyChallengeSucceeded.ToString(), null, false);
        else
            PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.DailyChallengeFailed.ToString(), null, false);
    }

    void SendNormalAnalytics(bool success)
    {
        
    }

    /// <summary>
    /// These counters live on the current stats and restart at zero in every checkpoint copy.
    /// </summary>
    public void IncrementJumpCount()
    {
        playStats.achievementJumpCount++;
    }

    public void IncrementJumpUpCount()
    {
        playStats.achievementJumpUpCount++;
    }

    public void IncrementJumpOverSpikesCount()
    {
        playStats.achievementJumpOverSpikes++;
    }
}
