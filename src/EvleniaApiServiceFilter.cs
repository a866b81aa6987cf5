/*
 * Fetches the service filters with a GET to /api/servicefilter, on a worker thread started by
 * RunOnMainThread; it takes no parameters. The worker polls every 100 ms. It then enqueues the
 * response body as a one-item list on 200, or reports a network error for a null response or any
 * other status.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;
using Prime31;
using JsonFx.Json;

// ++
// ++ EvleniaApiServiceFilter Class.
// ++ 

public class EvleniaApiServiceFilter : EvleniaApiBase {
	
	// ++
	// ++  EvleniaApiServiceFilter
	// ++  Constructor
	// ++
	public EvleniaApiServiceFilter() {
	}

	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
    	new Thread(() => {
        	worker();
    	}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker() {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/servicefilter";
		
		EvleniaHTTP.Request req = prepareGetRequest(url, false);
		
		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		while(!req.isDone) {
			Thread.Sleep(100);
		}
		
		if(req.response != null && req.response.status == 200) {
			List<string> valList = new List<string>();
			String serviceFilters = req.response.Text;
			valList.Add(serviceFilters);
			this.Enqueue(valList);
		} else {		// some kind of http exception!
			this.ReportNetworkError(req);
		}
	}
}
