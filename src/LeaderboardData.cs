/*
 * Holds one loaded leaderboard as a list of scores. Alongside it are the time-scope enum and the
 * Result wrapper that loaders pass to their callbacks. GooglePlayPlatform fills it from platform
 * scores, while EditorPlatform returns it empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Leaderboard data collection, includes information about a leaderboard
/// </summary>
public class LeaderboardData
{
    /// <summary>
    /// Platform-neutral scope. GooglePlayPlatform maps ThisWeek to its Weekly scope and any
    /// unrecognised value to AllTime.
    /// </summary>
    public enum TimeScope
    {
        //limit leaderboard data to just scores from the last 24 hours
        Today,

        //limit leaderboard data to just scores from the past week
        ThisWeek,

        //retrieve all scores to date
        AllTime,
    }

    /// <summary>
    /// Failures are built with the three-argument constructor; GooglePlayPlatform passes a null
    /// leaderboard and the platform's error text.
    /// </summary>
    public class Result
    {
        public LeaderboardData leaderboard;
        public bool success;
        public string error = string.Empty;

        public Result(LeaderboardData leaderboard, bool success, string error)
        {
            this.leaderboard = leaderboard;
            this.success = success;
            this.error = error;
        }

        /// <summary>
        /// Shorthand for a successful load with empty error text.
        /// </summary>
        public Result(LeaderboardData leaderboard)
        {
            this.leaderboard = leaderboard;
            this.success = true;
            this.error = string.Empty;
        }
    }

    /// <summary>
    /// Score object, holds score information about a leaderboard entry
    /// </summary>
    public class Score
    {
        /// <summary>
        /// Id of the player this score is
        /// </summary>
        public string playerId;

        /// <summary>
        /// The score value
        /// </summary>
        public long value;

        /// <summary>
        /// A formatted version of the score if available, this is optional and may be empty
        /// </summary>
        public string formattedScore;

        /// <summary>
        /// The date this score was saved
        /// </summary>
        public DateTime date;

        public Score()
        {
        }

        /// <summary>
        /// Field-by-field copy. The strings are shared references to immutable values and the
        /// DateTime is copied by value, so later changes to either Score leave the other unchanged.
        /// A null argument throws NullReferenceException.
        /// </summary>
        public Score(Score score)
        {
            playerId = score.playerId;
            value = score.value;
            formattedScore = score.formattedScore;
            date = score.date;
        }
    }

    /// <summary>
    /// A list of scores
    /// </summary>
    public List<Score> scores = new List<Score>();
}
