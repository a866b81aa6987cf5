/*
 * Marks the user's alerts as seen with a GET on a background thread. The worker polls every 100
 * ms, then enqueues the response text on status 200 or reports a network error.
 */
using System;
using System.Threading;
using LorvoNor;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

public class EvleniaApiAlertSeen : EvleniaApiBase
{
	private Queue<string> m_eventQueue;
	
	public EvleniaApiAlertSeen()
	{
		m_eventQueue = new Queue<string>();
	}
	
	/// <summary>
	/// Both arguments are ignored. Headers keep the values read in the base constructor.
	/// </summary>
	public void init(string alert_uri,int alert_type)
	{
	}
	
	protected override void RunOnMainThread ()
	{
		Thread thread = new Thread(() => worker());
		
		thread.Start();
	}
	
	private void worker()
	{
		string url = ApiProtocolScheme + ApiHostName + ALERTSEEN;
		Debug.Log(url);
		EvleniaHTTP.Request request = prepareGetRequest(url);
		try
		{
			request.Send ();
		}
		catch(Exception e)
		{ Debug.Log(e.Message); }
		while (!request.isDone) {Thread.Sleep(100);}
		if(request.response != null)
		{
			List<string> items = new List<string>();
			if (request.response.status == 200)
			{
				string responseString = request.response.Text;
				
				items.Add(responseString);
				Enqueue(items);
			}
			else
			{
				ReportNetworkError(request);			
			}
		}
		else
		{
			ReportNetworkError(request);
		}
	}
	
	private const string ALERTSEEN = "/api/user/me/mark_alerts_seen";
}
