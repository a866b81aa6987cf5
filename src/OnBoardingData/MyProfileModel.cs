/*
 * Holds the profile model for the signed-in user ("me"): it adds bio, screen-name, password and
 * privacy updates and user preference reads and writes to the base profile model. Public methods
 * fill in and run request objects. Update polls each request every frame with Dequeue and passes
 * each response to its process method, which raises the matching event. A non-NoError code on the
 * bio, password, screen-name or privacy request raises the failed event once and is then reset.
 * Privacy changes are applied and reported before the request goes out, and are rolled back if the
 * request fails.
 */
using System;
using System.Collections.Generic;
using LanreniaProfile;
using SafeJson;
using JsonFx.Json;

using ChannelDataNS;
using OnBoardingData;

public class MyProfileModel : LanreniaProfileBaseModel
{
	public event Action OnUpdateBioSucceeded;
	public event Action OnUpdateBioFailed;
	/// <summary>
	/// Each update request object is created once in Awake and reused for every call.
	/// </summary>
	private EvleniaApiLanreniaProfileUpdate m_updateBio;

	public event Action OnUpdatePasswordSucceeded;
	public event Action OnUpdatePasswordFailed;
	private EvleniaApiLanreniaPasswordUpdate m_updatePassword;

	public event Action OnUpdateScreenNameSucceeded;
	public event Action OnUpdateScreenNameFailed;
	private EvleniaApiLanreniaScreenNameUpdate m_updateScreenName;

	public event Action OnUpdatePrivacySucceeded;
	public event Action OnUpdatePrivacyFailed;
	private EvleniaApiLanreniaPrivacyUpdate m_updatePrivacy;
	/// <summary>
	/// The isPublic value from before the latest UpdateMyPrivacySetting call, restored if that
	/// request reports an error.
	/// </summary>
	private bool isPublicBeforeUpdate;

	/// <summary>
	/// Raised with the preference name and its value, or null when the response lacks that key.
	/// </summary>
	public event Action<string,object> OnRequestUserPrefSucceeded;
    private EvleniaApiPrefs m_getPrefs;
    private EvleniaApiPrefsUpsert m_savePrefs;

	protected override void Awake()
	{
		base.Awake();

		// Set after base.Awake, so any base-class request that reads m_lanreniaUri inside Awake
		// would not see "me" yet.
		this.m_lanreniaUri = "me";

		this.m_updateBio = new EvleniaApiLanreniaProfileUpdate();
		this.m_updateScreenName = new EvleniaApiLanreniaScreenNameUpdate();
		this.m_updatePassword = new EvleniaApiLanreniaPasswordUpdate();
		this.m_updatePrivacy = new EvleniaApiLanreniaPrivacyUpdate();
		
		//User Preferences
        this.m_getPrefs = new EvleniaApiPrefs();
        this.m_savePrefs = new EvleniaApiPrefsUpsert();
	}
	
	/// <summary>
	/// Runs the base model's polling first, then checks each request in a fixed order. Each Dequeue
	/// returns null when no response is waiting, and otherwise returns a list whose first item is
	/// the response JSON.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		List<string> singleRequestData;
		
		// my profile things ------------
		singleRequestData = this.m_updateBio.Dequeue();
		if( singleRequestData != null )
			this.processUpdateBio( singleRequestData[0] );
		
		// An error fires the failed event once, and the code is then reset to NoError so the next
		// frame does not report it again.
		if( this.m_updateBio.errorCode != EvleniaErrorCodes.NoError )
		{
			if( this.OnUpdateBioFailed != null )
				this.OnUpdateBioFailed();
			this.m_updateBio.errorCode = EvleniaErrorCodes.NoError;
		}
		
		singleRequestData = this.m_updatePassword.Dequeue();
		if( singleRequestData != null )
			this.processUpdatePassword( singleRequestData[0] );
		
