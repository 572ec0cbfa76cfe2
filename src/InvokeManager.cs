using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls a callback after a delay in game time, so pending calls wait while paused; created on first use.
/// </summary>
public class InvokeManager : MonoBehaviour
{
	private class PendingCall
	{
		public CallBack callBack;
		public float due;
	}

	private static InvokeManager _singleton;
	private List<PendingCall> calls = new List<PendingCall>();
	private float clock;

	public static void Invoke(CallBack callBack, float delay)
	{
		if (_singleton == null)
		{
			_singleton = new GameObject("InvokeManager", typeof(InvokeManager)).GetComponent<InvokeManager>();
		}
		PendingCall call = new PendingCall();
		call.callBack = callBack;
		call.due = _singleton.clock + delay;
		_singleton.calls.Add(call);
	}

	void Update()
	{
		clock += GlobalTime.deltaTime;
		// Calls added by a callback are due later than clock, so they never run in the same frame.
		for (int i = 0; i < calls.Count; i++)
		{
			if (calls[i].due <= clock)
			{
				CallBack callBack = calls[i].callBack;
				calls.RemoveAt(i--);
				callBack();
			}
		}
	}
}
