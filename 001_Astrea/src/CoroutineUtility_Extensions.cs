using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Extension methods for MonoBehaviour that start a coroutine which waits until a condition is met, optionally after a delay, and then invokes an action.
/// </summary>
public static class CoroutineUtility_Extensions
{
	/// <summary>
	/// Starts the coroutine on mono, so it runs only while that component stays active and enabled.
	/// </summary>
	public static Coroutine WaitUntil(this MonoBehaviour mono, Func<bool> func, float delay, UnityAction action)
	{
		return CoroutineUtility.WaitUntil(mono, func, delay, action);
	}

	public static Coroutine WaitUntil(this MonoBehaviour mono, Func<bool> func, UnityAction action)
	{
		// A delay of 0 means the condition is checked without an initial wait.
		return CoroutineUtility.WaitUntil(mono, func, 0, action);
	}
}
