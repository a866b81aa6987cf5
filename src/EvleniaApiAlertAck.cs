/*
 * Acknowledges one alert on a background thread. init stores the alert uri and type. When run
 * starts the worker, it serialises a LanreniaAlertAck to UTF-8 JSON and posts it, polling every
 * 100 ms until done. It then enqueues the response text on status 200 and reports a network error
 * otherwise. init does not call base.init, so headers stay as read in the base constructor.
 */
using System;
using System.Text;
using System.Threading;
using LorvoNor;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

public class EvleniaApiAlertAck : EvleniaApiBase
{
	string alert_uri;
	int alert_type;

	private Queue<string> m_eventQueue;
	
	public EvleniaApiAlertAck()
	{
		m_eventQueue = new Queue<string>();
	}

	public void init(string alert_uri, int alert_type)
	{
		this.alert_uri = alert_uri;
		this.alert_type = alert_type;
	}
	
	protected override void RunOnMainThread()
	{
		// The current field values are passed in when the thread starts.
		Thread thread = new Thread(() => worker(alert_uri, alert_type));
		thread.Start();
	}
	
	private void worker(string alert_uri,int alert_type)
	{
		string sUrl = ApiProtocolScheme + ApiHostName + ACKALERT;
		Debug.Log(sUrl);
		LanreniaProfile.LanreniaAlertAck alertAck = new LanreniaProfile.LanreniaAlertAck();
		alertAck.alert_uri = alert_uri;
		alertAck.alert_type = alert_type;		
		
		byte[] rawdata = Encoding.UTF8.GetBytes(JsonFx.Json.JsonWriter.Serialize(alertAck));
		EvleniaHTTP.Request request = preparePostRequest(sUrl, rawdata);
		try
		{
			// A throw from Send is only logged. The loop below still waits on isDone.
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
	
	private const string ACKALERT = "/api/user/me/acknowledge_alert";
}
