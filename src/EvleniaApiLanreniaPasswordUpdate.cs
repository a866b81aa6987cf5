/*
 * Posts a password change on a worker thread. A LanreniaPassword message with the email, the mode
 * "passwd" and the new and old passwords is serialized to JSON and sent. A 200 reply queues the
 * reply text; anything else, including a missing reply, is reported through ReportNetworkError.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using Prime31;
using SafeJson;
using JsonFx.Json;


/// <summary>
/// Evlenia API - Lanrenia Password Update
///
/// URL for this resource would look like:
/// /api/authorization/passwd
/// </summary>
public class EvleniaApiLanreniaPasswordUpdate : EvleniaApiBase
{
	string m_email;
	string m_new;
	string m_old;
	
	public EvleniaApiLanreniaPasswordUpdate()
	{
	}
	
	public void init(string email, string newPwd, string oldPwd)
	{
		base.init();
		m_email = email;
		m_new = newPwd;
		m_old = oldPwd;
	}

	override protected void RunOnMainThread()
	{
		var thread = new Thread(() => {
			worker(m_email, m_new, m_old);
		});
		
		thread.Start();
	}

	private void worker(string email, string newPwd, string oldPwd)
	{	
		string url = ApiProtocolScheme + ApiHostName + "/api/authorization/passwd";
		
		LanreniaProfile.LanreniaPassword ud = new LanreniaProfile.LanreniaPassword();
		ud.email = email;
		ud.mode = "passwd";
		// The @ prefix lets the code assign the field named new, which is a C# keyword.
		ud.@new = newPwd;
		ud.old = oldPwd;
		byte[] messageBody = Encoding.UTF8.GetBytes(JsonWriter.Serialize(ud));

		EvleniaHTTP.Request request = preparePostRequest(url, messageBody);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(100);	
		}
		
		// Nothing is cached here, so unlike the profile fetches, a 304 counts as a network error.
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
