using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Runs each callback once, its delay in game time after it was added.
/// </summary>
public class DelayedExecution : Singleton<DelayedExecution>
{
	private class DelayedCallback
	{
		public float time;
		public Action callback;
	}

	private List<DelayedCallback> callbacks = new List<DelayedCallback>();

	public static void AddDelayedCallback(float seconds, Action callback)
	{
		Instance.callbacks.Add(new DelayedCallback { time = Time.time + seconds, callback = callback });
	}

	void Update()
	{
		List<DelayedCallback> due = callbacks.FindAll(c => c.time <= Time.time);
		callbacks.RemoveAll(c => c.time <= Time.time);

		foreach (DelayedCallback delayed in due)
		{
			delayed.callback();
		}
	}
}
