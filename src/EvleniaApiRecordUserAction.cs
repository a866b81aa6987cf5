/*
 * Fires a GET at a caller-supplied full URL to record a user action, on a worker thread started by
 * RunOnMainThread after init stores the URL. Nothing is enqueued on success or failure; a failure
 * only reaches the log.
 */
using UnityEngine;
using System.Threading;
// ++
// ++ EvleniaApiRecordUserAction Class.
// ++ 

public class EvleniaApiRecordUserAction : EvleniaApiBase {
    private string _url;
	
	// ++
	// ++  EvleniaApiRecordUserAction
	// ++  Constructor
	// ++
	public EvleniaApiRecordUserAction () {
	}
	
	// ++
	// ++  init
	// ++
	public void init(string url) {
    	base.init();
    	_url = url;
    }
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
    	new Thread(() => {
        	worker(_url);
    	}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string url) {
		
		// ++
		// ++ Client Submitting Requests to Server
		// ++
		EvleniaHTTP.Request req = prepareGetRequest(url, false);
        // Logs whether the prepared request carries a Cookie header, without logging its value.
        EvleniaLogger.instance.Log("API Status Cookie present: " + !string.IsNullOrEmpty(req.GetHeader("Cookie")), false);
        req.Send();
		while(!req.isDone)
		{
			Thread.Sleep(100);
		}
		
		if(req.response == null || req.response.status != 200) {
			// some kind of http exception!
			EvleniaLogger.instance.Log("Error reporting user action: " 
				+ (req.response != null ? req.response.message : "no response"), true);
		}
	}
}
