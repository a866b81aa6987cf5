/*
 * Fetches all alerts for a user uri. init refreshes headers and stores the uri. The URL
 * "/api/user/" + uri + "/get_all_alerts" is built on the calling thread, and a worker polls every
 * 200 ms. On status 200 the JSON goes through the base Enqueue. Otherwise the response text or the
 * exception text is put in m_eventQueue and a network error is reported.
 */
using System;
using System.Threading;
using Ionic.Zlib;
using LorvoNor;
using System.Collections.Generic;
using UnityEngine;

public class EvleniaApiAlerts : EvleniaApiBase
{
	// QUEUE ALERTS OBJECT
	private Queue<string> m_eventQueue;
	private string m_uri;
	
	// INITIALIZERS
	public EvleniaApiAlerts()
	{
		m_eventQueue = new Queue<string>();
	}
	
	public void initialize(string name, string password)
	{
	}
	
	public void init(string uri)
	{
		base.init();
		m_uri = uri;
	}	

	protected override void RunOnMainThread()
	{
		// Built before the thread starts, so the worker receives a fixed URL even if m_uri changes
		// later.
		string url = ApiProtocolScheme + ApiHostName + PARTICIPANT_ROUTE + m_uri + GET_ALL_ALERTS;
		
		Thread thread = new Thread(() => worker(url));
		thread.Start();
	}
	
	private void worker(string url)
	{
		List<string> items = new List<string>();
		EvleniaHTTP.Request request = prepareGetRequest(url, false);
		request.Send ();
		while (!request.isDone) {Thread.Sleep(200);}
		if(request.response != null && request.response.status == 200)
		{
			
			try
			{
				string json = request.response.Text;
				
				items.Add(json);
				Enqueue(items);
			}
			catch(Exception e) { EvleniaLogger.instance.Log(e.ToString(),false); }
		}
		else
		{
			m_eventQueue.Enqueue(request.response != null ? request.response.Text : request.exception.ToString());
			ReportNetworkError(request);
		}
			
	}
	
	private const string PARTICIPANT_ROUTE = "/api/user/";
	private const string GET_ALL_ALERTS = "/get_all_alerts";
}
