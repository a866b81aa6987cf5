/*
 * Fetches a user's rating entry for one entity with a GET to /api/user/{uri}/entity/{ratingId}/,
 * keeping the last successful body for each URL in this instance. On 200 the worker enqueues the
 * body plus a uri/ratingId/category key and stores the body in m_cache. On 304 it replays the
 * cached body with the same key, or calls ReportNullData when nothing is cached for that URL.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiLanreniaRating Class.
// ++ 

public class EvleniaApiLanreniaRating : EvleniaApiBase {
	private string m_uri;
	private string m_ratingId;
	private string m_categoryId;

	/// <summary>
	/// Keyed by the full request URL; it lives as long as this instance and is written from worker
	/// threads.
	/// </summary>
	private Dictionary<string, string> m_cache 
		= new Dictionary<string, string>();
	
	// ++
	// ++  EvleniaApiLanreniaRating
	// ++  Constructor
	// ++
	public EvleniaApiLanreniaRating() {
	}
	

	// ++
	// ++  init
	// ++
	public void init(string uri, string ratingId, string category) {
		base.init ();
		m_uri = uri;
		m_ratingId = ratingId;
		m_categoryId = category;
	}
	

	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		new Thread (() => {
			worker (m_uri, m_ratingId, m_categoryId);
		}).Start();
	}
	
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string uri, string ratingId, string categoryId) {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/user/"+uri+"/entity/"+ratingId+"/";

		switch (categoryId) {
		case "movie":
		case "tv":
		case "participant":
			// Other categories leave the URL ending in a slash. For example, category "book" gives
			// .../entity/42/, yet the enqueued key still reads me/42/book.
			url += categoryId;
			break;
		}

		// Pass along a cache-control value
		bool cache = true;
		// cache stays false until some 200 response has been stored in m_cache; the first call on
		// a fresh instance always passes false.
		if (m_cache.Count == 0)
			cache = false;
			
		EvleniaHTTP.Request req = prepareGetRequest(url, cache);
		
		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		while(!req.isDone)
		{
			Thread.Sleep(100);
		}
		
		if(req.response != null) {
			List<string> valList = new List<string>();
			
			if(req.response.status == 200) {
				valList.Add(req.response.Text);
				valList.Add(uri+"/"+ratingId+"/"+categoryId);
				this.Enqueue(valList);
				
				// cache or update the file cache
				if (m_cache.ContainsKey(url))
					m_cache.Remove(url);
					
				m_cache.Add(url, req.response.Text);
			} else if (req.response.status == 304) {
				if (m_cache.ContainsKey(url)) {
					valList.Add(m_cache[url]);
					valList.Add(uri+"/"+ratingId+"/"+categoryId);
					this.Enqueue(valList);
				} else {
					this.ReportNullData();
				}
			} else {						// some kind of http exception!
				this.ReportNetworkError(req);
			}
		} else {
			this.ReportNetworkError(req);
		}
	}
}
