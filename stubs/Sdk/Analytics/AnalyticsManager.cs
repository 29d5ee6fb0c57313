// Stand-in for the analytics service behind the game's AnalyticsManager façade, written from the
// game's calls. Nothing is sent: each event is printed with its parameters. A checked event is
// sent once per install (remembered in PlayerPrefs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AnalyticsManager
{
	const string CheckedPrefix = "AnalyticsManagerLogged_";

	public static void Initialize(string apiKey)
	{
		Debug.Log("Analytics started with key " + apiKey);
	}

	public static void LogEvent(string eventName)
	{
		LogEvent(eventName, null);
	}

	public static void LogEvent(string eventName, string parameterName, string parameterValue)
	{
		LogEvent(eventName, new Dictionary<string, string> { { parameterName, parameterValue } });
	}

	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		string details = parameters == null || parameters.Count == 0 ? string.Empty
			: " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
		Debug.Log("Analytics event: " + eventName + details);
	}

	public static void CheckedLogEvent(string eventName, Dictionary<string, string> parameters)
	{
		if (PlayerPrefs.GetInt(CheckedPrefix + eventName, 0) != 0)
			return;
		LogEvent(eventName, parameters);
		PlayerPrefs.SetInt(CheckedPrefix + eventName, 1);
	}

	public static int RoundDown(int value, int significance)
	{
		return Analytics.RoundDown(value, significance);
	}
}
