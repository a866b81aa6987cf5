/*
 * Fetches the preset list with a GET to /api/preset. RunOnMainThread calls base.init itself, so no
 * init call is needed before run, and then starts the worker. The worker polls every 100 ms,
 * enqueues the body as a one-item list on 200, and reports a network error otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

// ++
// ++ EvleniaApiPresets Class.
// ++ 

public class EvleniaApiPresets : EvleniaApiBase {
	
	// ++
	// ++  EvleniaApiPresets
	// ++  Constructor
	// ++
	public EvleniaApiPresets() {
		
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
		
		string url = this.ApiProtocolScheme + this.ApiHostName + "/api/preset";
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
