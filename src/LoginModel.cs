/*
 * Drives sign-in through either Facebook or Evlenia email login and reports progress through
 * events. Start subscribes to the Facebook component on the "Global Scripts" object, creates the
 * Evlenia auth client and resumes any cached session. Update then polls that client each frame for
 * a result or an error. Login paths here finish in PostLogin, which marks the user logged in and
 * fires NotifyLoginCompletedEvent. Each failure handled here clears the stored tokens through
 * ResetLogin.
 */
using UnityEngine;
using JsonFx.Json;
using Prime31;
using System;
using System.Collections.Generic;

public class LoginModel : MonoBehaviour {

	private EvleniaFacebook 			m_facebookAuth;
	private EvleniaAuth 				m_evleniaAuth;
	public  bool isLoggedIn { get{ return m_bLoggedIn; } }
	private bool 					m_bLoggedIn;
	/// <summary>
	/// Set while a cached Evlenia token is used without a fresh login, so the next auth error sends
	/// the user to LoginRequired instead of raising a login failure.
	/// </summary>
	private bool 				    isValidateCredentials = false;
	private	MiddlewareStatusModel	mMiddlewareStatus;

	public event Action 			NotifyLoginRequiredEvent;
	
	public event Action 			NotifyFacebookLoginAttempt;
	public event Action<string>		NotifyFacebookLoginFailedEvent;

	public event Action				NotifyEvleniaLoginAttempt;
	public event Action<EvleniaErrorCodes>	NotifyEvleniaLoginFailedEvent;
	
	public event Action				NotifyLoginCompletedEvent;
	
	public event Action 			NotifyPostPermissionEvent;
	
    private void Update()
    {
		// Relies on Start having created m_evleniaAuth; Unity calls Start before the first Update.
		List<string> loginResult = m_evleniaAuth.Dequeue();
		if(loginResult != null){
			// The first string of a result is the login response JSON.
			Login_Finished (loginResult[0]);
			PostLogin();
		}
		
		if (m_evleniaAuth.errorCode != EvleniaErrorCodes.NoError) {
			resetAuthToken ();
			
			if (isValidateCredentials) {
				LoginRequired ();
    			isValidateCredentials = false;
			} else {
				if (NotifyEvleniaLoginFailedEvent != null) {
			    	NotifyEvleniaLoginFailedEvent(m_evleniaAuth.errorCode);
				}
			}
			
			// Clearing the code makes sure each error is handled exactly once.
			m_evleniaAuth.errorCode = EvleniaErrorCodes.NoError;
		}
    }

	void Start()
	{
		m_bLoggedIn = false;
		isValidateCredentials = false;

		m_facebookAuth = GameObject.FindWithTag ("Global Scripts").GetComponent<EvleniaFacebook> ();
	    m_evleniaAuth		= new EvleniaAuth ();

		m_facebookAuth.NotifyFacebookLoginSucceededEvent += FacebookLoginSucceeded;
		m_facebookAuth.NotifyFacebookLoginFailedEvent += FacebookLoginFailed;

		m_facebookAuth.NotifyMwLoginFailedEvent += LoginRequired;
		
		m_facebookAuth.NotifyAuthWritePermissionSucceededEvent += FacebookWritePermissionSucceeded;
		m_facebookAuth.NotifyAuthWritePermissionFailedEvent += FacebookWritePermissionFailed;
		
		mMiddlewareStatus = GameObject.FindWithTag ("Global Scripts").GetComponent<MiddlewareStatusModel> ();
		
		cachedSession ();
	}
	
    private void OnDestroy()
    {
		// Unsubscribing keeps the Facebook component from calling handlers on this destroyed
		// object.
		if (m_facebookAuth != null) {
			m_facebookAuth.NotifyFacebookLoginSucceededEvent -= FacebookLoginSucceeded;
			m_facebookAuth.NotifyFacebookLoginFailedEvent -= FacebookLoginFailed;
			
			m_facebookAuth.NotifyMwLoginFailedEvent -= LoginRequired;
			
			m_facebookAuth.NotifyAuthWritePermissionSucceededEvent -= FacebookWritePermissionSucceeded;
			m_facebookAuth.NotifyAuthWritePermissionFailedEvent -= FacebookWritePermissionFailed;
    	}
    }
    
	public void FacebookLogin()
	{
		m_facebookAuth.login ();
 		
		if (NotifyFacebookLoginAttempt != null) {
    		NotifyFacebookLoginAttempt();
		}
	}

