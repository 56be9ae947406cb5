using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small coroutines to pass to StartCoroutine.
/// </summary>
public static class Actions
{
	/// <summary>
	/// Waits the seconds in scaled time, so a paused game holds the call back, then calls.
	/// </summary>
	public static IEnumerator DelayCall(Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);

		action();
	}

	/// <summary>
	/// Sets the bool parameter for one frame.
	/// </summary>
	public static IEnumerator AnimateOnce(Animator animator, int hash)
	{
		animator.SetBool(hash, true);
		yield return null;
		animator.SetBool(hash, false);
	}

	/// <summary>
	/// Sets the float parameter for one frame, then back to 0.
	/// </summary>
	public static IEnumerator AnimateOnceFloat(Animator animator, int hash, float value)
	{
		animator.SetFloat(hash, value);
		yield return null;
		animator.SetFloat(hash, 0);
	}
}
