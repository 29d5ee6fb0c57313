/// <summary>
/// The quality preset of the game.
/// Enum indices are important and can NOT be changed.
/// </summary>
public enum QualityPreset
{
    /// <summary>
    /// Because Custom is 0, default(QualityPreset) and an unset field of this type hold Custom.
    /// </summary>
    Custom = 0,   // 0 = Custom
    Low,          // 1 = Low Graphics
    High          // 2 = High Graphics
}
