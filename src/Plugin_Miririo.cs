using UnityEngine;

/// <summary>
/// Bridge to the China channel's publisher plugin on the device: level events, interstitials,
/// payments, ad clicks and the exit dialog. The plugin exists only on the China channel; without
/// it the calls do nothing, and Exit quits at once.
/// </summary>
public class Plugin_Miririo : MonoBehaviour
{
	public static AndroidJavaObject _plugin;
	public static string SaveAppMD5 = string.Empty;
	public static string SimKey = string.Empty;

	private static Plugin_Miririo instance;

	public static Plugin_Miririo Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Plugin_Miririo>();
				if (instance == null)
					instance = new GameObject("Plugin_Miririo").AddComponent<Plugin_Miririo>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);

		if (_plugin == null && ChanceAdManager.Instance.IsChina())
		{
			_plugin = new AndroidJavaObject("com.miririo.plugin.UnityPlugin");
			SaveAppMD5 = _plugin.Call<string>("GetAppMD5") ?? string.Empty;
			SimKey = _plugin.Call<string>("GetSimKey") ?? string.Empty;
		}
	}

	private void Call(string method, params object[] args)
	{
		if (_plugin != null)
			_plugin.Call(method, args);
	}

	public void EventInLevel(string state, string level, string reason)
	{
		Call("EventInLevel", state, level, reason);
	}

	public void show_insert()
	{
		Call("show_insert");
	}

	public void Buy(string productId, bool consumable)
	{
		Call("Buy", productId, consumable);
	}

	public void UploadClick()
	{
		Call("UploadClick");
	}

	public void Exit(bool showDialog)
	{
		if (_plugin != null)
			Call("Exit", showDialog);
		else
			Application.Quit();
	}
}