		if( this.m_updatePassword.errorCode != EvleniaErrorCodes.NoError )
		{
			if( this.OnUpdatePasswordFailed != null )
				this.OnUpdatePasswordFailed();
			this.m_updatePassword.errorCode = EvleniaErrorCodes.NoError;
		}
		
		singleRequestData = this.m_updateScreenName.Dequeue();
		if( singleRequestData != null )
			this.processUpdateScreenName( singleRequestData[0] );
		
		if( this.m_updateScreenName.errorCode != EvleniaErrorCodes.NoError )
		{
			if( this.OnUpdateScreenNameFailed != null )
				this.OnUpdateScreenNameFailed();
			this.m_updateScreenName.errorCode = EvleniaErrorCodes.NoError;
		}
		
		singleRequestData = this.m_updatePrivacy.Dequeue();
		if( singleRequestData != null )
			this.processUpdatePrivacy( singleRequestData[0] );
		
		// A failed privacy request puts back the value that the optimistic update replaced.
		if( this.m_updatePrivacy.errorCode != EvleniaErrorCodes.NoError )
		{
			this.isPublic = this.isPublicBeforeUpdate;
			if( this.OnUpdatePrivacyFailed != null )
				this.OnUpdatePrivacyFailed();
			this.m_updatePrivacy.errorCode = EvleniaErrorCodes.NoError;
		}
		
		// Preference results carry a second item, the requested preference name, which
		// processPrefs uses to pick out the value.
		singleRequestData = this.m_getPrefs.Dequeue();
		if( singleRequestData != null )
			this.processPrefs( singleRequestData[0], singleRequestData[1] );
		
