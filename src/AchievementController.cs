/*
 * Turns game events into achievement calls on the platform plugin. Initialize subscribes handlers
 * to GameController and ball events: game start checks the play-count tiers, game end checks stage
 * clearance and the three jump tiers, and a ball death checks the spike-death tiers. Tier
 * thresholds come from the Achievements enum, where AchievementsEnumToIntArray collects the
 * numbers that follow a prefix in its member names, and prefix plus number forms the id sent to
 * the platform. Pending jump counts build up in GameController.PlayStats; the jump checks add them
 * into the SaveManager totals and zero them when they push them. The character acquisition checks
 * are public static and are not subscribed to any event here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementController : MonoBehaviour
{
    private const string PlayGame = "PlayGame";

    private const string DieBySpikes = "DieBySpikes";

    /// <summary>
    /// Needs GameController.Instance and its ballController to exist, since it dereferences both;
    /// calling it twice subscribes every handler twice.
    /// </summary>
    public void Initialize()
    {
        GameController.Instance.onInitialized += OnGameInitialized;
        GameController.Instance.onGameStarted += OnGameStarted;
        GameController.Instance.onGameEnded += OnGameEnded;
        GameController.Instance.onBallKilled += OnBallKilled;
        GameController.Instance.ballController.onLaneChange += OnLaneChange;
    }

    private void OnLaneChange(LaneType lane)
    {
    }

    private void OnGameInitialized()
    {
    }

    private void OnGameStarted()
    {
        CheckForPlayGameI();
    }

    private void OnGameEnded(bool success)
    {
        // Stage unlocks apply only to normal stages, and CheckForStage runs before the jump
        // checks. The jump checks read the state themselves, so an ending whose state is not
        // Playing takes their flush branch.
        if (GameController.Instance.IsNormalStage)
        {
            CheckForStage(GameController.Instance.stageData.levelNumber);
        }
        CheckForJumpI();
        CheckForJumpUpI();
        CheckForJumpOverSpikesI();
    }

    private void OnBallKilled()
    {
        // The spike death is saved before the check, so the count read in CheckForDieBySpikesI
        // includes this death. The flag is cleared so that a later kill is counted only if
        // something sets it again.
        if (GameController.Instance.PlayStats.deathCausedBySpikes)
        {
            SaveManager.Instance.IncrementDieBySpikesCount();
            GameController.Instance.PlayStats.deathCausedBySpikes = false;
            CheckForDieBySpikesI();
        }
    }

    private void CheckForDieBySpikesI()
    {
        int deathBySpikesCount = SaveManager.Instance.GetDieBySpikesCount();
        int[] achievementIntArray = AchievementsEnumToIntArray(DieBySpikes);
        // Walks the thresholds from last to first and gives one step to every threshold at or
        // above the count. With a count of 7 and thresholds 5 and 10, only the 10 tier gets a
        // step.
        for (int i = achievementIntArray.Length - 1; i >= 0; --i)
        {
            if (deathBySpikesCount <= achievementIntArray[i])
            {
                Logger.Log(string.Concat(new object[]
                {
                    "Achievement Incremented: Die by spikes ",
                    achievementIntArray[i],
                    " \t steps: ",
                    1,
                    " \t count: ",
                    deathBySpikesCount
                }), "00F0F0");
                PluginManager.Instance.GamePlatform.IncrementAchievement
                    (DieBySpikes + achievementIntArray[i], 1, achievementIntArray[i], null);
            }
        }
    }
    
    private void CheckForPlayGameI()
    {
        int playCount = SaveManager.Instance.GetPlayCount();
        int[] achievementIntArray = AchievementsEnumToIntArray(PlayGame);
        for (int i = achievementIntArray.Length - 1; i >= 0; --i)
        {
            if (playCount <= achievementIntArray[i])
            {
                // The 1000 threshold gets a step only when the play count is a multiple of 20: a
                // count of 40 gives it one step and 41 does not. Every other threshold at or above
                // the count gets one step on each play.
                if (achievementIntArray[i] == 1000)
                {
                    if (playCount % 20 == 0)
                    {
                        PluginManager.Instance.GamePlatform.IncrementAchievement
                            (PlayGame + achievementIntArray[i], 1, achievementIntArray[i], null);
                    }
                }
                else
                {
                    PluginManager.Instance.GamePlatform.IncrementAchievement
                        (PlayGame + achievementIntArray[i], 1, achievementIntArray[i], null);
                }
            }
        }
    }

    private void CheckForStage(int level)
    {
        // Unlocks only after a successful finish on a normal stage, and only if the saved progress
        // for this pack and level is marked finished.
        if (GameController.Instance.IsNormalStage && GameController.Instance.state == GameState.FinishedSuccess)
        {
            int levelPackNumber = GameController.Instance.stageData.levelPackNumber;
            SaveData.LevelProgressSave levelProgress = SaveManager.Instance.GetLevelProgress(levelPackNumber, level);
            if (levelProgress.finished)
            {
                // TrimEnd strips every trailing '1' from the enum name "Stage1", which leaves
                // "Stage" as the prefix.
                string achievementId = Achievements.Stage1.ToString().TrimEnd(new char[]
                {
                    '1'
                });
                // The right side is summed as integers before it is appended, which gives a
                // one-based global stage number. For example, level 2 in pack 1 with 10 stages per
                // pack gives "Stage13".
                achievementId += level + 1 + levelPackNumber * ConfigDatabase.Instance.stagesInPack;
                // Exceptions from the unlock or analytics call are logged as warnings, so they do
                // not escape OnGameEnded and skip the jump checks that follow.
                try
                {
                    PluginManager.Instance.GamePlatform.UnlockAchievent(achievementId, null);
                    AnalyticsManager.CheckedLogEvent("Achievement_" + achievementId, null);
                }
                catch (Exception e)
                {
                    Logger.LogWarning("Nincs ilyen achievement! Exception: " + e);
                }
            }
        }
    }
    
    ///<summary>Checks for achievements for total jump count</summary>
    public static void CheckForJumpI()
    {
        int jumpCount = SaveManager.Instance.GetJumpCount();
        int achievementJumpCount = GameController.Instance.PlayStats.achievementJumpCount;
        int[] achievementIntArray = AchievementsEnumToIntArray("Jump");
        // While Playing, pending jumps are pushed only when the saved total plus the pending count
        // lands exactly on a threshold. They then go to that threshold and every later array
        // entry, are saved, and are zeroed; otherwise they keep building up in PlayStats.
        if (GameController.Instance.state == GameState.Playing)
        {
            for (int i = 0; i < achievementIntArray.Length; i++)
            {
                if (jumpCount + achievementJumpCount == achievementIntArray[i])
                {
                    for (int j = i; j < achievementIntArray.Length; j++)
                    {
                        PluginManager.Instance.GamePlatform.IncrementAchievement
                            ("Jump" + achievementIntArray[j], achievementJumpCount,
                                achievementIntArray[j], null);
                    }
                    SaveManager.Instance.IncrementJumpCount(achievementJumpCount);
                    GameController.Instance.PlayStats.achievementJumpCount = 0;
                    break;
                }
            }
        }
        else if (GameController.Instance.state != GameState.Playing)
        {
            // Outside Playing, the whole pending count goes to every threshold at or above the
            // saved total, then is added to the saved total and zeroed. With a saved total of 8, 3
            // pending and thresholds 10 and 50, both thresholds get 3.
            for (int i = 0; i < achievementIntArray.Length; i++)
            {
                if (jumpCount <= achievementIntArray[i])
                {
                    PluginManager.Instance.GamePlatform.IncrementAchievement
                        ("Jump" + achievementIntArray[i], achievementJumpCount,
                            achievementIntArray[i], null);
                }
            }
            SaveManager.Instance.IncrementJumpCount(achievementJumpCount);
            GameController.Instance.PlayStats.achievementJumpCount = 0;
        }
    }
        
    /// <summary>
    /// Same flow as CheckForJumpI, using the jump-over-spikes saved total and its PlayStats
    /// counter.
    /// </summary>
    public static void CheckForJumpOverSpikesI()
    {
        int jumpOverSpikesCount = SaveManager.Instance.GetJumpOverSpikesCount();
        int achievementJumpOverSpikesCount = GameController.Instance.PlayStats.achievementJumpOverSpikes;
        int[] achievementIntArray = AchievementsEnumToIntArray("JumpOverSpikes");
        if (GameController.Instance.state == GameState.Playing)
        {
            for (int i = 0; i < achievementIntArray.Length; i++)
            {
                if (jumpOverSpikesCount + achievementJumpOverSpikesCount == achievementIntArray[i])
                {
                    for (int j = i; j < achievementIntArray.Length; j++)
                    {
                        PluginManager.Instance.GamePlatform.IncrementAchievement
                            ("JumpOverSpikes" + achievementIntArray[j], achievementJumpOverSpikesCount,
                                achievementIntArray[j], null);
                    }
                    SaveManager.Instance.IncrementJumpOverSpikesCount(achievementJumpOverSpikesCount);
                    GameController.Instance.PlayStats.achievementJumpOverSpikes = 0;
                    break;
                }
            }
        }
        else if (GameController.Instance.state != GameState.Playing)
        {
            for (int i = 0; i < achievementIntArray.Length; i++)
            {
                if (jumpOverSpikesCount <= achievementIntArray[i])
                {
                    PluginManager.Instance.GamePlatform.IncrementAchievement
                        ("JumpOverSpikes" + achievementIntArray[i], achievementJumpOverSpikesCount,
                            achievementIntArray[i], null);
                }
            }
            SaveManager.Instance.IncrementJumpOverSpikesCount(achievementJumpOverSpikesCount);
            GameController.Instance.PlayStats.achievementJumpOverSpikes = 0;
        }
    }

    /// <summary>
    /// Same flow as CheckForJumpI, using the jump-up saved total and its PlayStats counter.
    /// </summary>
    public static void CheckForJumpUpI()
    {
        int jumpUpCount = SaveManager.Instance.GetJumpUpCount();
        int achievementJumpUpCount = GameController.Instance.PlayStats.achievementJumpUpCount;
        int[] achievementIntArray = AchievementsEnumToIntArray("JumpUp");
        if (GameController.Instance.state == GameState.Playing)
        {
            for (int i = 0; i < achievementIntArray.Length; i++)
            {
                if (jumpUpCount + achievementJumpUpCount == achievementIntArray[i])
                {
                    for (int j = i; j < achievementIntArray.Length; j++)
                    {
                        PluginManager.Instance.GamePlatform.IncrementAchievement
                            ("JumpUp" + achievementIntArray[j], achievementJumpUpCount,
                                achievementIntArray[j], null);
                    }
                    SaveManager.Instance.IncrementJumpUpCount(achievementJumpUpCount);
                    GameController.Instance.PlayStats.achievementJumpUpCount = 0;
                    break;
                }
            }
        }
        else if (GameController.Instance.state != GameState.Playing)
        {
            for (int i = 0; i < achievementIntArray.Length; i++)
            {
                if (jumpUpCount <= achievementIntArray[i])
                {
                    PluginManager.Instance.GamePlatform.IncrementAchievement
                        ("JumpUp" + achievementIntArray[i], achievementJumpUpCount,
                            achievementIntArray[i], null);
                }
            }
            SaveManager.Instance.IncrementJumpUpCount(achievementJumpUpCount);
            GameController.Instance.PlayStats.achievementJumpUpCount = 0;
        }
    }
        
    private static void CheckForGetI(bool purchased = false)
    {
        // Starts at -1, so the compared value is one less than the number of characters owned:
        // owning 3 gives 2.
        int ownedCount = -1;
        int[] achievementIntArray = AchievementsEnumToIntArray("Get");
        foreach (Database.CharacterEntry entry in Database.Instance.GetAllCharacters())
        {
            if (SaveManager.Instance.HasOwnedCharacter(entry.id))
                ++ownedCount;
        }
        // Without a purchase, only a threshold equal to that value is unlocked outright. After a
        // purchase, every threshold at or above it gets one increment step.
        if (!purchased)
        {
            for (int index = achievementIntArray.Length - 1; index >= 0; --index)
            {
                if (ownedCount == achievementIntArray[index])
                {
                    PluginManager.Instance.GamePlatform.UnlockAchievent
                        ("Get" + achievementIntArray[index], null);
                }
            }
        }
        else
        {
            for (int index = achievementIntArray.Length - 1; index >= 0; --index)
            {
                if (ownedCount <= achievementIntArray[index])
                {
                    PluginManager.Instance.GamePlatform.IncrementAchievement
                        ("Get" + achievementIntArray[index], 1, achievementIntArray[index], null);
                }
            }
        }
    }
        
    private static void CheckForGetAll()
    {
        // An empty character list leaves this true, so GetAll unlocks as soon as no unowned
        // character is found.
        bool ownsAll = true;
        foreach (Database.CharacterEntry entry in Database.Instance.GetAllCharacters())
        {
            if (!SaveManager.Instance.HasOwnedCharacter(entry.id))
            {
                ownsAll = false;
                break;
            }
        }
        if (ownsAll)
        {
            Logger.Log("Achievement Unlocked: Get all");
            PluginManager.Instance.GamePlatform.UnlockAchievent(Achievements.GetAll.ToString(), null);
            AnalyticsManager.CheckedLogEvent("Achievement_GetAll", null);
        }
    }

    /// <summary>
    /// Runs the tier checks before the all-owned check; purchased chooses increments over
    /// exact-match unlocks in CheckForGetI.
    /// </summary>
    public static void CheckForCharacterAcquisitionAchievements(bool purchased = false)
    {
        CheckForGetI(purchased);
        CheckForGetAll();
    }

    /// <summary>
    /// Matches any enum name that contains the prefix and parses the text after the prefix's length
    /// as an int. A name whose remainder is not a number is skipped: "GetAll" for "Get", or a name
    /// like "JumpUp10" for "Jump" because its remainder is "Up10". Entries follow Enum.GetNames
    /// order, which is by underlying value, and an unknown prefix gives an empty array.
    /// </summary>
    public static int[] AchievementsEnumToIntArray(string achievementName)
    {
        List<int> list = new List<int>();
        string[] names = Enum.GetNames(typeof(Achievements));
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i];
            if (name.Contains(achievementName))
            {
                int item = 0;
                if (int.TryParse(name.Substring(achievementName.Length, name.Length - achievementName.Length), out item))
                {
                    list.Add(item);
                }
            }
        }
        return list.ToArray();
    }
}
