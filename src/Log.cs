/*
 * Thin wrappers that pass a message to Unity's Debug log at three severities.
 */
using UnityEngine;

public static class Log
{
	public static void Normal(object msg)
	{
		Debug.Log(msg);
	}

	public static void Warning(object msg)
	{
		Debug.LogWarning(msg);
	}

	public static void Error(object msg)
	{
		Debug.LogError(msg);
	}
}
