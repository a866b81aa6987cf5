/*
 * Fetches a user's entities for a genre, optionally narrowed to movie or tv, on a worker thread,
 * and keeps each 200 reply in a per-instance cache keyed by URL. A 304 reply is answered from that
 * cache, or by ReportNullData when the URL has no entry. Each queued list holds the reply text,
 * then a uri/genre/category key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Lanrenia Entity Detail
///
/// URL for this resource would look like:
/// /api/user/:uri/entity/genre/:genre_id[/:category_id]
/// </summary>
public class EvleniaApiLanreniaEntitiesByGenre : EvleniaApiBase
{
	string m_lanreniaUri;
	string m_genre;
	string m_category;
	private Dictionary<string, string> m_cache = new Dictionary<string, string>();

	public EvleniaApiLanreniaEntitiesByGenre() : base() {}

	
	public void init(string uri, string genre, string category)
	{
		base.init();
		m_lanreniaUri = uri;
		m_genre = genre;
		m_category = category;
	}

	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			worker(m_lanreniaUri, m_genre, m_category);
		});
		
		thread.Start();
	}

	private void worker(string uri, string genreId, string categoryId)
	{	
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + uri + "/entity/genre/" + genreId + "/";
		// Only "movie" and "tv" are appended. For category "books" the URL ends at ".../genre/7/",
		// yet the queued key still reads "u/7/books".
		switch (categoryId)
		{
		case "movie":
		case "tv":
			url += categoryId;
			break;
		}

		// The flag stays false until this instance has cached a reply for any URL, so the first
		// request always passes false.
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
				list.Add(uri + "/" + genreId + "/" + categoryId);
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
					list.Add(uri + "/" + genreId + "/" + categoryId);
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
