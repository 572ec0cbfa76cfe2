using UnityEngine;

/// <summary>
/// Calls back after a random time in [minTime, maxTime], starting over if looping; TimerManager advances it each frame.
/// </summary>
public class Timer
{
	public delegate void TimerCallback();

	private TimerCallback callback;
	private float minTime;
	private float maxTime;
	private bool loop;
	private bool running;
	private float timeLeft;

	public bool Running
	{
		get { return running; }
	}

	public void Initialize(TimerCallback cb, float minTime, float maxTime, bool start, bool loop)
	{
		callback = cb;
		this.minTime = minTime;
		this.maxTime = maxTime;
		this.loop = loop;
		if (start)
		{
			Start();
		}
	}

	public void Start()
	{
		timeLeft = Random.Range(minTime, maxTime);
		running = true;
	}

	public void Stop()
	{
		running = false;
	}

	/// <summary>
	/// The next round is set up before the callback, so the callback may Stop or Start the timer.
	/// </summary>
	public void Update(float deltaTime)
	{
		if (!running)
		{
			return;
		}
		timeLeft -= deltaTime;
		if (timeLeft > 0)
		{
			return;
		}
		if (loop)
		{
			Start();
		}
		else
		{
			running = false;
		}
		callback();
	}
}
