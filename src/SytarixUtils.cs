using UnityEngine;

/// <summary>
/// Platform utilities: on Android it calls the native utilities plugin, whose answers come back
/// through SytarixUtilsAndroidManager; elsewhere it reads the engine's device information.
/// </summary>
public class SytarixUtils : SytarixUtilsAbstract
{
	private const string AndroidPluginClass = "com.sytarix.utils.SytarixUtilsPlugin";

	/// <summary>
	/// Asks the Android plugin to send the hardware back key to SytarixUtilsAndroidManager.
	/// </summary>
	public void SetOnBackPressed()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			new AndroidJavaClass(AndroidPluginClass).CallStatic("setOnBackPressed", typeof(SytarixUtilsAndroidManager).Name);
		}
	}

	public void showMessage(string title, string msg)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			new AndroidJavaClass(AndroidPluginClass).CallStatic("showMessage", title, msg);
		}
		else
		{
			SytarixUtilsIos.showMessage(title, msg);
		}
	}

	public void showNetflixLogin(string loginUrl)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			new AndroidJavaClass(AndroidPluginClass).CallStatic("showNetflixLogin", loginUrl);
		}
		else
		{
			SytarixUtilsIos.showNetflixLogin(loginUrl);
		}
	}

	/// <summary>
	/// Bytes in use on the managed heap.
	/// </summary>
	public long getHeapSize()
	{
		return System.GC.GetTotalMemory(false);
	}

	public void showToast(string msg)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			new AndroidJavaClass(AndroidPluginClass).CallStatic("showToast", msg);
		}
		else
		{
			SytarixUtilsIos.showMessage(string.Empty, msg);
		}
	}

	/// <summary>
	/// Opens the platform's share sheet for the url, with the name, image and a prefix such as
	/// "channel ".
	/// </summary>
	public void Share(string url, string name, string imageUrl, string prefix)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			new AndroidJavaClass(AndroidPluginClass).CallStatic("share", url, name, imageUrl, prefix);
		}
		else
		{
			SytarixUtilsIos.Share(url, name, imageUrl, prefix);
		}
	}

	/// <summary>
	/// Whether an app that handles the scheme is installed.
	/// </summary>
	public bool isPkgInstalled(string scheme)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return new AndroidJavaClass(AndroidPluginClass).CallStatic<bool>("isPkgInstalled", scheme);
		}
		return EtceteraBinding.applicationCanOpenUrl(scheme + "://");
	}

	public string getSystemInfo()
	{
		return SystemInfo.deviceModel + "; " + SystemInfo.operatingSystem;
	}
}
