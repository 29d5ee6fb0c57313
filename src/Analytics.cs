/*
 * Defines the analytics contract that GooglePlayAnalyitcs and MockAnalytics implement, plus shared
 * helpers built on it. Subclasses supply session, event, timed-event, counter and error logging.
 * The convenience overloads here wrap a single name/value pair into a dictionary and forward it to
 * the abstract LogEvent. LogEventOnce keeps a per-name flag in PlayerPrefs, so an event is sent at
 * most once for as long as PlayerPrefs keeps that flag. RoundDown is a standalone bucketing
 * utility.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interface class for a game analytics service
/// </summary>
public abstract class Analytics
{
	/// <summary>
	/// Prefixed to the event name to form the PlayerPrefs key of the once-only flag, e.g.
	/// "AnalyticsLogged_" plus "Tutorial" gives "AnalyticsLogged_Tutorial".
	/// </summary>
	private const string playerPrefsPrefix = "AnalyticsLogged_";

	/// <summary>
	/// Perform any house cleaning necessary to set up analytics, called prior to any other calls
	/// </summary>
	virtual public void Initialize()
	{
	}

	/// <summary>
	/// Signals start of a session.  Some analytics services require this.  You should be calling it if your analytics service
	/// requires it but may leave it empty if not.
	/// </summary>
	public abstract void StartSession();

	/// <summary>
	/// Signals end of a session.  Some analytics services require this.  You should be calling it if your analytics service
	/// requires it but may leave it empty if not.
	/// </summary>
	public abstract void EndSession();

	/// <summary>
	/// Log an event
	/// </summary>
	/// <param name="eventName">Name of the event</param>
	/// <param name="parameters">Optional Dictionary of parameter names and values</param>
	/// <param name="timed">True to make this a timed event, false for a single</param>
	public abstract void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool timed = false);

	/// <summary>
	/// Log an event with a single parameter
	/// </summary>
	/// <param name="eventName">Name of the event</param>
	/// <param name="parameterName">Name of a parameter</param>
	/// <param name="parameterValue">Value of the parameter</param>
	/// <param name="timed">True to make this a timed event, false for a single</param>
	public void LogEvent(string eventName, string parameterName, string parameterValue, bool timed = false)
	{
		// Builds a new one-entry dictionary on every call. A null parameterName makes the
		// collection initializer throw ArgumentNullException before anything reaches LogEvent.
		LogEvent(eventName, new Dictionary<string, string>() { { parameterName, parameterValue } }, timed);
	}

	/// <summary>
	/// Log an event only once.  Will log at most once an event with the name specified.
	/// </summary>
	/// <param name="eventName">Name of the event</param>
	/// <param name="parameters">Optional Dictionary of parameter names and values</param>
	public void LogEventOnce(string eventName, Dictionary<string, string> parameters = null)
	{
		// The flag is keyed by event name only, so a later call with different parameters is still
		// suppressed. 0, the default for a missing key, means not yet logged.
		int isLogged = PlayerPrefs.GetInt(playerPrefsPrefix + eventName, 0);
		if (isLogged == 0)
		{
			LogEvent(eventName, parameters);
			// The flag is written only after LogEvent returns, so if LogEvent throws, the event
			// stays eligible for another attempt.
			PlayerPrefs.SetInt(playerPrefsPrefix + eventName, 1);
		}
	}

	/// <summary>
	/// Log an event only once with a single parameter.  Will log at most once an event with the name specified.
	/// </summary>
	/// <param name="eventName">Name of the event</param>
	/// <param name="parameterName">Name of a parameter</param>
	/// <param name="parameterValue">Value of the parameter</param>
	public void LogEventOnce(string eventName, string parameterName, string parameterValue)
	{
		int isLogged = PlayerPrefs.GetInt(playerPrefsPrefix + eventName, 0);
		if (isLogged == 0)
		{
			// Goes through the single-parameter overload, which wraps the pair in a dictionary
			// before the abstract LogEvent sees it.
			LogEvent(eventName, parameterName, parameterValue);
			PlayerPrefs.SetInt(playerPrefsPrefix + eventName, 1);
		}
	}

	/// <summary>
	/// End a timed event
	/// </summary>
	/// <param name="eventName">Name of the event</param>
	/// <param name="parameters">Optional Dictionary of additional parameter names and values</param>
	public abstract void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null);

	/// <summary>
	/// Increments an event count by some number
	/// </summary>
	/// <param name="eventName">Name of the event to increment</param>
	/// <param name="increment">Amount to increment event count.  Optional, if left empty 1 will be used</param>
	public abstract void IncrementEvent(string eventName, int increment = 1);

	/// <summary>
	/// Log an error so we can track it.
	/// </summary>
	/// <param name="errorName">The name we want to associate with this error.</param>
	/// <param name="message">The error string</param>
	/// <param name="errorClass">The class name you'd like to associate this error with</param>
	public abstract void LogError(string errorName, string message, string errorClass = "");

	/// <summary>
	/// Round an int down to the nearest number supplied
	/// </summary>
	/// <param name="value">The number to be rounded</param>
	/// <param name="significance">A number that identifies which number the value will be rounded to</param>
	/// <returns></returns>
	public static int RoundDown(int value, int significance)
	{
		// Divides in float and floors, so negative values round toward minus infinity.
		// RoundDown(47, 10) is floor(4.7) * 10 = 40, and RoundDown(-47, 10) is floor(-4.7) * 10 =
		// -50. Results are exact while value stays within ±16,777,216, the range where every
		// integer fits a float.
		float valueFloat = (float)value;
		float significanceFloat = (float)significance;
		float floatNumber = valueFloat / significanceFloat;
		int roundedValue = Mathf.FloorToInt(floatNumber);
		int returnValue = roundedValue * significance;
		return returnValue;
	}
}
