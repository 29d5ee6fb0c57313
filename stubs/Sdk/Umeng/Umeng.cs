// Stand-in for the Umeng analytics SDK (Umeng.Analytics and its game part Umeng.GA), written from
// the game's calls. Nothing is sent: each call prints what the SDK would report.
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Debug.Log("Umeng start: app key " + appKey + ", channel " + channelId);
		}

		public static void SetLogEnabled(bool value)
		{
			Debug.Log("Umeng log enabled: " + value);
		}

		public static void Event(string eventId)
		{
			Debug.Log("Umeng event: " + eventId);
		}

		public static void onPause()
		{
			Debug.Log("Umeng session paused");
		}

		public static void onResume()
		{
			Debug.Log("Umeng session resumed");
		}

		public static void onKillProcess()
		{
			Debug.Log("Umeng session ended");
		}
	}

	public static class GA
	{
		public static void StartLevel(string level)
		{
			Debug.Log("Umeng level started: " + level);
		}

		public static void FinishLevel(string level)
		{
			Debug.Log("Umeng level finished: " + level);
		}
	}
}
