/// <summary>
/// Two music selection states, where Hidden is 0 and therefore the default.
/// </summary>
public enum MusicSelectState
{
    Hidden,
    Selecting
}
