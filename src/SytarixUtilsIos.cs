/*
 * Exposes static wrappers over native bindings that show a login page at a URL, a one-button OK
 * alert and a share dialog.
 */
using JsonFx.Json;


public class SytarixUtilsIos
{

	public SytarixUtilsIos()
	{}


	public static void showNetflixLogin( string loginUrl )
	{
		NativeBinding.showNetflixLogin( loginUrl );
	}

	public static void showMessage( string title, string msg )
	{
		string[] buttons = new string[1]{"OK"};
		EtceteraBinding.showAlertWithTitleMessageAndButtons( title, msg, buttons);
	}

	public static void Share( string subject, string body, string title, string prefix)
	{
		NativeBinding.showShareDialog( subject, body, title, prefix);
	}
}
