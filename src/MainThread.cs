/*
 * Lets any thread hand coroutine factories to Unity's main thread. Run adds them to a locked list,
 * and each Update takes the whole list and starts every coroutine there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;

using UnityEngine;

public class MainThread : MonoBehaviour
{
	private static MainThread _instance;
	private List<Func<IEnumerator>> _stuffToRun = new List<Func<IEnumerator>>();

	private void OnEnable()
	{
		_instance = this;
	}

	private void RunInner(Func<IEnumerator> doThis)
	{
		lock (_stuffToRun)
		{
			_stuffToRun.Add(doThis);
		}
	}

	private void Update()
	{
		Func<IEnumerator>[] toRun;
		lock (_stuffToRun)
		{
			// The list is copied and cleared under the lock, and the coroutines are started after
			// it is released. Work queued while they start waits for the next frame.
			toRun = _stuffToRun.ToArray();
			_stuffToRun.Clear();
		}

		foreach (var f in toRun)
		{
			StartCoroutine(f());
		}
	}

	public static void Run(Func<IEnumerator> doThis)
	{
		// Needs an enabled instance; until OnEnable has run, _instance is null.
		_instance.RunInner(doThis);
	}
}
