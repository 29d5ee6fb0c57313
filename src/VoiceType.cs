/// <summary>
/// Voice clip identifiers with explicit values, where the jump voices run from 40 to 43.
/// </summary>
public enum VoiceType
{
    BallKilled = 1,
    BallBorn = 2,
    Jump001 = 40,
    Jump002 = 41,
    Jump003 = 42,
    Jump004 = 43
}
