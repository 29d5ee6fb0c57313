/// <summary>
/// Leaderboard identifiers numbered implicitly: Attempts 0, DailyChallengeRank 1 and
/// CompletedLevels 2.
/// </summary>
public enum Leaderboards
{
    Attempts,
    DailyChallengeRank,
    CompletedLevels
}
