using UnityEngine;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;

/// <summary>
/// Evlenia API - Get Lanrenia Favorite Genres
///
/// URL for this resource would look like:
/// /api/user/:uri/favorite/genre/
/// </summary>
public class EvleniaApiLanreniaGenre : EvleniaApiBase
{
	string m_lanreniaUri;
	private Dictionary<string, string> m_cache = new Dictionary<string, string>();
	public EvleniaApiLanreniaGenre() : base() {}
	
	public void init(string uri)
	{
		base.init();
		m_lanreniaUri = uri;
	}

	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			// The worker reads m_lanreniaUri when it runs, not when the thread is created.
			worker();
		});
		
		thread.Start();
	}

	private void worker()
	{	
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + m_lanreniaUri + "/favorite/genre/";
		
		bool useCachedResource = true;
		// Cached validation is requested only after one full reply has been stored.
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
					Enqueue(list);
				}
				else
				{
					// A 304 for a URL with no cached text is reported as null data.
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
