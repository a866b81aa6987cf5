using UnityEngine;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Lanrenia User Followers List
///
/// URL for this resource would look like:
/// /api/user/:uri/follower[?item_offset=:item_offset]&item_limit=:item_limit
/// </summary>
public class EvleniaApiLanreniaFollower : EvleniaApiBase
{
	string m_uri;
	private Dictionary<string, string> m_cache = new Dictionary<string, string>();
	
	public EvleniaApiLanreniaFollower()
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
		// NOTE: Setting a limit of 1000 users
		int item_offset = 0;
		int item_limit = 1000;
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + uri + "/follower?item_offset=" + item_offset + "&item_limit=" + item_limit;
		EvleniaLogger.instance.Log("Getting user followers list: " + url, false);
		
		bool useCachedResource = true;
		// Cached validation is used only once the cache holds an entry. The first call always asks
		// for a full reply.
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
				// As in the genre and profile fetches, a 200 replaces the cached text, so a later
				// 304 returns the newest list.
				if (m_cache.ContainsKey(url))
				{
					m_cache.Remove(url);
				}
				m_cache.Add(url, request.response.Text);
			}
			else if (request.response.status == 304)
			{
				// A 304 only helps if this exact URL was cached. Otherwise nothing is queued and
				// null data is reported.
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
