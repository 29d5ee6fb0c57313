/*
 * Debug-only options panel, hidden unless DebugMode.IsDebug; its buttons reset progress or mark
 * the tutorial completed through SaveManager.
 */
using UnityEngine;

using ALLETOR;

public class DebugOptionsGui : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		gameObject.SetActive(DebugMode.IsDebug);
	}

	public void ButtonResetProgress()
	{
		SaveManager.Instance.ResetAllProgress();
	}

	public void ButtonResetAchievements()
	{
	}

	public void ButtonSkipTutorial()
	{
		SaveManager.Instance.RegisterTutorialCompleted();
	}
	
	public void ButtonShowCloudSaveUi()
	{
	}
}
