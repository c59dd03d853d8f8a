// Stand-in for the install-tracking plugin: events are logged, nothing is sent.
using UnityEngine;

public static class RenvefenAdjustIo
{
	public static void LogEvent(string _eventToken)
	{
		Debug.Log("Tracking event: " + _eventToken);
	}
}
