/*
 * Runs user sign-up and reports the outcome through events. RegisterUser passes the credentials to
 * a registration request created in Awake and starts it. Update then checks that request once per
 * frame. If the request returns a response, Update reads its first entry, stores the auth token in
 * the shared prefs and raises the success event. A parse exception, or any event-queue string the
 * request exposes, raises the failure event instead. The completed event fires only when a caller
 * invokes NotifyRegistrationComplete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OnBoardingModel : MonoBehaviour
{ 

	#region events
		public event Action OnUserRegistrationCompleted;
		public 	event Action OnUserRegistrationSucceeded;
		public 	event Action<string> OnUserRegistrationFailed;
	#endregion

	#region Variables

	private EvleniaApiRegister m_userRegistration;	
	
	#endregion

	#region MonoBehaviours

	
	void Awake () 
	{
		m_userRegistration = new EvleniaApiRegister ();
	}

	void Update()
	{
		
		List<string> response = m_userRegistration != null ? m_userRegistration.Dequeue() : null;
		
		if(response != null)
		{	
			try 
			{
				// A malformed response or missing data throws here, is logged, and is reported as a
				// failure.
				OnBoardingData.SignUpResponse loginResponse = SafeJson.SafeJson<OnBoardingData.SignUpResponse>.Deserialize(response[0]);
				EvleniaPrefs.instance.userFvAuthToken = loginResponse.data.authToken;
				
				if (OnUserRegistrationSucceeded != null)
					OnUserRegistrationSucceeded();
				
			}
			catch(Exception e) 
			{
				EvleniaLogger.instance.Log(e.ToString(), false);
				if (OnUserRegistrationFailed != null)
					OnUserRegistrationFailed(e.Message);
			}
		}
		
		string eventQueue = m_userRegistration != null ? m_userRegistration.EventQueue : null;
		if (eventQueue != null)
		{
			if (OnUserRegistrationFailed != null) 
				OnUserRegistrationFailed(eventQueue);
		}
	}

	#endregion

	#region Events handlers

	public void RegisterUser(string email,string password,string screenName)
	{
		// Awake must have run first. Initialize is called before run so the request carries these
		// credentials.
		m_userRegistration.initialize (email, password, screenName);
		m_userRegistration.run ();

	}

	public void NotifyRegistrationComplete()
	{
        if (OnUserRegistrationCompleted != null)
            OnUserRegistrationCompleted();		
		
	}

	#endregion
}
