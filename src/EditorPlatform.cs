using System;
using UnityEngine;

public class EditorPlatform : GamePlatform
{
    /// <summary>
    /// PlayerPrefs key holding the last score submitted to any leaderboard.
    /// </summary>
    private const string ALL_TIME_RECORD = "ALL_TIME_RECORD";

    public EditorPlatform()
    {
    }

    public override void Login(Action<AsyncResult> result)
    {
        // Calls result without a null check, so a null callback throws NullReferenceException;
        // LoadLeaderboardData and SubmitScore behave the same way.
        result(new AsyncResult(true, string.Empty));
    }

    public override void Logout()
    {
    }

    public override void ShowAllLeaderboards(LeaderboardData.TimeScope timeScope = LeaderboardData.TimeScope.AllTime)
    {
    }

    public override void ShowLeaderboard(string leaderboardName, LeaderboardData.TimeScope timeScope = LeaderboardData.TimeScope.AllTime)
    {
    }

	public override void ShowAllAchievements()
	{
	}

	public override void LoadLeaderboardData(string leaderboardName, LeaderboardData.TimeScope timeScope, bool friendsOnly, bool playerCeneterd, Action<LeaderboardData.Result> result)
	{
        //by returning a blank object we can test usage in this platform properly
        result(new LeaderboardData.Result(new LeaderboardData()));
    }

    public override void SubmitScore(string leaderboardName, long score, Action<AsyncResult> result)
    {
        // Overwrites the key on every call, whatever the leaderboard and whether or not the score
        // is higher. The cast keeps only the low 32 bits, e.g. 3,000,000,000 is stored as
        // -1,294,967,296.
        PlayerPrefs.SetInt(ALL_TIME_RECORD, (int)score);
        result(new AsyncResult(true, string.Empty));
    }

	public override bool IsSignedIn()
	{
        return true;
    }

	public override void GetLoggedInPlayer(Action<PlayerData> result)
    {
        if (result != null)
        {
            result(null);
        }
    }

	public override void LoadPlayerData(string playerId, Action<PlayerData, string> result)
    {
        if(result != null)
        {
            result(null, "Editor");
        }
    }

	public override void UnlockAchievent(string identifier, Action<AsyncResult> result)
    {
        if(result != null)
        {
            // Achievements always report failure here, with "EditorPlatform" as the error text.
            result(new AsyncResult(false, "EditorPlatform"));
        }
    }

	public override void IncrementAchievement(string achievementName, int steps, int achiMilestone, Action<AsyncResult> result)
    {
        if (result != null)
        {
            result(new AsyncResult(false, "EditorPlatform"));
        }
    }

	public override void RevealAchievement(string achievementName)
    {
    }
}
