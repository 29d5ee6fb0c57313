/*
 * Keeps one object alive across scene loads and tells Umeng analytics when the app pauses, resumes
 * or quits.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour {

	// Use this for initialization
	private void Awake () 
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	private void OnApplicationPause(bool isPause)
	{
		if(isPause)
		{
			Umeng.Analytics.onPause();
		}
		else
		{
			Umeng.Analytics.onResume();
		}
	}

	private void OnApplicationQuit()
	{
		Umeng.Analytics.onKillProcess();
	}
}
