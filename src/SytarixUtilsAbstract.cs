/*
 * Forwards the static OAuth success and cancel events of the Android manager to per-instance
 * events, subscribing in the constructor and unsubscribing in the finalizer.
 */
using System;
using Facebook.MiniJSON;

public abstract class SytarixUtilsAbstract
{
	public event Action<string> NotifyOAuthSucceededEvent;
	public event Action NotifyOAuthCanceledEvent;

	protected SytarixUtilsAbstract()
	{
		// listen to the Android listeners
		SytarixUtilsAndroidManager.OAuthSucceededEvent += OAuthSucceededEvent;
		SytarixUtilsAndroidManager.OAuthCanceledEvent += OAuthCanceledEvent;
	}


	~SytarixUtilsAbstract()
	{
		SytarixUtilsAndroidManager.OAuthSucceededEvent -= OAuthSucceededEvent;
		SytarixUtilsAndroidManager.OAuthCanceledEvent -= OAuthCanceledEvent;
	}


	#region Forwarding events

	/// <summary>
	/// Passes the URL on unchanged; with no subscriber the call is dropped.
	/// </summary>
	protected void OAuthSucceededEvent(string url)
	{
		if (NotifyOAuthSucceededEvent != null)
			NotifyOAuthSucceededEvent(url);
	}


	private void OAuthCanceledEvent()
	{
		if (NotifyOAuthCanceledEvent != null)
			NotifyOAuthCanceledEvent();
	}

	#endregion
}
