// Log of the plugin manager: DEBUG turns its detailed lines on (the callers check it); every line goes
// to Debug.Log unless its level is below LogLevel.
using UnityEngine;

public static class PMLogger
{
	public static bool DEBUG = false;

	public static PMLogLevel LogLevel = PMLogLevel.NORMAL;

	public static void Log(string message, object context = null)
	{
		Log(message, PMLogLevel.NORMAL, context);
	}

	public static void Log(string message, PMLogLevel level, object context)
	{
		if (level >= LogLevel)
			Debug.Log("[PM] " + message);
	}

	public static void LogWarning(string message, object context = null)
	{
		Debug.LogWarning("[PM] " + message);
	}
}
