/*
 * Sends a request to delete one channel of a user on a worker thread. On a 200 reply it queues the
 * reply text with the user id and channel uri, and any other result goes to ReportNetworkError.
 * init must run before RunOnMainThread, which starts the thread.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Get Channel Delete
///
/// URL for this resource would look like:
/// /api/user/:uri/channel/:channel_uri
/// </summary>
public class EvleniaApiChannelDelete : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mUserId;
	private string mChannelUri;
	
	public EvleniaApiChannelDelete()
	{
	}
	
	public void init(string userId, string channelUri)
	{
		base.init();
		mUserId = userId;
		mChannelUri = channelUri;
	}
	
	override protected void RunOnMainThread()
	{
		// The lambda reads mUserId and mChannelUri only when the new thread runs, so a second init
		// before then changes which channel is deleted.
		var thread = new Thread(() => {
			worker(mUserId, mChannelUri);
		});
		
		thread.Start();
	}

	
	private void worker(string userId, string channelUri)
	{
		long startTime = DateTime.Now.toEpochTime();
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + userId + "/channel/" + channelUri;
		
		EvleniaHTTP.Request request = prepareDeleteRequest(url, false);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(200);	
		}
		
		if (request.response != null && request.response.status == 200)
		{
			var list = new List<string>();
			list.Add(request.response.Text);
			list.Add(userId);
			list.Add(channelUri);
			Enqueue(list);
			
			m_lastAccessed = DateTime.Now.toEpochTime();
			EvleniaLogger.instance.Log("Deleting channel " + url + " took " + (m_lastAccessed-startTime) + " secs", false);
		}
		else
		{
			ReportNetworkError(request);
		}
	}
}
