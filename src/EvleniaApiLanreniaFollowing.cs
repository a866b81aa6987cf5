/*
 * Fetches the first 1000 users a user follows on a worker thread, with a per-instance cache keyed
 * by URL. A 200 reply is queued as reply text then uri and replaces the cache entry. A 304 is
 * answered from the cache, or with ReportNullData when the cache has no entry. Other statuses and
 * a missing reply go to ReportNetworkError.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Lanrenia User Followings List
///
/// URL for this resource would look like:
/// /api/user/:uri/following[?item_offset=:item_offset]&item_limit=:item_limit
/// </summary>
public class EvleniaApiLanreniaFollowing : EvleniaApiBase
{
	string m_uri;
	private Dictionary<string, string> m_cache = new Dictionary<string, string>();
	
	public EvleniaApiLanreniaFollowing()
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
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + uri + "/following?item_offset=" + item_offset + "&item_limit=" + item_limit;
		
		EvleniaLogger.instance.Log("Getting user following list: " + url, false);
		
		// This passes true only after this instance has cached at least one reply, so its first
		// call always passes false.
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
				// The entry is removed before Add because Dictionary.Add throws on a key that is
				// already present.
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
