using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;
using Ionic.Zlib;
using Prime31;

public class EvleniaApiAction : EvleniaApiBase
{
	private string m_uri;
	private long m_lastAccessed;
	
	// Caching is a problem for actions call.
	// Since queries are based off of uri of media, and not uri of action entity
	// They can go stale because they are attached to the uri of a media.
	// So what we will do is store the responses in m_entityAction
	// Where each action entity corresponds to the media being queried.
	// An entry is reused for ApiCacheTimeLengthSec, to prevent the long load times
	// on card reuse.
	private Dictionary<string,string> m_entityAction;
	
	public EvleniaApiAction()
	{
		m_entityAction = new Dictionary<string,string>();
		m_lastAccessed = 0;
	}
	
	public void init(string uri)
	{
		base.init();
		m_uri = uri;
	}
	
	/// <summary>
	/// Each run starts a new thread. Results come back through Enqueue and are read on the main
	/// thread with Dequeue.
	/// </summary>
	protected override void RunOnMainThread ()
	{
		Thread thread = new Thread(() => worker());
		thread.Start();
	}
	
	private void worker()
	{
		List<string> items = new List<string>();
		
		// m_lastAccessed is shared by all uris, so one expiry clears every entry. With the base
		// default of 0 seconds, a cached entry is never reused. The workers share the cache, so it
		// is only touched under its lock.
		lock (m_entityAction)
		{
			if(m_entityAction.ContainsKey(m_uri))
			{
				if(DateTime.Now.toEpochTime() - m_lastAccessed < ApiCacheTimeLengthSec)
				{
					items.Add(m_entityAction[m_uri]);
					Enqueue(items);
					
					return;
				}
				else { m_entityAction.Clear();}
				
			}
		}
		
		string url = ApiProtocolScheme + ApiHostName + API + m_uri + ACTION;
		EvleniaHTTP.Request request = prepareGetRequest(url, false);		
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(100);
		}

		if (request.response != null && request.response.status == 200)
		{
			string responseString = request.response.Text;
			
			try
			{	
				// Stamps entityUri into the response so readers know which media it belongs to. If
				// parsing fails, the raw text is still queued and cached.
				EntityActionData.ActionDetail detailActionData = JsonFx.Json.JsonReader.Deserialize<EntityActionData.ActionDetail>(responseString);
				detailActionData.entityUri = m_uri;
				responseString = JsonFx.Json.JsonWriter.Serialize(detailActionData);
				
			}
			catch(Exception e) { EvleniaLogger.instance.Log(e.ToString(),true);}
			finally
			{
				items.Add(responseString);
				Enqueue(items);
				lock (m_entityAction)
				{
					m_entityAction[m_uri] = responseString;
					m_lastAccessed = DateTime.Now.toEpochTime();
				}
			}
		}
		else
		{
			ReportNetworkError(request);
		}
		
	}
	
	private const string API = "/api/view/";
	private const string ACTION = "/action";
}
