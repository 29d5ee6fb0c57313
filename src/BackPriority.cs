/// <summary>
/// Explicit priorities, where Popup at 10 is numerically above Normal at 1.
/// </summary>
public enum BackPriority
{
    Normal = 1,
    Popup = 10
}
