/*
 * No-op Analytics implementation: every override discards its input, so callers can log sessions,
 * events and errors with no service behind them. LogEventOnce is inherited, so it still writes its
 * PlayerPrefs flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class MockAnalytics : Analytics
{
	public MockAnalytics() : base()
	{
		
	}

	public override void StartSession()
	{
	}

	public override void EndSession()
	{
	}

	public override void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool timed = false)
    {
	}

	public override void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
	}

	public override void IncrementEvent(string eventName, int increment = 1)
	{
	}

	public override void LogError(string errorName, string message, string errorClass = "")
	{
	}
}
