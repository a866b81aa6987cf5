/*
 * Removes the Wishlist tag from one of the current user's entities with a GET to
 * /api/user/me/entity/{uri}/tag/delete/?tag_label=Wishlist. init stores the entity uri, and the
 * worker reads m_uri directly. It polls every 100 ms, enqueues the body on 200, and reports a
 * network error otherwise.
 */
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiRemoveWishlist Class.
// ++ 

public class EvleniaApiRemoveWishlist : EvleniaApiBase {
	private string m_uri;
	
	// ++
	// ++  EvleniaApiRemoveWishlist
	// ++  Constructor
	// ++
	public EvleniaApiRemoveWishlist () {
		
	}
	
	// ++
	// ++  init
	// ++
	public void init(string uri) {
    	base.init();
    	m_uri = uri;
    }
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		new Thread (() => {
			worker ();
		}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker() {
		// Example: uri abc gives
		// {scheme}{host}/api/user/me/entity/abc/tag/delete/?tag_label=Wishlist.
		string url = string.Format("{0}{1}/api/user/me/entity/{2}/tag/delete/?tag_label=Wishlist", 
			this.ApiProtocolScheme,
            this.ApiHostName, m_uri);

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
			this.Enqueue(valList);
		} else { // some kind of http exception!
			this.ReportNetworkError(req);
		}
	}
}
