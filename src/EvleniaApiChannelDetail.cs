/*
 * Fetches one channel's details on a worker thread, using an item window set by init (offset 0 and
 * limit 1000 by default). A 200 reply queues the reply text with the channel uri, and anything
 * else is reported as a network error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Get Channel Detail
///
/// URL for this resource would look like:
/// /api/channel/:channel_uri
/// </summary>
public class EvleniaApiChannelDetail : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mChannelUri;
	private int mOffset;
	private int mLimit;
	
	public EvleniaApiChannelDetail()
	{
	}
	
	public void init(string channelUri, int offset = 0, int limit = 1000)
	{
		base.init();
		mChannelUri = channelUri;
		mOffset = offset;
		mLimit = limit;
	}

	override protected void RunOnMainThread()
	{
		var thread = new Thread( () => {			
			worker(mChannelUri, mOffset, mLimit);
		});
		
		thread.Start();
	}
	
	private void worker(string channelUri, int offset, int limit)
	{
		long startTime = DateTime.Now.toEpochTime();
		// With init("abc") the query is ?item_offset=0&item_limit=1000, and the numbers go into
		// the URL unchecked.
		string url = ApiProtocolScheme + ApiHostName + "/api/channel/" + channelUri + "?item_offset=" + offset + "&item_limit=" + limit;

		EvleniaHTTP.Request request = prepareGetRequest(url, false);
		request.Send();
		// The worker waits by polling isDone every 200 ms, so it holds its thread until the
		// request is done.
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
			
			m_lastAccessed = DateTime.Now.toEpochTime();
			EvleniaLogger.instance.Log("Fetching " + url + " took " + (m_lastAccessed-startTime) + " secs", false);
		}
		else
		{
			ReportNetworkError(request);
		}
	}
}
