/*
 * Follows another user for the current user by POSTing JSON with follow_id to
 * /api/user/me/following. It uses the same payload type as the channel follow. init stores the
 * target and runs base.init; RunOnMainThread passes the stored id to a worker thread that polls
 * every 100 ms. A 200 enqueues the response text and then the id; other statuses and a null
 * response report a network error.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiFollowLanrenia Class.
// ++ 

public class EvleniaApiFollowLanrenia : EvleniaApiBase {
	
	private string _uri2follow;
	
	// ++
	// ++  EvleniaApiFollowLanrenia
	// ++  Constructor
	// ++
	public EvleniaApiFollowLanrenia() {
	}
	
	// ++
	// ++  init
	// ++
	public void init(string uri) {
    	base.init();
    	_uri2follow = uri;
    }

	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		new Thread (() => {
			worker (_uri2follow);
		}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string uri) {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/user/me/following";
		LanreniaProfile.RegisterFollowLanrenia lanreniaData = new LanreniaProfile.RegisterFollowLanrenia();
		lanreniaData.follow_id = uri;
		
		string jsonString = JsonWriter.Serialize(lanreniaData);
		byte[] byteData = Encoding.UTF8.GetBytes(jsonString);
		
		EvleniaHTTP.Request req = preparePostRequest(url, byteData);
		
		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		while(!req.isDone) {
			Thread.Sleep(100);
		}
		
		if(req.response != null) {
			List<string> valList = new List<string>();
			
			if(req.response.status == 200) {
				valList.Add(req.response.Text);
				// Keeping the id next to the body lets a consumer tell which of several concurrent
				// follows this result belongs to.
				valList.Add(uri);
				this.Enqueue(valList);
			} else { // some kind of http exception!
				this.ReportNetworkError(req);
			}
		} else {
			this.ReportNetworkError(req);
		}
	}
}
