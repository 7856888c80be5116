using System;
using System.Collections;
using UnityEngine;

public static class Timer
{
	/// <summary>
	/// Runs the action after the delay, on the behaviour's coroutines.
	/// </summary>
	public static void Schedule(MonoBehaviour behaviour, float delay, Action action)
	{
		behaviour.StartCoroutine(Run(delay, action));
	}

	private static IEnumerator Run(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}
