/*
 * Waits a given number of seconds on a background thread, then enqueues the timer's name as its
 * only parameter.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class EvleniaApiTimer : EvleniaApiBase
{
	/// <summary>
	/// These defaults apply if init is not called: 45 seconds and the name 0.
	/// </summary>
	int mTimerMillis = 45 * 1000;
	string mName = "0";

    protected override void RunOnMainThread()
    {
        Thread t = new Thread(() =>
        {
			worker(mTimerMillis, mName);
        });
        t.Start();
    }
	
	public void init(int timerSecs, string name)
	{
		// Example: init(10, "poll") sleeps 10000 ms, then enqueues ["poll"].
		mTimerMillis = timerSecs * 1000;
		mName = name;
	}

	private void worker(int timerMillis, string name)
	{
		EvleniaLogger.instance.Log((timerMillis/1000) +" sec timer started for " + name);
		Thread.Sleep(timerMillis);
		List<string> parameters = new List<string>();
		parameters.Add(name);
		Enqueue(parameters);			
	}
}
