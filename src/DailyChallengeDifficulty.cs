/// <summary>
/// Difficulty choices, where Unselected is 0, so an unset value reads as Unselected.
/// </summary>
public enum DailyChallengeDifficulty
{
    Unselected,
    Easy,
    Medium,
    Hard
}
