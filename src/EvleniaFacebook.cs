/*
 * Runs sign-in in two stages. login asks the device sign-in service for read permission, saves the
 * token and the time in EvleniaPrefs, and then starts the middleware exchange. The exchange posts
 * on a background thread and hands back its reply or error through the request's queue and
 * errorCode. Update polls these every frame and raises the matching event. Write permission is
 * requested separately through authWithWritePermission, and logout clears the stored token. Events
 * with no subscriber are skipped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Facebook sign-in on the "Global Scripts" object: the device's Facebook sign-in gives an access
/// token, which the middleware exchanges for the app's own token (FbLogin_Data).
/// </summary>
public class EvleniaFacebook : MonoBehaviour {

	private const string ReadPermissions = "email";
	private const string WritePermissions = "publish_actions";

	public event Action<string> NotifyFacebookLoginSucceededEvent;
	public event Action<string> NotifyFacebookLoginFailedEvent;
	public event Action NotifyMwLoginFailedEvent;
	public event Action NotifyAuthWritePermissionSucceededEvent;
	public event Action<string> NotifyAuthWritePermissionFailedEvent;

	public string accessToken;

	private EvleniaApiFacebookLogin m_mwLogin;

	void Update() {
		// Dequeue gives null when nothing is waiting. On success, result[0] is the whole reply
		// text, which contains "authToken".
		List<string> result = (m_mwLogin == null ? null : m_mwLogin.Dequeue());
		if (result != null && NotifyFacebookLoginSucceededEvent != null) {
			NotifyFacebookLoginSucceededEvent(result[0]);
		}

		// errorCode is reset before the event is raised, so each failure is reported only once.
		if (m_mwLogin != null && m_mwLogin.errorCode != EvleniaErrorCodes.NoError) {
			m_mwLogin.errorCode = EvleniaErrorCodes.NoError;
			if (NotifyMwLoginFailedEvent != null) {
				NotifyMwLoginFailedEvent();
			}
		}
	}

	public void login() {
		SignInService.facebook.Login(ReadPermissions, (token, error) => {
			if (error != null) {
				if (NotifyFacebookLoginFailedEvent != null) {
					NotifyFacebookLoginFailedEvent(error);
				}
				return;
			}
			accessToken = token;
			EvleniaPrefs.instance.userFbAuthToken = token;
			EvleniaPrefs.instance.lastLoginTimestamp = DateTime.Now;
			evleniaMiddlewareLogin();
		});
	}

	/// <summary>
	/// Exchanges accessToken for the app's token; the reply raises NotifyFacebookLoginSucceededEvent.
	/// </summary>
	public void evleniaMiddlewareLogin() {
		// Each call replaces m_mwLogin, and an earlier request's results are no longer polled.
		m_mwLogin = new EvleniaApiFacebookLogin();
		m_mwLogin.initialize(accessToken);
		m_mwLogin.run();
	}

	public void authWithWritePermission() {
		SignInService.facebook.Login(WritePermissions, (token, error) => {
			if (error == null) {
				if (NotifyAuthWritePermissionSucceededEvent != null) {
					NotifyAuthWritePermissionSucceededEvent();
				}
			} else if (NotifyAuthWritePermissionFailedEvent != null) {
				NotifyAuthWritePermissionFailedEvent(error);
			}
		});
	}

	public void logout() {
		accessToken = null;
		SignInService.facebook.Logout();
	}

	public void inviteFriend(string fbId, string dialogMessage, string evleniaMessage) {
		SignInService.facebook.Request(fbId, dialogMessage);
	}

	/// <summary>
	/// POST /api/authorization/facebook with the Facebook access token.
	/// </summary>
	private class EvleniaApiFacebookLogin : EvleniaApiBase
	{
		private string m_accessToken;

		public void initialize(string accessToken)
		{
			m_accessToken = accessToken;
		}

		protected override void RunOnMainThread()
		{
			string url = this.ApiProtocolScheme + this.ApiHostName + "/api/authorization/facebook";
			Dictionary<string, string> valuePairs = new Dictionary<string, string>();
			valuePairs.Add("access_token", m_accessToken);
			string json = JsonWriter.Serialize(valuePairs);
			// The POST runs on its own thread so the main thread never waits on the network.
			new Thread(() => {
				worker(url, json);
			}).Start();
		}

		private void worker(string url, string bodyData)
		{
			EvleniaHTTP.Request req = preparePostRequest(url, Encoding.UTF8.GetBytes(bodyData));
			req.Send();
			// The worker polls every 200 ms until the request thread sets isDone.
			while (!req.isDone) {
				Thread.Sleep(200);
			}

			// Success requires status 200 and a body containing "authToken". Anything else,
			// including a missing response, goes to ReportNetworkError.
			if ((req.response != null) && (req.response.status == 200) && (req.response.Text.Contains("authToken"))) {
				this.Enqueue(new List<string> { req.response.Text });
			} else {
				this.ReportNetworkError(req);
			}
		}
	}
}
