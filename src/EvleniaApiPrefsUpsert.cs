/*
 * Saves one preference by POSTing a single-pair JSON object to /api/user/me/prefs. Each save
 * overload serializes its pair on the caller's thread and starts its own worker. As a result,
 * RunOnMainThread does nothing, and save calls do not go through base.init or run. The worker
 * enqueues the response body on 200 and reports a network error otherwise.
 */
using System.Text;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiPrefsUpsert Class.
// ++

public class EvleniaApiPrefsUpsert : EvleniaApiBase {
	
	// ++
	// ++  EvleniaApiPrefsUpsert
	// ++  Constructor
	// ++
	public EvleniaApiPrefsUpsert() {
	}
	
	public void save(string key, string val) {
		
		Dictionary<string, string> valuePairs = 
			new Dictionary<string, string> ();
		valuePairs.Add (key, val);
		
		string jsonString = JsonWriter.Serialize (valuePairs);

		new Thread (() => {
			worker (jsonString);
		}).Start();
	}

	/// <summary>
	/// Serializing a bool dictionary sends the value as a JSON boolean rather than as a string.
	/// </summary>
	public void save(string key, bool val) {
		
		Dictionary<string, bool> valuePairs = 
			new Dictionary<string, bool> ();
		valuePairs.Add (key, val);
		
		string jsonString = JsonWriter.Serialize (valuePairs);
		
		new Thread (() => {
			worker (jsonString);
		}).Start();
	}
	
	protected override void RunOnMainThread () {
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string jsonString) {
		string url = this.ApiProtocolScheme + this.ApiHostName + "/api/user/me/prefs";

		byte[] byteData = Encoding.UTF8.GetBytes(jsonString);

		EvleniaHTTP.Request req = preparePostRequest(url, byteData);
		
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

			this.Enqueue(valList);
			return;
		}
		
		// some kind of http exception!
		this.ReportNetworkError(req);
	}
}
