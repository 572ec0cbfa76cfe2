/*
 * Every Timer made through Create is kept in one list and advanced by the frame's delta time in
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimerManager : MonoBehaviour
{
	private List<Timer> timerList = new List<Timer>();

	static TimerManager _instance = null;
	static TimerManager Instance
	{
		get
		{
			// The manager builds its own GameObject on first access, so Create works even when no
			// TimerManager was placed in the scene.
			if (_instance == null)
			{
				GameObject newTimerManagerObject = new GameObject("TimerManager", typeof(TimerManager));
				_instance = newTimerManagerObject.GetComponent<TimerManager>();
			}

			return _instance;
		}
	}

	public static Timer Create(Timer.TimerCallback cb, float minTime, float maxTime, bool start, bool loop)
	{
		Timer newTimer = new Timer();
		newTimer.Initialize(cb, minTime, maxTime, start, loop);
		Instance.timerList.Add(newTimer);
		return newTimer;
	}

	void OnDestroy()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		for(int i = 0;i < timerList.Count;i++)
		{
			timerList[i].Update(Time.deltaTime);
		}
	
	}
}
