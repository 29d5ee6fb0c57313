/*
 * Google Play analytics adapter. It keeps a name-to-id table filled through AddEvent and read by
 * GetEventId, while its session, event, timed-event, counter and error overrides do nothing.
 */
using System.Collections.Generic;

public class GooglePlayAnalyitcs : Analytics
{
    private Dictionary<string, string> eventNameToId = new Dictionary<string, string>();

    public GooglePlayAnalyitcs() : base()
    {

    }

    /// <summary>
    /// The first id registered for a name wins, and later calls with the same name are ignored
    /// without any warning.
    /// </summary>
    public void AddEvent(string eventName, string eventId)
    {
        if (!eventNameToId.ContainsKey(eventName))
        {
            eventNameToId[eventName] = eventId;
        }
    }

	public override void Initialize()
	{
		base.Initialize();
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

    public override void IncrementEvent(string eventName, int increment = 1)
	{
	}

	public override void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
    }

    public override void LogError(string errorName, string message, string errorClass = "")
	{
	}

	#region private methods
	private string GetEventId(string eventName)
    {
        string eventId = string.Empty;

        // On a miss, TryGetValue sets eventId to null. An unknown name therefore logs a warning
        // and returns null rather than the empty string assigned above.
        if (!eventNameToId.TryGetValue(eventName, out eventId))
        {
            Logger.LogWarning("Nincs ilyen event név felvéve: " + eventName);
        }

        return eventId;
    }
    #endregion

}
