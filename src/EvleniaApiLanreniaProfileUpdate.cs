/*
 * Posts a new about-me text for the current user to /api/user/me on a worker thread, in a
 * LanreniaBio message whose id is "me". A 200 reply queues the reply text, and any other status or
 * a missing reply is reported as a network error.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Lanrenia Profile Update
///
/// URL for this resource would look like:
/// /api/user/me
/// </summary>
public class EvleniaApiLanreniaProfileUpdate : EvleniaApiBase
{
	string m_aboutMe;
	
	public EvleniaApiLanreniaProfileUpdate() {}
	
	public void init(string aboutMe)
	{
		base.init();
		m_aboutMe = aboutMe;
	}

	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			worker(m_aboutMe);
		});
		
		thread.Start();
	}

	private void worker(string aboutMe)
	{	
		string url = ApiProtocolScheme + ApiHostName + "/api/user/me";
		
		// This is the same path the privacy update posts to, so the message type decides which
		// field is sent.
		LanreniaProfile.LanreniaBio reqObj = new LanreniaProfile.LanreniaBio();
		reqObj.id = "me";
		reqObj.about_me = aboutMe;
		byte[] messageBody = Encoding.UTF8.GetBytes(JsonWriter.Serialize(reqObj));

		EvleniaHTTP.Request request = preparePostRequest(url, messageBody);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(100);	
		}
		
		if (request.response != null)
		{
			var list = new List<string>();
			if (request.response.status == 200)
			{
				list.Add(request.response.Text);
				Enqueue(list);
			}
			else
			{
				ReportNetworkError(request);
			}
		}
		else
		{
			ReportNetworkError(request);
		}
	}
}
