/// <summary>
/// Checks whether the running device matches a requested platform value, combining Unity's runtime
/// platform with the type PlatformChecker reports.
/// </summary>
public static class EnabledPlatformType
{
    public static bool ValidPlatform(EnabledPlatformTypes platform)
    {
        EnabledPlatformTypes? platformType = (EnabledPlatformTypes)PlatformChecker.PlatformType;
        // Matches if Unity's platform equals the request (enum values cast across) and the
        // detected type isn't ANDROID_TV, if ALL is requested, or if the detected type equals the
        // request.
        if ((UnityEngine.Application.platform == (UnityEngine.RuntimePlatform)platform) && (platformType != EnabledPlatformTypes.ANDROID_TV) || (platform == EnabledPlatformTypes.ALL) || (platformType == platform))
            return true;
        return false;
    }
}
