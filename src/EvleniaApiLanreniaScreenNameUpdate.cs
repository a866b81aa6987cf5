/*
 * Changes the current user's screen name by POSTing JSON with id and screen_name to /api/user/me.
 * init stores the name and runs base.init; RunOnMainThread passes it to a worker thread that polls
 * every 100 ms until the request is done. Only a 200 enqueues the response text, as a one-item
 * list. Other statuses and a null response both report a network error.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;
// ++
// ++ EvleniaApiLanreniaScreenNameUpdate Class.
// ++ 

public class EvleniaApiLanreniaScreenNameUpdate : EvleniaApiBase {
	private string m_screenName;
	
	// ++
	// ++  EvleniaApiLanreniaScreenNameUpdate
	// ++  Constructor
	// ++
	public EvleniaApiLanreniaScreenNameUpdate () {

	}
	
	// ++
	// ++  init
	// ++
	public void init(string screenName) {
    	base.init();
    	m_screenName = screenName;
    }
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		new Thread (() => {
			worker (m_screenName);
		}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string screenName) {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/user/me";
			
		LanreniaProfile.LanreniaScreenName screenNameData = new LanreniaProfile.LanreniaScreenName();
		// The id is fixed to "me", matching the /api/user/me path, so the body always targets the
		// signed-in user.
		screenNameData.id = "me";
		screenNameData.screen_name = screenName;
			
		string jsonString = JsonWriter.Serialize(screenNameData);
		byte[] byteData = Encoding.UTF8.GetBytes(jsonString);

		EvleniaHTTP.Request req = preparePostRequest(url, byteData);
		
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
