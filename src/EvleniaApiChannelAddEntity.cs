/*
 * Adds an entity to a user's channel. init refreshes headers and stores the ids. The worker
 * serialises a ChannelItem holding the uri, posts it to "/api/user/{userId}/channel/{channelId}"
 * and polls every 200 ms. On status 200 it enqueues the response text, userId and channelId
 * together, then logs the elapsed seconds. Otherwise it reports a network error.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;
using Prime31;

public class EvleniaApiChannelAddEntity : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mUserId;
	private string mChannelId;
	private string mEntityUri;

	public EvleniaApiChannelAddEntity()
	{
	}

	public void init(string userId, string channelId, string entityUri)
	{
		base.init();
		this.mUserId = userId;
		this.mChannelId = channelId;
		this.mEntityUri = entityUri;
	}

	protected override void RunOnMainThread ()
	{
		// The fields are passed as arguments when the thread starts.
		Thread thread = new Thread(() => worker(mUserId, mChannelId, mEntityUri));
		thread.Start();
	}
	
	private void worker(string userId, string channelId, string entityUri)
	{
		long t0 = DateTime.Now.toEpochTime();

		var itemObj = new ChannelDataNS.ChannelItem();
		itemObj.uri = entityUri;
		var obj = JsonFx.Json.JsonWriter.Serialize(itemObj);
		byte[] rawData = System.Text.Encoding.UTF8.GetBytes(obj);
		
		string url = ApiProtocolScheme + ApiHostName + USER + userId + CHANNEL + channelId;

		EvleniaHTTP.Request request = preparePostRequest(url, rawData);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(200);
		}
		
		if (request.response != null && request.response.status == 200)
		{
			List<string> items = new List<string>();
			items.Add(request.response.Text);
			// The ids ride along after the response so the consumer knows which channel was
			// changed. Enqueue parses only the first element.
			items.Add(userId);
			items.Add(channelId);
			Enqueue(items);

			m_lastAccessed = DateTime.Now.toEpochTime();
			EvleniaLogger.instance.Log("Upsert " + url + " took " + (m_lastAccessed - t0) + " secs", false);
		}
		else
		{
			ReportNetworkError(request);
		}
	}
	
	private const string USER = "/api/user/";
	private const string CHANNEL = "/channel/";
}
