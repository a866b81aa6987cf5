/*
 * Tags an entity for the current user by POSTing JSON with uri and tag_label to
 * /api/user/me/entity. post runs base.init, stores both values and calls run. RunOnMainThread
 * serializes the private Rating class on the calling thread, and a worker thread sends the body.
 * The response body is enqueued on 200; any other outcome reports a network error.
 */
using System.Text;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;
// ++
// ++ EvleniaApiRating Class.
// ++

public class EvleniaApiRating : EvleniaApiBase {

	private string m_uri;
	private string m_tagLabel;
	
	// ++
	// ++  EvleniaApiRating
	// ++  Constructor
	// ++
	public EvleniaApiRating () {
	}
	
	public void post(string uri, string tag_label) {
		base.init();
		m_uri = uri;
		m_tagLabel = tag_label;
		run();
	}

    /// <summary>
    /// The field names become the JSON keys, so renaming them changes the request body the endpoint
    /// receives.
    /// </summary>
    private class Rating
    {
        public string uri;
        public string tag_label;
    }

	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		Rating data = new Rating();
		data.uri = m_uri;
		data.tag_label = m_tagLabel;
	
		string jsonString = JsonWriter.Serialize(data);
				
		new Thread (() => {
			worker (jsonString);
		}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string requestBody) {
		string url = this.ApiProtocolScheme + this.ApiHostName + "/api/user/me/entity";
		byte[] byteData = Encoding.UTF8.GetBytes(requestBody);
		EvleniaHTTP.Request req = preparePostRequest(url, byteData);
		
		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		while(!req.isDone)
		{
			Thread.Sleep(100);
		}
		
		if(req.response != null && req.response.status == 200) {
			List<string> valList = new List<string>();
			valList.Add(req.response.Text);
			this.Enqueue(valList);
		} else {						// some kind of http exception!
			this.ReportNetworkError(req);
		}
	}
}
