/*
 * Finds one player's entry in a leaderboard, or the entries closest to a given score, by scanning
 * leaderboard.scores in a linear pass and returning copies rather than the stored objects.
 */
using System.Collections.Generic;

public class LeaderboardHelper
{
    public static LeaderboardData.Score FindScoreForPlayer(LeaderboardData leaderboard, string playerId)
    {
        // Stays null when no score has this playerId; only the first match is copied.
        LeaderboardData.Score player = null;
        foreach (LeaderboardData.Score score in leaderboard.scores)
        {
            if (score.playerId == playerId)
            {
                player = new LeaderboardData.Score(score);
                break;
            }
        }

        return player;
    }

    public static LeaderboardData.Score[] FindNeighbouringScoreInLeaderboard(LeaderboardData leaderboard, string playerId, long playerScore, out List<string> playersBeaten)
    {
        LeaderboardData.Score highest = null;
        LeaderboardData.Score lowest = null;
        playersBeaten = new List<string>();

        foreach (LeaderboardData.Score score in leaderboard.scores)
        {
            // Skips the player's own entry so it can't count as beaten or as its own neighbour.
            if(score.playerId != playerId)
            {
                // Only strictly lower scores count as beaten, so for playerScore 50 against 40, 50
                // and 60 only 40 is added.
                if (score.value < playerScore)
                {
                    playersBeaten.Add(score.playerId);
                }
                // Seeds each bound from the first qualifying score so that later comparisons have
                // a value to beat.
                if (highest == null && score.value <= playerScore)
                {
                    highest = score;
                }
                if (lowest == null && score.value >= playerScore)
                {
                    lowest = score;
                }
                // look for highest score below player
                if (score.value <= playerScore && score.value > highest.value)
                {
                    highest = score;
                }
                // look for lowest score above player
                if (score.value >= playerScore && score.value < lowest.value)
                {
                    lowest = score;
                }
            }
        }

        // Index 0 is the nearest score at or below, index 1 the nearest at or above, and either is
        // null when none qualifies.
        return new[] { highest == null? null : new LeaderboardData.Score(highest), lowest == null? null : new LeaderboardData.Score(lowest) };
    }
}
