using UnityEngine;

/// <summary>
/// Runtime permissions. On Android the device is asked; a permission it has not granted yet is
/// requested, and the call answers false until the player allows it. Elsewhere everything is granted.
/// </summary>
public static class ApplicationPermissions
{
	private const int PERMISSION_GRANTED = 0;

	public static bool CheckPermission(PermissionType permission)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return true;
		}
		string name = "android.permission." + permission.ToString();
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		if (new AndroidJavaClass("androidx.core.content.ContextCompat").CallStatic<int>("checkSelfPermission", activity, name) == PERMISSION_GRANTED)
		{
			return true;
		}
		new AndroidJavaClass("androidx.core.app.ActivityCompat").CallStatic("requestPermissions", activity, new string[] { name }, (int)permission);
		return false;
	}
}
