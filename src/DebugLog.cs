/*
 * Static wrappers that pass messages unchanged to UnityEngine.Debug's Log, LogError and
 * LogWarning.
 */
using UnityEngine;

public static class DebugLog
{

	static public void Log(object text)
	{
	    UnityEngine.Debug.Log( text );
	}

	static public void LogError(object text)
	{
	    UnityEngine.Debug.LogError( text );
	}

	static public void LogWarning(object text)
	{
	    UnityEngine.Debug.LogWarning( text );
	}
}
