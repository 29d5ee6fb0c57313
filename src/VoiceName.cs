/// <summary>
/// Voice names with explicit values, where BallJump at 101 stands apart from values 0 to 2.
/// </summary>
public enum VoiceName
{
    BallKilled = 0,
    BallBorn = 1,
    BallLaneChange = 2,
    BallJump = 101
}
