/*
 * Defines the platform-neutral social contract for sign-in, player profiles, leaderboards and
 * achievements, implemented by EditorPlatform and GooglePlayPlatform. Game code pairs its own
 * names for leaderboards and achievements with platform ids through AddLeaderboard and
 * AddAchievement. Subclasses turn names back into ids with the protected getters, so the tables
 * must be filled before a lookup or it misses. Asynchronous operations report through callbacks
 * carrying an AsyncResult, a LeaderboardData.Result or a PlayerData.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Cross platform class to generalize the social aspects of some game platform
/// </summary>
public abstract class GamePlatform
{
    /// <summary>
    /// Maps game-side names to platform ids. There is one table per kind, so a leaderboard and an
    /// achievement may share a name without clashing.
    /// </summary>
    private Dictionary<string, string> leaderBoardNameToId = new Dictionary<string, string>();
    private Dictionary<string, string> achievementNameToId = new Dictionary<string, string>();

    /// <summary>
    /// Success flag plus an optional message. The error defaults to the empty string, and the
    /// implementations here pass the platform's error text or "EditorPlatform" on failure.
    /// </summary>
    public class AsyncResult
    {
        public bool success;
        public string error;

        public AsyncResult(bool success, string error = "")
        {
            this.success = success;
            this.error = error;
        }
    }

    /// <summary>
    /// Perform any house cleaning necessary to set up the service, called prior to any other calls
    /// </summary>
    public virtual void Initialize()
    {
    }

	/// <summary>
	/// Add information about a leaderboard
	/// </summary>
	/// <param name="leaderboardName">The name we want to use to identify the leaderboard (can be whatever)</param>
	/// <param name="leaderboardId">The platform's identifier related to this leaderboard</param>
	public void AddLeaderboard(string leaderboardName, string leaderboardId)
	{
        // Registration is first-wins: a repeated name keeps its original id, and the new id is
        // dropped without a warning. Re-registering therefore cannot change an id.
        if(!leaderBoardNameToId.ContainsKey(leaderboardName))
        {
            leaderBoardNameToId[leaderboardName] = leaderboardId;
        }
    }

    /// <summary>
    /// Get the platform id of the leaderboard associated with the specified name
    /// </summary>
    /// <param name="leaderboardName">The name you want to get a platform id for</param>
    /// <returns>The platform id of the specified name</returns>
    protected string GetLeaderboardId(string leaderboardName)
    {
        string id = string.Empty;

        // TryGetValue overwrites id with null on a miss. An unregistered name logs a warning and
        // returns null, not the empty string set above, and no exception reaches the caller.
        if(!leaderBoardNameToId.TryGetValue(leaderboardName, out id))
        {
            Logger.LogWarning("Nincs ilyen leaderboard név felvéve: " + leaderboardName);
        }

        return id;
    }

    /// <summary>
    /// Add information about an achievement
    /// </summary>
    /// <param name="achievementName">The name we want to use to identify the achievement (can be whatever)</param>
    /// <param name="achievementId">The platform's identifier related to this achievement</param>
    public void AddAchievement(string achievementName, string achievementId)
    {
        // Same first-wins rule as AddLeaderboard, applied to the separate achievement table.
        if (!achievementNameToId.ContainsKey(achievementName))
        {
            achievementNameToId[achievementName] = achievementId;
        }
    }

    /// <summary>
    /// Get the platform id of the achievement associated with the specified name
    /// </summary>
    /// <param name="achievementName">The name you want to get a platform id for</param>
    /// <returns>The platform id of the specified name</returns>
    protected string GetAchievementId(string achievementName)
    {
        string id = string.Empty;

        // As with leaderboards, an unknown name logs a warning and yields null, because
        // TryGetValue resets id on a miss.
        if(!achievementNameToId.TryGetValue(achievementName, out id))
        {
            Logger.LogWarning("Nincs ilyen achievement név felvéve: " + achievementName);
        }

        return id;
    }

	/// <summary>
	/// Logs in the current user if the user has configured this device to do so, otherwise displays a log in screen
	/// <param name="Result">Called when the Login is complete and we know the result</param>
	/// </summary>
	public abstract void Login(Action<AsyncResult> result);

	/// <summary>
	/// Logs out the current user
	/// </summary>
	public abstract void Logout();

	/// <summary>
	/// It is possible that we we cannot actually determine this state, this is a best effort situtation
	/// </summary>
	/// <returns>true if we believe we have a user of this device, false otherwise</returns>
	public abstract bool IsSignedIn();

	/// <summary>
	/// Gets the info for the currently logged in user
	/// </summary>
	/// <param name="result">The result of the call, will return null if all is not well</param>
	public abstract void GetLoggedInPlayer(Action<PlayerData> result);

	/// <summary>
	/// Load a profile for a specific player
	/// </summary>
	/// <param name="playerId">A valid player id</param>
	/// <param name="result">The resulting profile, if this platform supports retrieving alternate player profiles</param>
	public abstract void LoadPlayerData(string playerId, Action<PlayerData, string> result);

    /// <summary>
    /// Displays all of the leaderboards from within the game platform
    /// </summary>
    public abstract void ShowAllLeaderboards(LeaderboardData.TimeScope timeScope = LeaderboardData.TimeScope.AllTime);

    /// <summary>
    /// Displays the specified leaderboard from within the game platform
    /// </summary>
    public abstract void ShowLeaderboard(string leaderboardName, LeaderboardData.TimeScope timeScope = LeaderboardData.TimeScope.AllTime);

	/// <summary>
	/// Displays all of the achievements from within the game platform
	/// </summary>
	public abstract void ShowAllAchievements();

    /// <summary>
    /// Loads leaderboard data from the platform
    /// </summary>
    /// <param name="leaderboardName">None standard name of the leaderboard</param>
    /// <param name="timeScope">Scope to retrieve</param>
    /// <param name="result">Leaderboard data, if there is platform data available for it</param>
    public abstract void LoadLeaderboardData(string leaderboardName, LeaderboardData.TimeScope timeScope, bool friendsOnly, bool playerCeneterd, Action<LeaderboardData.Result> result);

	/// <summary>
	/// Submit a score to the platform leaderboard
	/// </summary>
	/// <param name="leaderboardName">None standard name of the leaderboard</param>
	/// <param name="score">Score value</param>
	public abstract void SubmitScore(string leaderboardName, long score, Action<AsyncResult> result);

	/// <summary>
	/// Unlocks an achievement
	/// </summary>
	/// <param name="identifier">None standard identifier</param>
	public abstract void UnlockAchievent(string achievementName, Action<AsyncResult> result);

	/// <summary>
	/// Increment progress toward an achievement
	/// </summary>
	/// <param name="identifier">None standard identifier</param>
	/// <param name="steps">Number of steps to take toward this achievement</param>
	public abstract void IncrementAchievement(string achievementName, int steps, int achiMilestone, Action<AsyncResult> result);

	/// <summary>
	/// Reveals an achievement
	/// </summary>
	/// <param name="identifier">None standard identifier</param>
	public abstract void RevealAchievement(string achievementName);
}
