/*
 * Posts one is_public flag to the user's channel/all resource in a single request on a worker
 * thread. The body is a JSON object with that single key. A 200 reply queues only the reply text,
 * with no user id, and any other outcome is reported as a network error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Security;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Update Channels Privacy in Bulk
///
/// URL for this resource would look like:
/// /api/user/:uri/channel/all
/// </summary>
public class EvleniaApiChannelPrivacyUpdateBulk : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mUserId;
	private bool mIsPublic;
	
	public EvleniaApiChannelPrivacyUpdateBulk()
	{
	}
	
	public void init(string userId, bool isPublic)
	{
		base.init();
		mUserId = userId;
		mIsPublic = isPublic;
	}
	
	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			worker(mUserId, mIsPublic);
		});
		
		thread.Start();
	}

	
	private void worker(string userId, bool isPublic)
	{
		long startTime = DateTime.Now.toEpochTime();
		
		var message = new Dictionary<string, bool>();
		message.Add("is_public", isPublic);
		// With isPublic true this gives a JSON object whose only key, is_public, is true, and that
		// object is sent as UTF-8 bytes.
		string jsonString = JsonWriter.Serialize(message);
		byte[] messageBody = System.Text.Encoding.UTF8.GetBytes(jsonString);

		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + userId + "/channel/all";

		EvleniaHTTP.Request request = preparePostRequest(url, messageBody);
		request.Send();
		while (!request.isDone)
		{
			// This worker polls every 100 ms, half the interval used by the single-channel calls.
			Thread.Sleep(100);	
		}
		
		if (request.response != null && request.response.status == 200)
		{
			var list = new List<string>();
			list.Add(request.response.Text);
			Enqueue(list);
			
			m_lastAccessed = DateTime.Now.toEpochTime();
			EvleniaLogger.instance.Log("Fetching " + url + " took " + (m_lastAccessed-startTime) + " secs", false);
		}
		else
		{
			ReportNetworkError(request);
		}
	}	
}
