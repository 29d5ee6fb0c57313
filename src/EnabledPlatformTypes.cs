/// <summary>
/// Platform filter values set explicitly and not in sequence; ALL and ANDROID_TV are negative.
/// </summary>
public enum EnabledPlatformTypes
{
    ALL = -1,
    EDITOR = 0,
    IOS = 8,
    ANDROID = 11,
    ANDROID_TV = -100
}
