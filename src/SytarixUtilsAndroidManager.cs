using System;
using UnityEngine;
using Prime31;


/// <summary>
/// Receives native messages by method name; each public method takes a single string because that
/// is the shape native messages arrive in.
/// </summary>
public class SytarixUtilsAndroidManager : AbstractManager
{
	public static bool isBackButtonConsumed;

	static SytarixUtilsAndroidManager()
	{
		// Registers this type with the Prime31 manager, which sets up the object that receives the
		// native messages.
		AbstractManager.initialize( typeof( SytarixUtilsAndroidManager ) );
	}


	#region events

	public static event Action<string> OAuthSucceededEvent;
	public static event Action OAuthCanceledEvent;
	public static event Action OnBackButtonPressed;

	#endregion


	#region public

	/// <summary>
	/// called when something succeded (for example, some login procedures)
	/// </summary>
	/// <param name="url">the url, token, id or whatever your webview got at the end. If it wasnt something specific, should be "SUCCESS"</param>
	public void OAuthSuccess( string url )
	{
		if( OAuthSucceededEvent != null )
			OAuthSucceededEvent.fire( url );
	}


	/// <summary>
	/// called when the user canceled the scenario (for example, pressed "cancel" or just closed the OAuth dialog)
	/// </summary>
	public void OAuthCancelled( string msg )
	{
		if( OAuthCanceledEvent != null )
			OAuthCanceledEvent.fire();
	}


	/// <summary>
	/// The message text is ignored; every call is treated as a back press.
	/// </summary>
	public void BackButtonPressed( string msg )
	{
		DispatchBackButtonPressedEvent();
	}

	/// <summary>
	/// This method may get called in 2 circumstances:
	/// 
	/// 1. Whenever a webview is in focus and the hardware back button is pressed, the webview will close.
	///    The webview is what dispatches this event.
	/// 
	/// 2. Whenever anything else is in focus and the hardware back button is pressed a MainActivity script
	///    dispatches this event.
	/// 
	/// Unfortunately, the dispatcher does not identify itself so you can't know who is calling you.
	/// Also, there's no way for you to ask for this event before it occurs because it's being fired
	/// asynchronously by Android or a MainActivity.
	/// 
	/// Therefore, you must use the context to determine if you should take back button precedence over
	/// a webview, per example above. For context, this event is NOT THE SAME as your WebViews's OnDismiss(),
	/// which will be called after your webview has closed and can dispatch unique messages so you know it was
	/// the back button pressed by your webview's user. Another way to handle this context ambiguity is to call
	/// DispatchBackButtonPressedEvent() in your webview's OnDismiss() method and then set SytarixUtilsAndroidManager.isBackButtonConsumed = false
	/// right after the invocation.
	///
	/// So, the recommended method of dealing with back button pressed event is this:
	///
	/// void myScreenShown()
	/// {
	///     SytarixUtilsAndroidManager.OnBackButtonPressed += MyBackButtonPressedHandler;
	/// }
	/// 
	/// void MyBackButtonPressedHandler()
	/// {
	///     // handle event 
	///     SytarixUtilsAndroidManager.isBackButtonConsumed = true;
	/// }
	///
	/// this should get called when your screen is NOT active:
	///
	/// void myScreenHidden()
	/// {
	///     SytarixUtilsAndroidManager.OnBackButtonPressed -= MyBackButtonPressedHandler;
	/// }
	/// 
	/// Finally, it could always be a smart idea to place a class on the top of the display list
	/// which can catch "back button pressed" signels no mater where they originate from and then
	/// properly route them based on context (can get complicated quickly).
	/// 
	/// </summary>
	public static void DispatchBackButtonPressedEvent()
	{
		// Logged before the subscriber check so that presses with no listeners still show up in
		// the log.
		EvleniaLogger.instance.Log("Back Button Pressed event received from Android!", false);
		if( OnBackButtonPressed != null ) 
		{
			// Reset before each dispatch so that a consumed flag from an earlier press cannot
			// suppress the quit on this one.
			isBackButtonConsumed = false;
			OnBackButtonPressed();

			// The app quits when listeners exist but none of them set the flag. With no listeners
			// at all, nothing happens and the app stays open.
			if( !isBackButtonConsumed )
				Application.Quit();
		}
	}

	#endregion


}
