/*
 * Fetches the channels a user follows, asking for the first 1000 items, on a worker thread. A 200
 * reply queues the reply text then the user id, and anything else is reported as a network error.
 * base.init runs in the constructor and again in init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Get the User Followings (Channel)
///
/// URL for this resource would look like:
/// /api/user/:uri/channel_following?item_offset=:item_offset&item_limit=:item_limit
/// </summary>
public class EvleniaApiChannelFollowing : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mUserId;
	
	public EvleniaApiChannelFollowing()
	{
		base.init();
	}
	
	public void init(string userId)
	{
		base.init();
		mUserId = userId;
	}
	
	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			worker(mUserId);
		});
		
		thread.Start();
	}

	
	private void worker(string userId)
	{
		long startTime = DateTime.Now.toEpochTime();
		
		int offset = 0;
		int limit = 1000;
		// For user "u1" the path is /api/user/u1/channel_following?item_offset=0&item_limit=1000,
		// and the offset and limit never change.
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + userId + "/channel_following?item_offset=" + offset + "&item_limit=" + limit;
		
		EvleniaHTTP.Request request = prepareGetRequest(url, false);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(200);	
		}
		
		if (request.response != null && request.response.status == 200)
		{
			// The reply text comes first and the user id second, and whatever reads the queue
			// relies on this order.
			var list = new List<string>();
			list.Add(request.response.Text);
			list.Add(userId);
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
