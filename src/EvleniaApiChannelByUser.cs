/*
 * Fetches a user's channels with a GET to "/api/user/{userId}/channel" on a worker thread that
 * polls every 200 ms. On status 200 it enqueues the response text followed by userId and logs the
 * elapsed seconds. Otherwise it reports a network error.
 */
using System;
using System.Threading;
using UnityEngine;
using Ionic.Zlib;
using Prime31;
using System.Collections.Generic;

public class EvleniaApiChannelByUser : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mUserId;

	public EvleniaApiChannelByUser()
	{
	}

	public void init(string userId)
	{
		base.init();
		this.mUserId = userId;
	}

	protected override void RunOnMainThread ()
	{
		Thread thread = new Thread(() => worker(mUserId));
		thread.Start();
	}
	
	private void worker(string userId)
	{
		long t0 = DateTime.Now.toEpochTime();

		string url = ApiProtocolScheme + ApiHostName + USER + userId + CHANNEL;

		EvleniaHTTP.Request request = prepareGetRequest(url);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(200);
		}
		
		if (request.response != null && request.response.status == 200)
		{
			List<string> items = new List<string>();
			items.Add(request.response.Text);
			// The userId is appended so the consumer can tell whose channels the response holds.
			// Enqueue parses only the first element.
			items.Add(userId);
			Enqueue(items);

			m_lastAccessed = DateTime.Now.toEpochTime();
			EvleniaLogger.instance.Log("Fetching " + url + " took " + (m_lastAccessed - t0) + " secs", false);
		}
		else
		{
			ReportNetworkError(request);
		}
	}
	
	private const string USER = "/api/user/";
	private const string CHANNEL = "/channel";
}