	public void EvleniaLogin( string email, string password )
	{
		// The email is saved before the login result is known, so it stays stored even if the
		// login fails.
		EvleniaPrefs.instance.userFvEmail = email;

		m_evleniaAuth.login( email, password );
		
		if (NotifyEvleniaLoginAttempt != null) {
    		NotifyEvleniaLoginAttempt();
		}
	}

	// Reset appropriate attributes and tokens.
	public void Logout()
	{
		resetAuthToken ();
		m_bLoggedIn = false;
	}

	// Check to see if cached login tokens exist
	private void cachedSession()
	{
    	Version v = GameObject.FindWithTag ("Global Scripts").GetComponent<Version> ();
    	       
    	// No stored version means a first run, so the current version is saved and the tokens are
    	// cleared.
    	if( string.IsNullOrEmpty(EvleniaPrefs.instance.EvleniaVersion)) {
        	EvleniaPrefs.instance.EvleniaVersion = v.version;
			Logout ();
    	}

		if (!string.IsNullOrEmpty (EvleniaPrefs.instance.userFvAuthToken)) {
			if (!string.IsNullOrEmpty (EvleniaPrefs.instance.userFbAuthToken)) { // Facebook and Evlenia tokens exist. Normal login.
				m_facebookAuth.accessToken = EvleniaPrefs.instance.userFbAuthToken;
				m_facebookAuth.evleniaMiddlewareLogin ();
			} else { // Only Evlenia token existed on disk.
				// The user is let in at once; the flag set next makes a later Evlenia auth error
				// send them back to the login screen.
				PostLogin ();
				isValidateCredentials = true;
			}
		} else { // No Evlenia token existed on disk.
			LoginRequired ();
		}
	}

	private void FacebookLoginSucceeded ( string json )
	{
		FbLogin_Finished (json);
    // With publishing on, PostLogin waits for the write-permission callback; either outcome of
    // that request still completes the login.
    if (EvleniaPrefs.instance.publishEvleniaPosts)
    {
      EvleniaLogger.instance.Log("Requesting FB publish permission.", false);
      if (NotifyPostPermissionEvent != null) NotifyPostPermissionEvent();
      m_facebookAuth.authWithWritePermission();
    }
    else
    {
      EvleniaLogger.instance.Log("Publish disposition is disabled... proceed to rotors.", false);
      PostLogin();
    }
	}

	private void LoginRequired ()
	{
		resetAuthToken ();

		NotifyLoginRequiredEvent.fire ();
	}
	
	private void FacebookLoginFailed ( string error )
	{
		resetAuthToken ();
		m_facebookAuth.logout ();
		
		NotifyFacebookLoginFailedEvent.fire( error );
	}
	
	private void resetAuthToken ()
	{
		GlobalInitalizer.ResetLogin ();
	}
	
	private void Login_Finished ( string jsonResult )
	{
		RotorData.Login_Data login = JsonReader.Deserialize<RotorData.Login_Data> ( jsonResult );
		// The Evlenia response carries an array, and only the first item's token is stored.
		EvleniaPrefs.instance.userFvAuthToken = login.data [0].authToken;
	}
	
	private void FbLogin_Finished ( string jsonResult )
	{
		RotorData.FbLogin_Data login = JsonReader.Deserialize<RotorData.FbLogin_Data> ( jsonResult );
		// The Facebook login reply has a single data object, and its authToken becomes the stored
		// Evlenia token.
		EvleniaPrefs.instance.userFvAuthToken = login.data.authToken;
	}
			
	private void PostLogin ()
	{
		m_bLoggedIn = true;
		
		NotifyLoginCompletedEvent.fire ();
	}
	
	private void FacebookWritePermissionSucceeded ()
	{
		EvleniaPrefs.instance.userFBWritePermission = true;
		
		PostLogin();
	}
	
	private void FacebookWritePermissionFailed ( string error )
	{
		EvleniaLogger.instance.Log(error, false);

		if ( mMiddlewareStatus != null ) {
			EvleniaLogger.instance.Log("Disabled publish disposition.", false);
			// A refused permission only turns off publishing to Facebook; the login still
			// completes below.
			mMiddlewareStatus.UpdatePublishToFacebookStatus(false);
		} else {
			EvleniaLogger.instance.Log("Ooops, MiddlewareStatusModel reference is NULL!", false);
		}

		PostLogin();
	}
	
	// Signup is a state that's handled by the login scene
	// but is more of a two-step way to get to the real app
	// so that we don't have to pass info between scenes
	// after signup
	public void NotifySignupComplete() {
		// Fires completion without PostLogin, so isLoggedIn keeps its current value.
		NotifyLoginCompletedEvent.fire ();
	}
}
