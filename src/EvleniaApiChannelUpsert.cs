/*
 * Posts a channel made from a name and a list of entity uris to the user's channel collection on a
 * worker thread. The ChannelDataEncoding message carries the name, a null description and one item
 * per uri. A 200 reply queues the reply text, user id and channel name, in the same order
 * EvleniaApiChannelUpdateMeta uses. Other outcomes go to ReportNetworkError.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Upsert Channel Item
///
/// URL for this resource would look like:
/// /api/user/:uri/channel
/// </summary>
public class EvleniaApiChannelUpsert : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mUserId;
	private string mChannelName;
	private string[] mEntityUris;
	
	public EvleniaApiChannelUpsert()
	{
	}
	
	public void init(string userId, string channelName, string[] entityUris)
	{
		base.init();
		mUserId = userId;
		mChannelName = channelName;
		mEntityUris = entityUris;
	}
	
	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			worker(mUserId, mChannelName, mEntityUris);
		});
		
		thread.Start();
	}

	
	private void worker(string userId, string channelName, string[] entityUris)
	{
		long startTime = DateTime.Now.toEpochTime();
		
		ChannelDataNS.ChannelDataEncoding contentsMessage = new ChannelDataNS.ChannelDataEncoding();
		contentsMessage.name = channelName;
		// The description is always null here; of these calls, EvleniaApiChannelUpdateMeta is the
		// one that sends a description.
		contentsMessage.description = null;
		// With {"a","b"} this builds two items whose uri fields are "a" and "b", in that order. A
		// null array throws inside the worker thread.
		contentsMessage.items = new ChannelDataNS.ChannelItem[entityUris.Length];
		for (int i = 0; i < entityUris.Length; ++i)
		{
			ChannelDataNS.ChannelItem per = new ChannelDataNS.ChannelItem();
			per.uri = entityUris[i];
			contentsMessage.items[i] = per;
		}
		
		string jsonString = JsonWriter.Serialize(contentsMessage);
		byte[] messageBody = System.Text.Encoding.UTF8.GetBytes(jsonString);
		
		// Post URL
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + userId + "/channel";
		
		EvleniaHTTP.Request request = preparePostRequest(url, messageBody);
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
			list.Add(channelName);
			Enqueue(list);
			
			m_lastAccessed = DateTime.Now.toEpochTime();
			EvleniaLogger.instance.Log("Upsert " + url + " took " + (m_lastAccessed-startTime) + " secs", false);
		}
		else
		{
			ReportNetworkError(request);
		}
	}
}
