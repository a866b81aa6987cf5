// Stand-in for the Prime31 plugins (P31RestKit's AbstractManager and extensions, the Etcetera
// binding): device requests are recorded in EngineHost.deviceLog, as a device would receive them.
using System;
using UnityEngine;

namespace Prime31
{
	/// <summary>Base of the objects that receive native messages by their GameObject's name.</summary>
	public class AbstractManager : MonoBehaviour
	{
		/// <summary>Creates the receiving object, named after the type, kept across scenes.</summary>
		public static void initialize(Type type)
		{
			if (FindObjectOfType(type) != null) return;
			GameObject go = new GameObject(type.Name);
			DontDestroyOnLoad(go);
			go.AddComponent(type);
		}
	}

	public static class ActionExtensions
	{
		public static void fire(this Action handler) { if (handler != null) handler(); }
		public static void fire<T>(this Action<T> handler, T param) { if (handler != null) handler(param); }
	}

	public static class DateTimeExtensions
	{
		public static long toEpochTime(this DateTime self)
		{
			return (long)(self.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
	}
}

namespace P31RestKit
{
	internal static class Placeholder { }
}

public static class EtceteraBinding
{
	public static void askForReview(int launchesUntilPrompt, float hoursUntilFirstPrompt, string title, string message, string iTunesAppId)
	{
		EngineHost.deviceLog.Add(string.Format("askForReview launches={0} hours={1} title={2} message={3}", launchesUntilPrompt, hoursUntilFirstPrompt, title, message));
	}

	/// <summary>Whether an installed app handles the url's scheme.</summary>
	public static bool applicationCanOpenUrl(string url)
	{
		int colon = url.IndexOf(':');
		return colon > 0 && EngineHost.installedApps.Contains(url.Substring(0, colon));
	}

	public static void showMailComposer(string toAddress, string subject, string body, bool isHTML)
	{
		EngineHost.deviceLog.Add(string.Format("mail to={0} subject={1}", toAddress, subject));
	}

	public static void showAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{
		EngineHost.deviceLog.Add(string.Format("alert title={0} message={1} buttons={2}", title, message, string.Join("|", buttons)));
	}
}

/// <summary>The Flurry analytics plugin: each call is recorded as a device request.</summary>
public static class FlurryBinding
{
	public static void startSession(string apiKey) { EngineHost.deviceLog.Add("flurry startSession " + apiKey); }
	public static void setSessionReportsOnCloseEnabled(bool enabled) { }
	public static void setSessionReportsOnPauseEnabled(bool enabled) { }

	public static void logEventWithParameters(string eventName, System.Collections.Generic.Dictionary<string, string> parameters, bool isTimed)
	{
		EngineHost.deviceLog.Add("flurry " + eventName + " " + string.Join(", ", System.Linq.Enumerable.Select(parameters, p => p.Key + "=" + p.Value)));
	}
}
