/*
 * Signs a user in by POSTing JSON with email and password to /api/authorization/signin. initialize
 * only stores the credentials. RunOnMainThread builds the URL and body on the calling thread, and
 * a worker thread sends them, polling every 200 ms. On success the body is enqueued as a one-item
 * list; everything else goes to ReportNetworkError. EventQueue removes and returns the oldest
 * queued message, or null when there is none.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiLogin Class.
// ++
public class EvleniaApiLogin : EvleniaApiBase
{	
	private Queue<string> m_eventQueue;
	private string m_name;
	private string m_password;
		
	// ++
	// ++  EvleniaApiLogin
	// ++  Constructor
	// ++
	public EvleniaApiLogin ()
	{
		m_eventQueue = new Queue<string> ();
	}

	/***
	*** Public Properties
	***/
	public string EventQueue {
		get {
                string message = null;
                if (m_eventQueue.Count > 0) {
					message = m_eventQueue.Dequeue ();
				}
				return message;
		}
	}

	public void initialize (string name, string password)
	{
		m_name = name;
		m_password = password;
	}
	
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/authorization/signin";

		// Evlenia's API actually expects a single JSON object with name/value pairs.
		Dictionary<string, string> valuePairs = new Dictionary<string, string> ();
		valuePairs.Add ("email", m_name);
		valuePairs.Add ("password", m_password);

        string json = JsonWriter.Serialize ( valuePairs );
		new Thread (() => {
			worker (url, json);
		}).Start();
	}
	
	
	
	/***
	*** Private Methods
	***/
	private void worker (string url, string bodyData) {
			List<string> valList = new List<string> ();
			
			byte[] byteData = Encoding.UTF8.GetBytes (bodyData);
			
			EvleniaHTTP.Request req = preparePostRequest (url, byteData);
			
			req.Send ();
			while (!req.isDone) {
				Thread.Sleep (200);
			}
			
			if ((req.response != null)
				&& (req.response.status == 200)
				&& (req.response.Text.Contains("authToken"))) {
				valList.Add (req.response.Text);

				this.Enqueue (valList);
			} else {		// some kind of http exception!
				this.ReportNetworkError (req);
			}
	}
}
