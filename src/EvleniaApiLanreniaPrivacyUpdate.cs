/*
 * Posts the current user's public flag to /api/user/me on a worker thread, in a LanreniaPrivacy
 * message whose id is "me". A 200 reply queues the reply text, and every other outcome goes to
 * ReportNetworkError.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Get Lanrenia Privacy Update
///
/// URL for this resource would look like:
/// /api/user/:id
/// </summary>
public class EvleniaApiLanreniaPrivacyUpdate : EvleniaApiBase
{
	bool _isPublic;
	public EvleniaApiLanreniaPrivacyUpdate() {}
	
	public void init(bool isPublic)
	{
		base.init();
		_isPublic = isPublic;
	}

	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			// _isPublic is read when the thread runs, so the last init before then decides the
			// value that is sent.
			worker(_isPublic);
		});
		
		thread.Start();
	}

	private void worker(bool isPublic)
	{	
		string url = ApiProtocolScheme + ApiHostName + "/api/user/me";
		
		// Here request is the message body; the HTTP request is httpRequest.
		LanreniaProfile.LanreniaPrivacy request = new LanreniaProfile.LanreniaPrivacy();
		request.id = "me";
		request.is_public = isPublic;
		byte[] messageBody = Encoding.UTF8.GetBytes(JsonWriter.Serialize(request));

		EvleniaHTTP.Request httpRequest = preparePostRequest(url, messageBody);
		httpRequest.Send();
		while (!httpRequest.isDone)
		{
			Thread.Sleep(100);	
		}
		
		if (httpRequest.response != null)
		{
			var list = new List<string>();
			if (httpRequest.response.status == 200)
			{
				list.Add(httpRequest.response.Text);
				Enqueue(list);
			}
			else
			{
				ReportNetworkError(httpRequest);
			}
		}
		else
		{
			ReportNetworkError(httpRequest);
		}
	}
}
