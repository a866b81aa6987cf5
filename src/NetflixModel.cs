using System;
using UnityEngine;

/// <summary>
/// Links the user's Netflix account: authorize() opens Netflix's sign-in page through the platform
/// utilities, and its OAuth callback carries the Netflix user id.
/// </summary>
public class NetflixModel : MonoBehaviour {

	/// <summary>
	/// Netflix's sign-in page, begun through the backend for the signed-in user: the page's callback
	/// tells the backend the account is linked.
	/// </summary>
	private string LoginUrl {
		get {
			return EvleniaApiHttpHeader.instance.ProtocolScheme + EvleniaApiHttpHeader.instance.HostName
				+ "/api/netflix/authorize?authToken=" + EvleniaPrefs.instance.userFvAuthToken;
		}
	}

	public event Action NotifyNetflixLinkSucceededEvent;
	public event Action<string> NotifyNetflixLinkFailedEvent;

	private SytarixUtils m_sytarixUtils;

	public void authorize() {
		if (m_sytarixUtils == null) {
			m_sytarixUtils = new SytarixUtils();
			m_sytarixUtils.NotifyOAuthSucceededEvent += HandleOAuthSucceeded;
			m_sytarixUtils.NotifyOAuthCanceledEvent += HandleOAuthCanceled;
		}
		m_sytarixUtils.showNetflixLogin(LoginUrl);
	}

	/// <summary>
	/// The callback url ends with "user_id=" and the Netflix user id.
	/// </summary>
	private void HandleOAuthSucceeded(string url) {
		int at = url.IndexOf("user_id=");
		if (at < 0) {
			HandleFailure("Netflix did not return a user id.");
			return;
		}
		EvleniaPrefs.instance.netflixUserId = url.Substring(at + "user_id=".Length);
		if (NotifyNetflixLinkSucceededEvent != null) {
			NotifyNetflixLinkSucceededEvent();
		}
	}

	private void HandleOAuthCanceled() {
		HandleFailure("Netflix sign-in was cancelled.");
	}

	private void HandleFailure(string message) {
		if (NotifyNetflixLinkFailedEvent != null) {
			NotifyNetflixLinkFailedEvent(message);
		}
	}
}
