/*
 * Sends analytics events to Flurry and echoes them to EvleniaLogger. Awake picks the Flurry app id
 * by build type, starts the session, enables session reports on close and pause, and then
 * initialises the HasOffers tracker. Each static track method fills a string dictionary of
 * parameters and passes it to LogEvent. LogEvent forwards the dictionary to Flurry and writes a
 * readable line to the log. The launch, ratings and share methods also send a named HasOffers
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {
	/// <summary>
	/// Set once in Awake and passed to startSession.
	/// </summary>
	private string flurryAppId;
	
	void OnApplicationPause(bool pause) {
	}
	
	void OnApplicationQuit() {
	}
	
	void Awake() {
		// QA builds use the staging id. Every other build type uses the production id.
		if(Build.Instance.type == Build.BuildTypes.QA)
		{
			flurryAppId= "YOUR_FLURRY_STAGING_APP_ID";
		}
		else
		{
			flurryAppId= "YOUR_FLURRY_APP_ID";
		}
		
		// The session is started before session reporting is enabled for close and pause.
		FlurryBinding.startSession(flurryAppId);
		FlurryBinding.setSessionReportsOnCloseEnabled(true);
		FlurryBinding.setSessionReportsOnPauseEnabled(true);
		
		HasOffersBinding.initTracker();
	}
	
	/// <summary>
	/// Logs, for example, "Details: entity-type=movie  entity-uri=x  " after handing the same
	/// dictionary to Flurry.
	/// </summary>
	private static void LogEvent(string eventName, Dictionary<string, string> eventParams)
	{
		FlurryBinding.logEventWithParameters(eventName, eventParams, false);
		EvleniaLogger.instance.Log(eventName + ": " + dumpDictionary(eventParams), true);
	}
	
	public static void trackDetailsEvent(string entityType, string entityUri) {
		// Dictionary.Add throws on a duplicate key. Each method therefore adds distinct literal
		// keys, while null values are still accepted.
		Dictionary<string, string> eventParams = new Dictionary<string,string>();
		eventParams.Add("entity-type", entityType);
		eventParams.Add("entity-uri", entityUri);
		LogEvent("Details", eventParams);
	}
	
	/// <summary>
	/// A null argument logs nothing and sends no HasOffers event. action_id is converted to text,
	/// and "scheme" is added only when url_app is present.
	/// </summary>
	public static void trackLaunchEvent(EntityActionData.ServiceAction serviceActionData) {
		if(serviceActionData != null) {
			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			eventParams.Add("provider", serviceActionData.service_filter_id);
			eventParams.Add("action-name", serviceActionData.action_name);
			eventParams.Add("action-id", serviceActionData.action_id.ToString());
			if (serviceActionData.url_app != null) {
				eventParams.Add("scheme", serviceActionData.url_app.scheme);
			}
			LogEvent("Launch Action", eventParams);
			
			trackHasOfferEventByName("Stream");
		}
	}
	
	/// <summary>
	/// userid defaults to "me". The target key is left out entirely when target is null.
	/// </summary>
	public static void trackChannelEvent(string actionType, string target, string userid = "me") {
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("action-type", actionType);
		if(target != null) {
			eventParams.Add("target", target);
		}
		eventParams.Add("userid", userid);
		
		LogEvent("Channel Detail", eventParams);
	}
	
	/// <summary>
	/// The filter key is omitted when filter is null, so the event carries only the title.
	/// </summary>
	public static void trackMarqueeEvent(string title, string filter) {
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("title", title);
		if (filter != null) {
			eventParams.Add("filter", filter);
		}
		LogEvent("Marquee", eventParams);
	}
	
	public static void trackPivotDetailEvent(string detailPane, string pivotType, string entityUri) {
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("detail-pane-source", detailPane);
		eventParams.Add("pivot-to-entity-type", pivotType);
		eventParams.Add("pivot-to-entity-uri", entityUri);
		LogEvent("Pivot Details", eventParams);
	}
	
	public static void trackRatingsEvent(string entityUri, string entityType, string rating) {
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("entity-uri", entityUri);
		eventParams.Add("entity-type", entityType);
		eventParams.Add("rating", rating);
		LogEvent("Ratings", eventParams);
		
		trackHasOfferEventByName("Rate");
	}
	
	/// <summary>
	/// A null entityUri leaves out the entity-uri key, but the HasOffers "Share" event is still
	/// sent.
	/// </summary>
	public static void trackShareEvent(string svcType, string entityUri) {
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("service-type", svcType);
		if (entityUri != null) {
			eventParams.Add("entity-uri", entityUri);
		}
		LogEvent("Share", eventParams);
		
		trackHasOfferEventByName("Share");
	}
	
	public static void trackViewAction(string entityType, string providerId) {
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("entity-type", entityType);
		eventParams.Add("provider-id", providerId);
		LogEvent("View Action", eventParams);
	}
	
	public static void trackSettingsAction(string settingsType) {
		Dictionary<string,string> eventParams = new Dictionary<string, string>();
		eventParams.Add("settings-type", settingsType);
		LogEvent("Settings", eventParams);
	}
	
	public static void trackMyProfileCategoryAction(string category, string tab, string mediaType) {
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("category-type", category);
		eventParams.Add("category-tab", tab);
		eventParams.Add("category-filter", mediaType);
		LogEvent("My Profile", eventParams);
	}
	
	public static void trackFacebookLoginAction(string category) {
		Dictionary<string,string> eventParams = new Dictionary<string,string>();
		eventParams.Add("event-type", category);
		LogEvent("Facebook Login", eventParams);
	}
	
	public static void trackFeedbackAction() {
		Dictionary<string,string> eventParams = new Dictionary<string, string>();
		eventParams.Add("event-type", "feedback clicked");
		LogEvent("Feedback", eventParams);
	}
	
	public static void trackLanreniaProfileCategoryAction(string category, string tab, string mediaType) {
		Dictionary<string,string> eventParams = new Dictionary<string,string>();
		eventParams.Add("category-type", category);
		eventParams.Add("category-tab", tab);
		eventParams.Add("category-filter", mediaType);
		LogEvent("Lanrenia Profile", eventParams);
	}
	
	/// <summary>
	/// This overload always uses the tab "evlenia".
	/// </summary>
	public static void trackNonLanreniaProfileCategoryAction(string category, string mediaType) {
		trackNonLanreniaProfileCategoryAction(category, "evlenia", mediaType);
	}
	
	public static void trackNonLanreniaProfileCategoryAction(string category, string tab, string mediaType) {
		Dictionary<string,string> eventParams = new Dictionary<string,string>();
		eventParams.Add("category-type", category);
		eventParams.Add("category-tab", tab);
		eventParams.Add("category-filter", mediaType);
		LogEvent("Friend Profile", eventParams);
	}
	
	public static void trackFollowAction(string followAction, string entityType) {
		Dictionary<string,string> eventParams = new Dictionary<string,string>();
		eventParams.Add("action", followAction);
		eventParams.Add("entity-type", entityType);
		LogEvent("Follow", eventParams);
	}

	public static void trackPrivacyAction(string privacyAction, string entityType) {
		Dictionary<string,string> eventParams = new Dictionary<string,string>();
		eventParams.Add("action", privacyAction);
		eventParams.Add("entity-type", entityType);
	}

	/// <summary>
	/// Null names are ignored. HasOffersBinding itself acts only on the iPhone player.
	/// </summary>
	public static void trackHasOfferEventByName(string name) {
		if (name != null) {
			HasOffersBinding.trackEventByName(name);
		}
	}
	
	/// <summary>
	/// Writes each pair as "key=value" followed by two spaces, in the dictionary's enumeration
	/// order. An empty dictionary yields an empty string.
	/// </summary>
	private static string dumpDictionary<TKey, TValue>(Dictionary<TKey, TValue> items) {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (KeyValuePair<TKey, TValue> item in items) {
			sb.AppendFormat("{0}={1}  ", item.Key, item.Value);
		}
		return sb.ToString();
	}
	
	/// <summary>
	/// Kindle store builds use the Kindle ids and every other store uses the Android ids. Within
	/// each, QA picks the staging id.
	/// </summary>
	private static string getAndroidFlurryAppId() {
		string appId;
		if(Build.Instance.appStore == Build.AppStore.KINDLE) {
			appId = (Build.Instance.type == Build.BuildTypes.QA) ? "YOUR_KINDLE_FLURRY_STAGING_APP_ID" : "YOUR_KINDLE_FLURRY_APP_ID";
		} else {
			appId = (Build.Instance.type == Build.BuildTypes.QA) ? "YOUR_ANDROID_FLURRY_STAGING_APP_ID" : "YOUR_ANDROID_FLURRY_APP_ID";
		}
		return appId;
	}
}
