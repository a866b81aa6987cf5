/*
 * Fetches a user profile on a worker thread, with a per-instance cache keyed by URL. A 200 reply
 * queues the reply text then the uri and replaces the cached entry. A 304 queues the cached text,
 * or calls ReportNullData if none is held. Other statuses and a missing reply go to
 * ReportNetworkError.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Lanrenia Profile
///
/// URL for this resource would look like:
/// /api/user/:uri
/// </summary>
public class EvleniaApiLanreniaProfile : EvleniaApiBase
{
	string m_uri;
	private Dictionary<string, string> m_cache = new Dictionary<string, string>();
	
	public EvleniaApiLanreniaProfile()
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
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + uri;
		EvleniaLogger.instance.Log("Getting user profile: " + url, false);
		
		// The flag turns true once any URL is cached. After one profile is fetched, a request for
		// a different uri also passes true, and a 304 for it ends in ReportNullData.
		bool useCachedResource = true;
		if (m_cache.Count == 0)
		{
			useCachedResource = false;
		}
		EvleniaHTTP.Request request = prepareGetRequest(url, useCachedResource);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(100);	
		}
		
		if (request.response != null)
		{
			var list = new List<string>();
			if (request.response.status == 200)
			{
				list.Add(request.response.Text);
				list.Add(uri);
				Enqueue(list);
				
				// A 200 replaces the cached text, so a later 304 returns the newest reply.
				if (m_cache.ContainsKey(url))
				{
					m_cache.Remove(url);
				}
				m_cache.Add(url, request.response.Text);
			}
			else if (request.response.status == 304)
			{
				if (m_cache.ContainsKey(url))
				{
					list.Add(m_cache[url]);
					list.Add(uri);
					Enqueue(list);
				}
				else
				{
					ReportNullData();
				}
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
}
