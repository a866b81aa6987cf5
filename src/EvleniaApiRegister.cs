using System;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiRegister Class.
// ++
public class EvleniaApiRegister : EvleniaApiBase
{	
	private Queue<string> m_eventQueue;
	private string m_name;
	private string m_password;
	private string m_screenName;
	
	// ++
	// ++  EvleniaApiRegister
	// ++  Constructor
	// ++
	public EvleniaApiRegister () {
		m_eventQueue = new Queue<string>();
	}

	/***
	*** Public Properties
	***/

	public string EventQueue {
		get {
                // Each read removes and returns one message, or null when the queue is empty. The
                // worker thread fills the queue, so both sides take its lock.
                string message = null;
				lock (m_eventQueue) {
					if (m_eventQueue.Count > 0) {
						message = m_eventQueue.Dequeue();
					}
				}
				return message;
		}
	}

	// Note: the Evlenia API expects email addr. instead of login
	public void initialize(string name, string password, string screenName)
	{
		base.init ();
		m_name = name;
		m_password = password;
		m_screenName = screenName;
	}
	
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/authorization/signup";

		Dictionary<string, string> valuePairs = new Dictionary<string, string> ();
		valuePairs.Add ("email", m_name);
		valuePairs.Add ("password", m_password);
		valuePairs.Add ("screen_name", m_screenName);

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

		if ((req.response != null) && (req.response.status == 200)) {
			try {
				// A 200 reply without "authToken" holds a server message that is parsed and queued
				// for the caller.
				if (req.response.Text.Contains("authToken")) {
					valList.Add (req.response.Text);
					this.Enqueue (valList);
				} else {

					// Deserialize error message
					OnBoardingData.SignUpResponse responseData =
						JsonReader.Deserialize<OnBoardingData.SignUpResponse>(req.response.Text);

					lock (m_eventQueue) m_eventQueue.Enqueue(responseData.message);
				}

			}
			catch(Exception e) {
				EvleniaLogger.instance.Log(e.ToString(), false);
			}
		} else {		// some kind of http exception!
			// On failure the reply text, or the exception when there is no reply, is queued before
			// the error is reported.
			lock (m_eventQueue) m_eventQueue.Enqueue ( (req.response != null) ? req.response.Text : req.exception.ToString () );
			this.ReportNetworkError (req);
		}
	}
}
