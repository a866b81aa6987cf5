/*
 * Posts a channel's metadata (name, public flag, description and channel uri) to the user's
 * channel collection on a worker thread, with no item list. A 200 reply queues the reply text,
 * user id and channel name, and any other outcome goes through ReportNetworkError. It posts to the
 * same path as EvleniaApiChannelUpsert and differs in the message type it serializes.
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
public class EvleniaApiChannelUpdateMeta : EvleniaApiBase
{
	private long m_lastAccessed;
	private string mUserId;
	private string mChannelName;
	private string mChannelUri;
	private string mDescription;
	private bool mIsPublic;
	
	public EvleniaApiChannelUpdateMeta()
	{
	}
	
	public void init(string userId, string channelName, bool isPublic, string description, string channelUri)
	{
		base.init();
		mUserId = userId;
		mChannelName = channelName;
		mIsPublic = isPublic;
		mDescription = description;
		mChannelUri = channelUri;
	}
	
	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			// All five fields are read when the thread runs, so every argument comes from the last
			// init before that moment.
			worker(mUserId, mChannelName, mIsPublic, mDescription, mChannelUri);
		});
		
		thread.Start();
	}

	
	private void worker(string userId, string channelName, bool isPublic, string description, string channelUri)
	{
		long startTime = DateTime.Now.toEpochTime();
		ChannelDataNS.ChannelMetaEncoding contentsMessage = new ChannelDataNS.ChannelMetaEncoding();
		contentsMessage.name = channelName;
		contentsMessage.is_public = isPublic;
		contentsMessage.description = description;
		// channelUri travels in the body, not the path, which is /api/user/:uri/channel for every
		// call.
		contentsMessage.channel_uri = channelUri;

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
			// The queued order is reply text, user id, channel name. This matches
			// EvleniaApiChannelUpsert, so one handler can read both.
			list.Add(userId);
			list.Add(channelName);
			Enqueue(list);
			
			m_lastAccessed = DateTime.Now.toEpochTime();
			// This is logged only on success, and the time is the difference of two toEpochTime
			// readings.
			EvleniaLogger.instance.Log("Upsert " + url + " took " + (m_lastAccessed-startTime) + " secs", false);
		}
		else
		{
			ReportNetworkError(request);
		}
	}
}
