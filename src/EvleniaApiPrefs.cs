/*
 * Reads the current user's preferences with a GET to /api/user/me/prefs, on a worker thread
 * started by RunOnMainThread after init has stored a key. The key is not sent to the server; it
 * only travels with the whole response body in the enqueued list. A non-200 status or a missing
 * response reports a network error.
 */
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiPrefs Class.
// ++

public class EvleniaApiPrefs : EvleniaApiBase {

	private string _prefKey;
	
	// ++
	// ++  EvleniaApiPrefs
	// ++  Constructor
	// ++
	public EvleniaApiPrefs() {
	}
	
	// ++
	// ++  init
	// ++
	public void init(string prefKey) {
    	base.init();
    	_prefKey = prefKey;
    }
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		new Thread (() => {
			worker (_prefKey);
		}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string prefKey) {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/user/me/prefs";
		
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
			valList.Add(req.response.Text);
			valList.Add(prefKey);
			
			this.Enqueue(valList);
			return;
		}
		
		// some kind of http exception!
		this.ReportNetworkError(req);
	}
}
