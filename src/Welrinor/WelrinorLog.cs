using System;
using UnityEngine;

/// <summary>
/// The studio's log: each level goes to Unity's log when it is at or above the level set (Info by
/// default).
/// </summary>
public static class WelrinorLog
{
	public enum LoggingLevel
	{
		Debug,
		Info,
		Warn,
		Error
	}

	private static LoggingLevel level = LoggingLevel.Info;

	public static void SetLoggingLevel(LoggingLevel level)
	{
		WelrinorLog.level = level;
	}

	public static void Dbg(string message)
	{
		if (level <= LoggingLevel.Debug)
		{
			Debug.Log(message);
		}
	}

	public static void Info(string message, UnityEngine.Object context = null)
	{
		if (level <= LoggingLevel.Info)
		{
			Debug.Log(message);
		}
	}

	public static void Warn(string message)
	{
		if (level <= LoggingLevel.Warn)
		{
			Debug.LogWarning(message);
		}
	}

	public static void Error(string message)
	{
		Debug.LogError(message);
	}

	public static void Exception(Exception e, UnityEngine.Object context = null)
	{
		Debug.LogException(e);
	}
}
