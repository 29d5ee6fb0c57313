/// <summary>
/// Ball movement actions numbered from 0, from Step at 0 to FallDown at 8; None (9) is no action.
/// </summary>
public enum BallActionType
{
    Step,
    JumpForward,
    JumpUp,
    SpringNext,
    SpringNow,
    Reveal,
    Slide,
    JumpDown,
    FallDown,
    None
}
