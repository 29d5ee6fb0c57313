/*
 * Demonstrates Umeng analytics: Start sets up the app key and channel and turns on logging, and
 * two IMGUI buttons report a level start and a level finish.
 */
using UnityEngine;

/// <summary>
/// umeng game analytics API demo
/// </summary>
public class Example : MonoBehaviour
{
	#region MonoBehaviour

	// Use this for initialization
	void Start ()
	{
		//初始化AppKey，父类方法。注意一定要在其他方法之前调用，必须参数appKey不能为null。
		Umeng.Analytics.StartWithAppKeyAndChannelId("app key","App Store");
		//打印调试信息。
		Umeng.Analytics.SetLogEnabled(true);
	}

	/// <summary>
	/// GUI.Button returns true on the click, so each press sends one call.
	/// </summary>
	void OnGUI()
	{
		//游戏运行过程中，若您要分析玩家过关情况,可以使用如下接口。
		if (GUI.Button(new Rect(150, 100, 500, 100), "StartLevel"))
		{
			Umeng.GA.StartLevel("your level name");
		}

		//游戏运行过程中，若您要分析玩家过关情况,可以使用如下接口。
		if (GUI.Button(new Rect(150, 300, 500, 100), "FinishLevel"))
		{
			Umeng.GA.FinishLevel("your level name");
		}

	}
	#endregion
}