		singleRequestData = this.m_savePrefs.Dequeue();
		if( singleRequestData != null )
			this.processPrefsUpsert( singleRequestData[0] );
	}
	
	
	
	/// <summary>
	/// The parsed response is not checked. Any response that arrives counts as success.
	/// </summary>
	private void processUpdateBio( string json )
	{
		LanreniaResponse responseData = SafeJson<LanreniaResponse>.Deserialize( json );
		
		// Reloads the profile so AboutLanreniaData shows the new bio.
		this.RequestMyProfile();
		
		if( this.OnUpdateBioSucceeded != null )
			this.OnUpdateBioSucceeded();
	}
	
	private void processUpdatePassword( string json )
	{
		LanreniaResponse responseData = SafeJson<LanreniaResponse>.Deserialize( json );
		
		if( this.OnUpdatePasswordSucceeded != null )
			this.OnUpdatePasswordSucceeded();
	}
	
	private void processUpdateScreenName( string json )
	{
		LanreniaResponse responseData = SafeJson<LanreniaResponse>.Deserialize( json );
		
		// Reloads the profile so the new screen name appears in AboutLanreniaData.
		this.RequestMyProfile();
		
		if( this.OnUpdateScreenNameSucceeded != null )
			this.OnUpdateScreenNameSucceeded();
	}
	
	/// <summary>
	/// Takes isPublic from the server response before checking the status code. A parse or access
	/// failure is logged and raises neither event.
	/// </summary>
	private void processUpdatePrivacy( string json )
	{
		try{
			LanreniaResponse responseData = SafeJson<LanreniaResponse>.Deserialize( json );
			this.isPublic = responseData.data.is_public;

			if(responseData.status.code == 200)
			{
				if(this.OnUpdatePrivacySucceeded != null) this.OnUpdatePrivacySucceeded();
			}
			else
			{
				if(this.OnUpdatePrivacyFailed != null) this.OnUpdatePrivacyFailed();
			}
		}
		catch( Exception e )
		{
			EvleniaLogger.instance.Log( e.ToString(), false );
		}
	}
	
	/// <summary>
	/// Reads the response as a dictionary. Only a status code of 200 raises
	/// OnRequestUserPrefSucceeded, with the value stored under prefKey in "data", or null when that
	/// key is absent.
	/// </summary>
	private void processPrefs( string json, string prefKey )
	{
		JsonReader reader = new JsonReader(json);
		Dictionary<string, object> jsonDictionary = reader.Deserialize<Dictionary<string, object>>();
		var dataDictionary = jsonDictionary["data"] as Dictionary<string, object>;
		var statusDictionary = jsonDictionary["status"] as Dictionary<string, object>;
		
		if ((int)statusDictionary["code"] == 200) {
			if(dataDictionary.ContainsKey(prefKey))
			{
				OnRequestUserPrefSucceeded(prefKey,dataDictionary[prefKey]);
			}
			else
			{
				OnRequestUserPrefSucceeded(prefKey,null);
			}
		}
	}
	
	private void processPrefsUpsert( string json )
	{
		
	}
	
	class Prefs
	{
		public Status status;
	}
	
	/// <summary>
	/// Inside MyProfileModel, this nested Status takes precedence over OnBoardingData.Status, so
	/// the Status field of Prefs refers to this type.
	/// </summary>
	public class Status
	{
		public string message;
		public int code;
	}
	
	
	/// <summary>
	/// All of these request helpers pass m_lanreniaUri, which Awake sets to "me".
	/// </summary>
	public void RequestMyProfile()
	{
		this.ProfilePage( this.m_lanreniaUri );
	}
	
	public void RequestMyFollowingList()
	{
		this.FollowingList( this.m_lanreniaUri );
	}
	
	public void RequestMyFollowerList()
	{
		this.FollowerList( this.m_lanreniaUri );
	}
	
	public void RequestSimilarLanrenia()
	{
		this.RequestSimilarLanrenia( this.m_lanreniaUri );
	}
	
	/// <summary>
	/// Fills in the request object and then runs it. The response is picked up later by Update.
	/// </summary>
	public void UpdateMyBio( string aboutMe )
	{
		this.m_updateBio.init(aboutMe);
		this.m_updateBio.run();
	}

	public void UpdateMyScreenName( string screenName )
	{
		this.m_updateScreenName.init(screenName);
		this.m_updateScreenName.run();
	}
	
	public void UpdateMyPassword( string newPwd, string oldPwd )
	{
		// The account email is read from EvleniaPrefs at call time and sent with both the new and
		// the old password.
		this.m_updatePassword.init(EvleniaPrefs.instance.userFvEmail, newPwd, oldPwd);
		this.m_updatePassword.run();
	}
	
	public void UpdateMyPrivacySetting( bool makePublic )
	{
		// Applies the new setting and reports success before the request is sent.
		// processUpdatePrivacy later corrects isPublic from the response, and a failed request
		// restores the value kept here.
		this.isPublicBeforeUpdate = this.isPublic;
		this.isPublic = makePublic;
		
		if(this.OnUpdatePrivacySucceeded != null)
			this.OnUpdatePrivacySucceeded();
		
		this.m_updatePrivacy.init(makePublic);
		this.m_updatePrivacy.run(); 
	}

	
	public void RequestUserPref(string userPrefName)
	{
        m_getPrefs.init(userPrefName);
        m_getPrefs.run();
	}
	
	/// <summary>
	/// Two overloads send either a string or a bool value. No event is raised for the result.
	/// </summary>
	public void SetUserPref(string userPrefName, string userPrefValue)
	{
        m_savePrefs.save(userPrefName,userPrefValue);
	}
	
	public void SetUserPref(string userPrefName, bool userPrefValue)
	{
        m_savePrefs.save(userPrefName,userPrefValue);
	}
}


namespace OnBoardingData
{
	/// <summary>
	/// Data shape for a sign-up response: a status, the new user's id with an auth token, and a
	/// message.
	/// </summary>
	public class SignUpResponse
	{
		public Status status;
		public SignUpData data;
		public string message;
	}

	public class Status
	{
		public string message;
		public int code;
	}

	public class SignUpData
	{
		public long users_id;
		public string authToken;
	}

}
