/// <summary>
/// Game lifecycle states numbered from 0, so Uninitialized is the default and Paused is 6.
/// </summary>
public enum GameState
{
    Uninitialized,
    Initialized,
    BallAppeared,
    Playing,
    FinishedSuccess,
    FinishedFailed,
    Paused
}
