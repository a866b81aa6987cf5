/*
 * Wraps native iOS functions linked into the player as static calls for a login page, a share
 * dialog, a native text field and the app bundle id. Each public method checks that the runtime
 * platform is the iPhone player before calling its extern. On any other platform the calls do
 * nothing, and getBundleId returns an empty string. The text field is shown with showTextField and
 * can later be repositioned with moveTextField.
 */
using UnityEngine.Rendering;
using UnityEngine;
using System.Runtime.InteropServices;

public class NativeBinding
{
	/// <summary>
	/// "__Internal" binds these externs to symbols compiled into the app itself rather than to a
	/// separate library, which is how iOS native plugins link; the platform checks below keep them
	/// from being called elsewhere.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _nativeShowNetflixLogin(string loginUrl);

	[DllImport("__Internal")]
	private static extern void _nativeShowSharingDialog(string entityUri, string title, string desc, string typePrefix);

	/// <summary>
	/// Takes one more argument than showTextField exposes, maxCharLength, which the wrapper fills
	/// with a fixed value.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _displayTextfield(string text,
	                                             float x,
	                                             float y,
	                                             int width,
	                                             int height,
	                                             float screenDpi,
	                                             int fontType,
	                                             int textColor,
	                                             float textSize,
	                                             int maxChars,
	                                             int numLines,
	                                             int confirmAction,
	                                             int keyboardType,
	                                             int capitalizationType,
	                                             bool autoCorrect,
	                                             bool isPassword,
	                                             int textAlignment,
	                                             int maxCharLength);

	[DllImport("__Internal")]
	private static extern void _moveTextfield( float x,
	                                           float y,
	                                           int length,
	                                           int width);  

	[DllImport("__Internal")]
	private static extern string _bundleId();

	public static void showNetflixLogin(string loginUrl)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_nativeShowNetflixLogin(loginUrl);
		}
	}

	public static void showShareDialog(string entityUri, string title, string desc, string typePrefix)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_nativeShowSharingDialog(entityUri, title, desc, typePrefix);
		}
	}

	public static void showTextField(string text,
	                                 float x,
	                                 float y,
	                                 int width,
	                                 int height,
	                                 float screenDpi,
	                                 int  fontType,
	                                 int textColor,
	                                 float textSize,
	                                 int maxChars,
	                                 int numLines,
	                                 int confirmAction,
	                                 int keyboardType,
	                                 int capitalizationType,
	                                 bool autoCorrect,
	                                 bool isPassword,
	                                 int textAlignment)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The trailing 50 is passed as maxCharLength on every call, so callers cannot change
			// it; it is separate from the maxChars argument.
			_displayTextfield(text,
			                  x,
			                  y,
			                  width,
			                  height,
			                  screenDpi,
			                  fontType,
			                  textColor,
			                  textSize,
			                  maxChars,
			                  numLines,
			                  confirmAction,
			                  keyboardType,
			                  capitalizationType,
			                  autoCorrect,
			                  isPassword,
			                  textAlignment,
			                  50);
		}
	}

	/// <summary>
	/// Passes position and size straight through, and does nothing off iOS, like the other
	/// wrappers.
	/// </summary>
	public static void moveTextField(float x, float y, int length, int width)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_moveTextfield(x, y, length, width);
		}
	}

	public static string getBundleId()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return _bundleId();
		}
		else
		{
			// Callers off iOS get string.Empty rather than null, so string.IsNullOrEmpty covers
			// both the non-iOS case and an empty native result.
			return string.Empty;
		}
	}
}
