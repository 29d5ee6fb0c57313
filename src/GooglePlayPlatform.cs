/*
 * Partial Google Play Game Services adapter. Each asynchronous request stores its callback in a
 * single field and returns. A matching private handler later reports through that callback and
 * clears the field, so each callback fires at most once and a newer request replaces an older
 * pending one. A PlayerPrefs flag marks auto sign-in as suppressed after sign-out, logout or
 * failed authentication, and clears it after a successful one. BuildLeaderboardFromScores turns
 * platform scores into LeaderboardData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class GooglePlayPlatform : GamePlatform
{
    /// <summary>
    /// PlayerPrefs key of the suppression flag: 1 means suppressed, while 0 or a missing key means
    /// not suppressed.
    /// </summary>
    private const string AutoSignInSupressedKey = "GPG_Supressed";
    /// <summary>
    /// One pending callback per kind of request; none of these fields is a queue.
    /// </summary>
    private Action<GamePlatform.AsyncResult> loginResult = null;
    private Action<PlayerData, string> playerLoadedResult = null;
    private Action<LeaderboardData.Result> leaderboardResult = null;
    private Action<GamePlatform.AsyncResult> unlockAchievementResult = null;
    private Action<GamePlatform.AsyncResult> submitScoreResult = null;

    public GooglePlayPlatform()
        : base()
    {
    }

    /// <summary>
    /// Perform any house cleaning necessary to set up the service, called prior to any other calls
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
		
        //Create a Helper object to handle download requests
        GameObject go = new GameObject("Download Helper");
        // Provides the host that DownloadHelper.Instance later finds, which
        // GooglePlayPlayerData.LoadProfileImage needs. Calling Initialize twice creates two hosts,
        // and Instance caches whichever FindObjectOfType returns first.
        go.AddComponent<DownloadHelper>();
    }
	
    /// <summary>
    /// Called when the user is signed out
    /// </summary>
    private void OnUserSignedOut()
    {
        PlayerPrefs.SetInt(AutoSignInSupressedKey, 1);
        // Save writes the flag to disk at once instead of waiting for Unity's own save, so the
        // suppression survives an abrupt exit.
        PlayerPrefs.Save();

        Logger.Log("User Signed Out Event received");
    }

	public override void Login(Action<GamePlatform.AsyncResult> result)
	{
        // IsSignedIn as shown always returns false, so this branch stores the callback for
        // OnAuthenticationSucceeded or OnAuthenticationFailed. A second Login before either
        // handler runs replaces the first callback.
        if(!IsSignedIn())
        {
            loginResult = result;
        }
        else
        {
            // An already signed-in user clears the suppression and gets an immediate, synchronous
            // success.
            PlayerPrefs.SetInt(AutoSignInSupressedKey, 0);
            PlayerPrefs.Save();

            if (result != null)
            {
                result(new GamePlatform.AsyncResult(true, string.Empty));
            }
        }
	}

	public override void Logout()
	{
        PlayerPrefs.SetInt(AutoSignInSupressedKey, 1);
        PlayerPrefs.Save();
    }

	public override bool IsSignedIn()
	{
		return false;
	}

    /// <summary>
    /// Determine if auto sign in has been suppressed
    /// </summary>
    /// <returns>True if auto sign in is suppressed on this device</returns>
    public bool IsAutoSignInSupressed()
    {
        // Any non-zero value counts as suppressed. A missing key reads as 0, so a device that
        // never stored the flag is not suppressed.
        bool isAutoSignInSupressed = PlayerPrefs.GetInt(AutoSignInSupressedKey, 0) != 0;
        Logger.Log("Google Play Auto Sign In Supressed: " + isAutoSignInSupressed);
        return isAutoSignInSupressed;
    }

    private void OnAuthenticationSucceeded(string error)
    {
        PlayerPrefs.SetInt(AutoSignInSupressedKey, 0);
        PlayerPrefs.Save();

        if(loginResult != null)
        {
            loginResult(new GamePlatform.AsyncResult(true, string.Empty));
        }

        // Cleared after the call, so a repeated success notification finds no callback and only
        // rewrites the flag.
        loginResult = null;
    }

    private void OnAuthenticationFailed(string error)
    {
        // A failed authentication suppresses auto sign-in just as an explicit sign-out does.
        PlayerPrefs.SetInt(AutoSignInSupressedKey, 1);
        PlayerPrefs.Save();

        if (loginResult != null)
        {
            loginResult(new GamePlatform.AsyncResult(false, error));
        }

        loginResult = null;
    }

	public override void GetLoggedInPlayer(Action<PlayerData> result)
	{
	}

	public override void LoadPlayerData(string playerId, Action<PlayerData, string> result)
	{
        playerLoadedResult = result;
    }

    private void OnPlayerLoaded(GPGPlayerInfo player, string error)
    {
        if (playerLoadedResult != null)
        {
            // On success, the callback gets a wrapped player and a null error. On failure, it gets
            // a null player and the platform's error text.
            if (player != null)
            {
                playerLoadedResult(new GooglePlayPlayerData(player), null);
            }
            else
            {
                playerLoadedResult(null, error);
            }
            playerLoadedResult = null;
        }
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
        // Only the callback is kept; OnLoadScoresSucceeded or OnLoadScoresFailed answers it.
        this.leaderboardResult = result;
    }

    /// <summary>
    /// The leaderboardId is not compared with the pending request, so any failure notification
    /// answers whichever load is waiting.
    /// </summary>
    private void OnLoadScoresFailed(string leaderboardId, string error)
    {
        if (leaderboardResult != null)
        {
            leaderboardResult(new LeaderboardData.Result(null, false, error));
        }

        leaderboardResult = null;
    }

    private void OnLoadScoresSucceeded(List<GPGScore> scores)
    {
        if (leaderboardResult != null)
        {
            leaderboardResult(new LeaderboardData.Result(BuildLeaderboardFromScores(scores)));
        }

        leaderboardResult = null;
    }

    public override void UnlockAchievent(string identifier, Action<AsyncResult> result)
	{
		// Unlock and increment share unlockAchievementResult. An increment requested while an
		// unlock is pending replaces that unlock's callback, and one success or failure answers
		// whichever was stored last.
		this.unlockAchievementResult = result;
	}

	public override void IncrementAchievement(string achievementName, int steps, int achiMilestone, Action<AsyncResult> result)
	{
		this.unlockAchievementResult = result;
	}

    /// <summary>
    /// newlyUnlocked is not passed on, so callers see plain success whether or not the achievement
    /// was already unlocked.
    /// </summary>
    private void OnAchievementUnlockSucceeded(string achievementId, bool newlyUnlocked)
    {
        if (unlockAchievementResult != null)
        {
            unlockAchievementResult(new GamePlatform.AsyncResult(true, string.Empty));
        }

        unlockAchievementResult = null;
    }

    private void OnAchievementUnlockFailed(string achievementId, string error)
    {
        if (unlockAchievementResult != null)
        {
            unlockAchievementResult(new GamePlatform.AsyncResult(false, error));
        }

        unlockAchievementResult = null;
    }

    public override void RevealAchievement(string achievementName)
	{
    }

    #region private methods
    LeaderboardData BuildLeaderboardFromScores(List<GPGScore> scores)
    {
        LeaderboardData leaderboard = new LeaderboardData();

        // Keeps the platform's order. An empty list yields a leaderboard with no scores.
        foreach (GPGScore gpgScore in scores)
        {
            LeaderboardData.Score score = new LeaderboardData.Score();
			score.playerId = gpgScore.playerId;
			// Convert.ToInt64 turns the platform value into the long used by
			// LeaderboardData.Score.
			score.value = Convert.ToInt64(gpgScore.value);

			// writeTimestamp is read as milliseconds since the Unix epoch in UTC; for example,
			// 86,400,000 gives exactly one day after the epoch. The date stays in UTC and is not
			// converted to local time.
			DateTime systemEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			systemEpoch = systemEpoch.AddMilliseconds(gpgScore.writeTimestamp);
			score.date = systemEpoch;
			score.formattedScore = gpgScore.formattedScore;

            leaderboard.scores.Add(score);
        }

        return leaderboard;
    }

    public override void SubmitScore(string leaderboardName, long score, Action<AsyncResult> result)
	{
        this.submitScoreResult = result;
    }

    /// <summary>
    /// As with the other handlers, the leaderboardId and returned data are not inspected; only
    /// success reaches the callback.
    /// </summary>
    private void OnSubmitSucceeded(string leaderboardId, Dictionary<string, object> data)
    {
        if(submitScoreResult != null)
        {
            submitScoreResult(new GamePlatform.AsyncResult(true, string.Empty));
        }

        submitScoreResult = null;
    }

    private void OnSubmitFailed(string leaderboardId, string error)
    {
        if (submitScoreResult != null)
        {
            submitScoreResult(new GamePlatform.AsyncResult(false, error));
        }

        submitScoreResult = null;
    }

    /// <summary>
    /// Maps the neutral scope one-to-one, with ThisWeek becoming Weekly. The default branch sends
    /// any value outside the enum, such as a cast integer, to AllTime.
    /// </summary>
    GPGLeaderboardTimeScope LeaderboardTimeScopeToGooglePlayTimeScope(LeaderboardData.TimeScope timeScope)
    {
        switch(timeScope)
        {
            case LeaderboardData.TimeScope.AllTime:
                return GPGLeaderboardTimeScope.AllTime;
            case LeaderboardData.TimeScope.Today:
                return GPGLeaderboardTimeScope.Today;
            case LeaderboardData.TimeScope.ThisWeek:
                return GPGLeaderboardTimeScope.Weekly;
            default:
                return GPGLeaderboardTimeScope.AllTime;
        }
    }
#endregion
}
