/*
 * Posts the item list of one channel. The entity uris become a ChannelItems message in which each
 * item carries only a uri, and that message is serialized to JSON and posted on a worker thread.
 * On a 200 reply the reply text and channel id are queued; otherwise ReportNetworkError is called.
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
/// Evlenia API - Update Channel Data (List of Entities)
/// 
/// URL for this resource would look like:
/// /api/user/:uri/channel/:channel_uri
/// </summary>
public class EvleniaApiChannelUpdate : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mUserId;
	private string mChannelId;
	private string[] mEntityUris;
	
	public EvleniaApiChannelUpdate()
	{
	}
	
	public void init(string userId, string channelId, string[] entityUris)
	{
		base.init();
		mUserId = userId;
		mChannelId = channelId;
		mEntityUris = entityUris;
	}
	
	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			// mEntityUris is read when the thread runs and the array is passed on as is, so
			// changes the caller makes to it before then reach the request.
			worker(mUserId, mChannelId, mEntityUris);
		});
		
		thread.Start();
	}

	
	private void worker(string userId, string channelId, string[] entityUris)
	{
		long startTime = DateTime.Now.toEpochTime();
		ChannelDataNS.ChannelItems contentsMessage = new ChannelDataNS.ChannelItems();
		// There is one item per uri, in the given order. An empty array posts an empty items list,
		// and a null array throws on Length inside the worker thread.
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
		string url = ApiProtocolScheme + ApiHostName + "/api/user/" + userId + "/channel/" + channelId;
		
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
			list.Add(channelId);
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
