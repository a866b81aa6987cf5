/*
 * Tracks the link status of two external services, the unacknowledged alert count and settings
 * from a middleware status request. RefreshMiddleStatus starts the request. Update polls it and
 * the unlink request each frame. It rebuilds both statuses from the response, stores the image
 * path, may clear the image cache or send the user back to login, and raises events. Link and
 * unlink calls set a Linking or Unlinking state first. That state ends when the login components
 * found in Awake call back or the unlink response arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MiddlewareStatusModel : MonoBehaviour 
{
	public enum ServiceStatus {
		Linked,
		Linking,
		Unlinked,
		Unlinking,
		NoConnection
	}

	public const string NETFLIX = "netflix";
	public const string FACEBOOK = "facebook";

	public event Action OnMiddlewareStatus;
	public event Action<string, ServiceStatus, string> OnServiceStatusChanged;
	public event Action OnAlertCountChanged;
	public event Action OnPublishPermissionStatus;

	public bool isModelReady { get; private set; }

	// Service Statuses
	public ServiceStatus facebookStatus { get; private set; }
	/// <summary>
	/// Unlinking still counts as linked until the unlink response confirms it.
	/// </summary>
	public bool facebookLinked {
		get { return (facebookStatus == ServiceStatus.Linked || facebookStatus == ServiceStatus.Unlinking); }
	}
	public bool facebookProcessing {
		get { return (facebookStatus == ServiceStatus.Linking || facebookStatus == ServiceStatus.Unlinking); }
	}

	public ServiceStatus netflixStatus { get; private set; }
	public bool netflixLinked {
		get { return (netflixStatus == ServiceStatus.Linked || netflixStatus == ServiceStatus.Unlinking); }
	}
	public bool netflixProcessing {
		get { return (netflixStatus == ServiceStatus.Linking || netflixStatus == ServiceStatus.Unlinking); }
	}

	public bool publishEvleniaActions {
		get { return EvleniaPrefs.instance.publishEvleniaPosts; }
	}

	public int unacknowledgedAlerts {
		get { return m_unacknowledgedAlerts; }
	}


	/// <summary>
	/// Holds the service named by the latest unlink call. Update reads it to tell which status an
	/// unlink response changes.
	/// </summary>
	string m_unlinkThisService;

	EvleniaFacebook m_facebook;
	NetflixModel m_netflix;

	EvleniaApiStatus m_mwStatus;
	EvleniaApiUnlinkServices m_unlinkServices;

	int m_unacknowledgedAlerts;

	/// <summary>
	/// The request objects are made here so that Update and the public calls can use them from the
	/// first frame.
	/// </summary>
	void Awake () 
	{
		isModelReady = false;
		m_mwStatus = new EvleniaApiStatus ();
		m_unlinkServices = new EvleniaApiUnlinkServices ();

		// Both EvleniaFacebook and NetflixModel must sit on the object tagged "Global Scripts", or
		// Awake fails with a null reference.
		m_facebook = GameObject.FindWithTag ("Global Scripts").GetComponent <EvleniaFacebook> ();
		// These handlers are removed in OnDestroy. Any handler added here needs a matching removal
		// there.
		m_facebook.NotifyFacebookLoginSucceededEvent += LinkToFacebookSucceeded;
		m_facebook.NotifyFacebookLoginFailedEvent += LinkToFacebookFailed;
		m_facebook.NotifyAuthWritePermissionSucceededEvent += FacebookWritePermissionSucceeded;
		m_facebook.NotifyAuthWritePermissionFailedEvent += FacebookWritePermissionFailed;

		m_netflix = GameObject.FindWithTag("Global Scripts").GetComponent<NetflixModel>();
		m_netflix.NotifyNetflixLinkSucceededEvent += LinkToNetflixSucceeded;
		m_netflix.NotifyNetflixLinkFailedEvent += LinkToNetflixFailed;
	}

	void OnDestroy () 
	{
		m_facebook.NotifyFacebookLoginSucceededEvent -= LinkToFacebookSucceeded;
		m_facebook.NotifyFacebookLoginFailedEvent -= LinkToFacebookFailed;
		m_facebook.NotifyAuthWritePermissionSucceededEvent -= FacebookWritePermissionSucceeded;
		m_facebook.NotifyAuthWritePermissionFailedEvent -= FacebookWritePermissionFailed;
		m_netflix.NotifyNetflixLinkSucceededEvent -= LinkToNetflixSucceeded;
		m_netflix.NotifyNetflixLinkFailedEvent -= LinkToNetflixFailed;
	}

	void Update ()
	{
		// Reads the status response only if one is waiting this frame.
		List<string> mwResults = (m_mwStatus == null ? null : m_mwStatus.Dequeue ());
		if (mwResults != null) {
			// Both statuses are reset before parsing. A service missing from the response stays
			// Unlinked. If parsing throws, both statuses stay Unlinked and isModelReady keeps its
			// old value.
			facebookStatus = ServiceStatus.Unlinked;
			netflixStatus = ServiceStatus.Unlinked;

			EvleniaLogger.instance.Log(mwResults[0], true);

			try {
				MiddlewareStatusData.MWStatusResponse apiResponse = SafeJson.SafeJson<MiddlewareStatusData.MWStatusResponse>.Deserialize (mwResults [0]);

				if (apiResponse.data.services.Facebook != null){
					// Codes 4 and 5 map to Linked. Any other code maps to Unlinked.
					facebookStatus = (apiResponse.data.services.Facebook.code == 4 || apiResponse.data.services.Facebook.code == 5) ? ServiceStatus.Linked : ServiceStatus.Unlinked;
				}
				if (apiResponse.data.services.Netflix != null){
					netflixStatus = (apiResponse.data.services.Netflix.code == 4 || apiResponse.data.services.Netflix.code == 5) ? ServiceStatus.Linked : ServiceStatus.Unlinked;
				}

				isModelReady = true;

				EvleniaPrefs.instance.serviceImagesPath = apiResponse.data.service_images;

				// The image cache is cleared only when the response's cover art version is greater
				// than the stored one.
				if (apiResponse.data.cover_art_version > EvleniaPrefs.instance.coverArtVersion) {
					ImageManager.instance.ClearImageCache ();
				}

				//Logging back in is not allowed until the middleware has
				//time to settle down and knows if we're linked to the social services or not.
				if (!string.IsNullOrEmpty(EvleniaPrefs.instance.userFbAuthToken) && facebookStatus == ServiceStatus.Unlinked) {
					// The window is 10 seconds after the last login. Example: with a login at time
					// t, an Unlinked status at t+5 only logs, while one at t+11 resets the login
					// and loads the login scene.
					long lastLogin = EvleniaPrefs.instance.lastLoginTimestamp.AddSeconds(10).Ticks;
					if (DateTime.Now.Ticks > lastLogin){
						EvleniaLogger.instance.Log("MW indicates the FB token has expired, so let's have the user re-login.", true);
						GlobalInitalizer.ResetLogin();
						Application.LoadLevel("Evlenia Login");
					}else{
						EvleniaLogger.instance.Log("Oops, MW rejected FB token. Let MW settle down for 10 seconds before accepting FB statuts.", false);
					}
				}

				// The event fires only when the count changes. Example: 3 then 3 raises nothing,
				// and 3 then 5 raises OnAlertCountChanged.
				int previousAlertCount = m_unacknowledgedAlerts;
				m_unacknowledgedAlerts = apiResponse.data.alerts;
				if (previousAlertCount != m_unacknowledgedAlerts && OnAlertCountChanged != null) {
					OnAlertCountChanged();
				}

				if (OnMiddlewareStatus != null) {
					OnMiddlewareStatus();
				}

			} catch (Exception e) {
				EvleniaLogger.instance.Log (e.ToString (), false);
			}
		}

		List<string> unlinkResults = (m_unlinkServices == null ? null : m_unlinkServices.Dequeue ());
		if (unlinkResults != null) {
			EvleniaLogger.instance.Log("Unlink response: " + unlinkResults[0], false);
			try {

				MiddlewareStatusData.UnlinkResponse apiResponse = SafeJson.SafeJson<MiddlewareStatusData.UnlinkResponse>.Deserialize(unlinkResults [0]);

				// FB unlink is succesfull when REST API response code is 6
				if (m_unlinkThisService.Equals(FACEBOOK) && apiResponse.code == 6){
					facebookStatus = ServiceStatus.Unlinked;
				}

				// Netflix unlink is succesfull when REST API response code is 6
				if (m_unlinkThisService.Equals(NETFLIX) && apiResponse.code == 6){
					netflixStatus = ServiceStatus.Unlinked;
				}

				// Once the response parses, the event reports Unlinked whatever the code was. Only
				// the stored status depends on the code.
				if (OnServiceStatusChanged != null) {
					OnServiceStatusChanged(m_unlinkThisService, ServiceStatus.Unlinked, string.Empty);
				}

			} catch (Exception e ){
				EvleniaLogger.instance.Log (e.ToString (), false);
			}
		}

	}

	public void RefreshMiddleStatus ()
	{
		m_mwStatus.init ();
		m_mwStatus.run ();
	}

	public string GetPathToServiceImage (string serviceId, string imageType)
	{
		// The image path comes from the status response, so no path exists before the first status
		// response arrives.
		if (isModelReady == false) {
			Debug.LogException (new Exception ("Cannot get path to service images until the middleware status API response arrives."));
			return string.Empty;
		}
			
		// Colons in the id become dashes. Example: serviceId "a:b" with imageType "icon" gives
		// "<serviceImagesPath>/a-b/icon.png".
		return string.Format ("{0}/{1}/{2}.png",EvleniaPrefs.instance.serviceImagesPath,  serviceId.Replace(":", "-"), imageType);
	}

	public void LinkNetflix ()
	{
		m_netflix.authorize();
		// netflixStatus is set only when OnServiceStatusChanged has subscribers. With none, the
		// stored status does not change. The other link and unlink handlers follow the same
		// pattern.
		if (OnServiceStatusChanged != null){
			netflixStatus = ServiceStatus.Linking;
			OnServiceStatusChanged(NETFLIX, ServiceStatus.Linking, string.Empty);
		}
	}

	void LinkToNetflixSucceeded()
	{
		if (OnServiceStatusChanged != null){
			netflixStatus = ServiceStatus.Linked;
			OnServiceStatusChanged(NETFLIX, ServiceStatus.Linked, string.Empty);
		}
	}

	void LinkToNetflixFailed(string msg)
	{
		// A failed link clears the stored user id before the status is reported.
		EvleniaPrefs.instance.netflixUserId = string.Empty;
		if (OnServiceStatusChanged != null){
			netflixStatus = ServiceStatus.Unlinked;
			OnServiceStatusChanged(NETFLIX, ServiceStatus.Unlinked, msg);
		}
	}
		
	public void UnLinkNetflix ()
	{
		EvleniaPrefs.instance.netflixUserId = string.Empty;
		// The service name is stored before the request runs, so the response handler in Update
		// knows which status to change.
		m_unlinkThisService = NETFLIX;
		m_unlinkServices.init (m_unlinkThisService);
		m_unlinkServices.run ();

		if (OnServiceStatusChanged != null) {
			netflixStatus = ServiceStatus.Unlinking;
			OnServiceStatusChanged(NETFLIX, ServiceStatus.Unlinking, string.Empty);
		}
	}

	public void LinkFacebook ()
	{
		m_facebook.login ();

		if (OnServiceStatusChanged != null){
			facebookStatus = ServiceStatus.Linking;
			OnServiceStatusChanged(FACEBOOK, ServiceStatus.Linking, string.Empty);
		}
	}

	public void LinkToFacebookSucceeded (string msg)
	{
		try {
			RotorData.FbLogin_Data apiResponse = SafeJson.SafeJson<RotorData.FbLogin_Data>.Deserialize(msg);
			EvleniaPrefs.instance.userFvAuthToken = apiResponse.data.authToken;

			if (OnServiceStatusChanged != null) {
				facebookStatus = ServiceStatus.Linked;
				OnServiceStatusChanged(FACEBOOK, ServiceStatus.Linked, string.Empty);
			}

		} catch (Exception e) {
			EvleniaLogger.instance.Log (e.ToString (), false);
		}
	}

	public void LinkToFacebookFailed (string msg)
	{
		EvleniaPrefs.instance.userFbAuthToken = string.Empty;
		if (OnServiceStatusChanged != null){
			facebookStatus = ServiceStatus.Unlinked;
			OnServiceStatusChanged(FACEBOOK, ServiceStatus.Unlinked, msg);
		}
	}

	public void UnLinkFacebook ()
	{
		EvleniaLogger.instance.Log ("Unlink Facebook.",false);
		EvleniaPrefs.instance.userFbAuthToken = string.Empty;
		m_unlinkThisService = FACEBOOK;
		m_unlinkServices.init (m_unlinkThisService);
		m_unlinkServices.run ();

		if (OnServiceStatusChanged != null) {
			facebookStatus = ServiceStatus.Unlinking;
			OnServiceStatusChanged(FACEBOOK, ServiceStatus.Unlinking, string.Empty);
		}
		// Write permission is cleared after the unlink starts, together with the token cleared
		// above.
		EvleniaPrefs.instance.userFBWritePermission = false;
	}

	public void UpdatePublishToFacebookStatus (bool enableFacebookPost)
	{
		// The preference is saved and listeners are told before the login calls below run.
		EvleniaPrefs.instance.publishEvleniaPosts = enableFacebookPost;
		if (OnPublishPermissionStatus != null) {
			OnPublishPermissionStatus();
		}

		// When enabling, write permission is requested only if a token exists. Otherwise a
		// middleware login is done instead. When disabling, the write-permission flag is cleared
		// and the middleware login runs again.
		if (EvleniaPrefs.instance.publishEvleniaPosts) {
			//request FB write permission
			if (!string.IsNullOrEmpty(EvleniaPrefs.instance.userFbAuthToken)){
				m_facebook.authWithWritePermission();
			}else{
				m_facebook.evleniaMiddlewareLogin();
			}
		} else {
			EvleniaPrefs.instance.userFBWritePermission = false;
			m_facebook.evleniaMiddlewareLogin ();
		}
	}

	void FacebookWritePermissionSucceeded () {
		// Logs in to the middleware again once the new permission is granted, then notifies
		// listeners.
		m_facebook.evleniaMiddlewareLogin();

		if (OnPublishPermissionStatus != null) {
			OnPublishPermissionStatus();
		}
	}

	void FacebookWritePermissionFailed (string error) {
		EvleniaLogger.instance.Log(error, false);
	}

}
