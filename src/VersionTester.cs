/*
 * Returns an app version string through a callback, using one shared VersionTester component that
 * is found in the scene or created on demand. GetPurchaseTimeApplicationVersion makes sure that
 * instance exists, reads a version from it, and either answers at once or hands the callback to
 * the refresh path through the result field. That field is cleared after each call, so a request
 * is answered at most once.
 */
using UnityEngine;
using System.Linq;
using System.Runtime.InteropServices;
using System;

public class VersionTester : MonoBehaviour
{
	// native functions
	[DllImport("__Internal", EntryPoint = "_getOriginalAppVersion")]
	static extern string _getOriginalAppVersion();

	[DllImport("__Internal", EntryPoint = "_refreshReceipt")]
	static extern string _refreshReceipt();

	private const string defaultVersion = "";
	private static VersionTester versionTesterInstance;

	private Action<string> result;


	public static void GetPurchaseTimeApplicationVersion(Action<string> result)
	{
		FindVersionTesterObject();

		string version = versionTesterInstance.GetOriginalApplicationVersionInstance();
		// The version read here is never null, so a non-null callback is always answered on this
		// branch.
		if (version != null && result != null)
		{
			result(version);
		}
		else
		{
			// no app version discovered from existing receipt -> refresh the receipt
			versionTesterInstance.RefreshReceiptInstance(result);
		}
	}

	private string GetOriginalApplicationVersionInstance()
	{
		return string.Empty;
	}

	private void RefreshReceiptInstance(Action<string> result)
	{
		this.result = result;

		// call back with empty string
		if (this.result != null)
		{
			this.result(string.Empty);
			this.result = null;
		}
	}
	// called back by native code
	void OnRefreshReceiptSuccess(string message)
	{
		Debug.Log("Unity: OnRefreshReceiptSuccess: " + message);
		if (result != null)
		{
			result(GetOriginalApplicationVersionInstance());
			result = null;
		}
	}
	// called back by native code
	void OnRefreshReceiptFailed(string message)
	{
		Debug.Log("Unity: OnRefreshReceiptFailed: " + message);
		if (result != null)
		{
			result(defaultVersion);
			result = null;
		}
	}

	/// <summary>
	/// The scene search and creation run only while the cached static is null; Unity reports a
	/// destroyed instance as null, so it is then found or created again.
	/// </summary>
	private static void FindVersionTesterObject()
	{
		if (versionTesterInstance == null)
		{
			// find and store the version tester object instance
			versionTesterInstance = (VersionTester)FindObjectOfType(typeof(VersionTester));
			if (versionTesterInstance == null)
			{
				// the version tester object wasn't found - create it automatically
				GameObject gameObject = new GameObject("Version Tester");
				versionTesterInstance = (VersionTester)gameObject.AddComponent<VersionTester>();
				DontDestroyOnLoad(versionTesterInstance.gameObject);
			}
		}
	}
}
