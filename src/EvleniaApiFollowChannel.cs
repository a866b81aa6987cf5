/*
 * Follows a channel for the current user by POSTing a JSON body with follow_id to
 * /api/user/me/channel_following. init must run before run, so that base.init is done and the
 * target id is stored; RunOnMainThread then hands that id to a worker thread. On 200 the worker
 * enqueues the response text followed by the followed id. A non-200 status or a null response goes
 * to ReportNetworkError.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;
// ++
// ++ EvleniaApiFollowChannel Class.
// ++ 

public class EvleniaApiFollowChannel : EvleniaApiBase {	
	
	private string _uri2follow;
	
	// ++
	// ++  EvleniaApiFollowChannel
	// ++  Constructor
	// ++
	public EvleniaApiFollowChannel() {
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
			+ "/api/user/me/channel_following";
		
		LanreniaProfile.RegisterFollowLanrenia channelData = new LanreniaProfile.RegisterFollowLanrenia();
		channelData.follow_id = uri;
		
		string jsonString = JsonWriter.Serialize(channelData);
		byte[] byteData = Encoding.UTF8.GetBytes(jsonString);
		
		EvleniaHTTP.Request req = preparePostRequest(url, byteData);
		
		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		// Blocks only the worker thread, checking every 100 ms; the loop has no timeout and waits
		// until isDone.
		while(!req.isDone) {
			Thread.Sleep(100);
		}
		
		if(req.response != null) {
			List<string> valList = new List<string>();
			
			if(req.response.status == 200) {
				valList.Add(req.response.Text);
				// The second item echoes the requested id, so the consumer can match this reply to
				// the follow it asked for.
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
