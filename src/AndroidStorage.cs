using UnityEngine;

/// <summary>
/// Storage folders of the device: the app's internal files folder and its external (SD card)
/// folder. Both are the engine's persistent data folder, which on Android is the internal one.
/// </summary>
public static class AndroidStorage
{
	public static string GetInternalStoragePath()
	{
		return Application.persistentDataPath;
	}

	public static string GetExternalStoragePath()
	{
		return Application.persistentDataPath;
	}
}
