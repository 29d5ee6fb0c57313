/// <summary>
/// Lane difficulties numbered from 0: Easy, Medium and Hard, then Bonus at 3.
/// </summary>
public enum LaneType
{
    Easy,
    Medium,
    Hard,
    Bonus
}
