/// <summary>
/// Modes for playing multisounds.
/// </summary>
public enum SoundPlayMode
{
    /// <summary>Plays all sounds in order.</summary>
    Normal,
    /// <summary>Plays all sounds in random order.</summary>
    Random,
    /// <summary>Plays all sounds forward then backwards and restart again. </summary>
    PingPong
}
