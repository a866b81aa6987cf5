/*
 * Fetches users similar to the given user, with a GET to /api/user/{uri}/similarusers limited by
 * filter=following. init stores the uri and runs base.init. The worker polls every 100 ms,
 * enqueues the body on 200, and reports a network error otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;
// ++
// ++ EvleniaApiLanreniaSimilar Class.
// ++ 

public class EvleniaApiLanreniaSimilar : EvleniaApiBase {
	private string _uri;
	
	// ++
	// ++  EvleniaApiLanreniaSimilar
	// ++  Constructor
	// ++
	public EvleniaApiLanreniaSimilar() {
	}
	
	// ++
	// ++  init
	// ++
	public void init(string uri) {
    	base.init();
    	_uri = uri;
    }
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		new Thread (() => {
			worker (_uri);
		}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string uri) {
		// The uri must already be URL-safe, because it is concatenated into the path as is.
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/user/" + uri + "/similarusers?filter=following";

		EvleniaHTTP.Request req = prepareGetRequest(url, false);
		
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
				this.Enqueue(valList);
			} else {						// some kind of http exception!
				this.ReportNetworkError(req);
			}
		} else {
			this.ReportNetworkError(req);
		}
	}
}
