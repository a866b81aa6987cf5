/*
 * Fetches the filter list with a GET to /api/filter on a background thread. RunOnMainThread calls
 * base.init itself and starts the worker. The worker polls the request every 100 ms until it is
 * done. On status 200 it enqueues the response body as a one-item list; otherwise it reports a
 * network error.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

// ++
// ++ EvleniaApiFilter Class.
// ++ 

public class EvleniaApiFilter : EvleniaApiBase {
	
	// ++
	// ++  EvleniaApiFilter
	// ++  Constructor
	// ++
	public EvleniaApiFilter() {
		
	}
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
    	base.init();
		new Thread (worker).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker() {
		List<string> valList = new List<string>();
		
		string url = this.ApiProtocolScheme + this.ApiHostName + "/api/filter";
		EvleniaHTTP.Request req = prepareGetRequest(url, false);
		
		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		while(!req.isDone)
		{
			Thread.Sleep(100);
		}
		
		if(req.response != null && req.response.status == 200) {
			valList.Add(req.response.Text);
			this.Enqueue(valList);
			return;
		}
		
		// some kind of http exception!
		this.ReportNetworkError(req);
	}
}
