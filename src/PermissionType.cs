/// <summary>
/// A single permission identifier at value 1, with no member at 0.
/// </summary>
public enum PermissionType
{
    RECORD_AUDIO = 1
}
