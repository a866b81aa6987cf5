/*
 * Fetches the followers of a channel on a worker thread and always asks for the first 1000 items.
 * A 200 reply queues the reply text followed by the channel uri. A missing reply or any other
 * status goes to ReportNetworkError, and nothing is queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Get the User Channel Followers
///
/// URL for this resource would look like:
/// /api/channel/:channel_uri/follower
/// </summary>
public class EvleniaApiChannelFollowers : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mChannelUri;
	
	public EvleniaApiChannelFollowers()
	{
	}
	
	public void init(string channelUri)
	{
		base.init();
		mChannelUri = channelUri;
	}
	
	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			worker(mChannelUri);
		});
		
		thread.Start();
	}

	
	private void worker(string channelUri)
	{
		long startTime = DateTime.Now.toEpochTime();

		// Offset and limit are fixed, so no call here ever requests followers past the first 1000.
		int offset = 0;
		int limit = 1000;
		string url = ApiProtocolScheme + ApiHostName + "/api/channel/" + channelUri + "/follower?item_offset=" + offset + "&item_limit=" + limit;
		
		EvleniaHTTP.Request request = prepareGetRequest(url, false);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(200);	
		}
		
		if (request.response != null && request.response.status == 200)
		{
			var list = new List<string>();
			list.Add(request.response.Text);
			list.Add(channelUri);
			Enqueue(list);
			
			// The logged duration is the difference of two toEpochTime readings, and it is taken
			// only on success.
			m_lastAccessed = DateTime.Now.toEpochTime();
			EvleniaLogger.instance.Log("Fetching " + url + " took " + (m_lastAccessed-startTime) + " secs", false);
		}
		else
		{
			ReportNetworkError(request);
		}
	}
}
