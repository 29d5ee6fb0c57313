using UnityEngine;

/// <summary>
/// Tells which device family the game runs on, from the engine's runtime platform.
/// </summary>
public static class PlatformChecker
{
	public static PlatformTypes PlatformType
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return PlatformTypes.IOS;
				case RuntimePlatform.Android:
					return PlatformTypes.Android;
				case RuntimePlatform.tvOS:
					return PlatformTypes.Apple_TV;
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.LinuxPlayer:
					return PlatformTypes.Standalone;
				default:
					return PlatformTypes.NONE;
			}
		}
	}

	public static bool ValidPlatform(PlatformTypes platform)
	{
		return PlatformType == platform;
	}
}
