using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Get Entity Detail
///
/// URL for this resource would look like:
/// /api/view/:uri/detail
/// </summary>
public class EvleniaApiEntityDetail : EvleniaApiBase
{
	string m_uri;
	private long m_lastAccessed;
	private Dictionary<string, string> m_entityDetailCache = new Dictionary<string, string>();
	
	public EvleniaApiEntityDetail()
	{
	}
	
	public void init(string uri)
	{
		base.init();
		m_uri = uri;
	}
	
	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			worker(m_uri);
		});
		
		thread.Start();
	}

	
	private void worker(string uri)
	{	
		List<string> list = new List<string>();
		
		// Look up cache; the workers share it, so it is only touched under its lock.
		lock (m_entityDetailCache)
		{
			if (m_entityDetailCache.ContainsKey(uri))
			{
				// A single m_lastAccessed timestamp covers the whole cache, so one fresh fetch keeps
				// every cached entry alive for another ApiCacheTimeLengthSec seconds.
				if (System.DateTime.Now.toEpochTime() - m_lastAccessed < ApiCacheTimeLengthSec)
				{
					list.Add(m_entityDetailCache[uri]);
					Enqueue(list);
					return;
				}
				else
				{
					m_entityDetailCache.Clear();
				}
			}
		}
		
		// A uri containing "http" is used unchanged as the full URL. Otherwise the detail path is
		// built around it.
		string url = uri.Contains("http") ? uri : ApiProtocolScheme + ApiHostName + "/api/view/" + uri + "/detail";
		
		EvleniaHTTP.Request request = prepareGetRequest(url, false);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(100);	
		}
		
		if (request.response != null && request.response.status == 200)
		{
			string result = request.response.Text;
			list.Add(result);
			Enqueue(list);
			// Kept under the uri this worker fetched; a newer reply replaces an older one.
			lock (m_entityDetailCache)
			{
				m_entityDetailCache[uri] = result;
				m_lastAccessed = DateTime.Now.toEpochTime();
			}
		}
		else
		{
			ReportNetworkError(request);
		}
	}
}
