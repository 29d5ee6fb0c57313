/// <summary>
/// Device families the game tells apart. IOS, Android and AndroidTV carry the values of
/// EnabledPlatformTypes (and IOS and Android those of RuntimePlatform), because the two enums are
/// cast into each other. NONE (0) is the editor, where no device family applies.
/// </summary>
public enum PlatformTypes
{
	NONE = 0,
	IOS = 8,
	Android = 11,
	ANDROID = Android,
	AndroidTV = -100,
	AndroidGoogle = 100,
	Kindle,
	AMAZON_IAP,
	TV,
	TV3,
	S2,
	Apple_TV,
	WP8,
	Pc,
	Standalone
}
