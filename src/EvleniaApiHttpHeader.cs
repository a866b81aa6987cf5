/*
 * Holds one lazily built, shared set of header values and connection settings for API requests.
 * The first read of instance takes the version from the Version component on the object tagged
 * "Global Scripts", records device info, and picks the host and scheme. Later reads return the
 * same object until Reset clears it. Cookie reads the auth token from EvleniaPrefs on each access,
 * so it tracks the stored token.
 */
using System;
using UnityEngine;


public class EvleniaApiHttpHeader {

	#region singleton implementation
	private string m_deviceType;

	// protected ctor supresses generation of a default public constructor
	protected EvleniaApiHttpHeader() {
	}


	private static EvleniaApiHttpHeader _instance = null;
	public static EvleniaApiHttpHeader instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new EvleniaApiHttpHeader();

				// read custom properties from the Main object
				Version version = GameObject.FindGameObjectWithTag("Global Scripts").
					GetComponent<Version> ();
				_instance.OSVersion = version.version;

				SytarixUtils sytarixUtils = new SytarixUtils ();
				_instance.m_deviceType = sytarixUtils.getSystemInfo ();

				// Production builds use a fixed host; every other build type takes the host from
				// EvleniaPrefs.
				_instance.HostName = (Build.Instance.type == Build.BuildTypes.PROD) ? "www.evlenia.example" 
					: EvleniaPrefs.instance.apiHostName; 

				_instance.ProtocolScheme = "https://";

				// non-production hosts are reached over plain http
				if (Application.isEditor || !_instance.HostName.Contains ("evlenia.example")) 
				{
					_instance.ProtocolScheme = "http://";
				}
			}
			return _instance;
		}
	}
	#endregion

	/// <summary>
	/// Clearing the cached instance makes the next read of instance rebuild every value, including
	/// host and scheme.
	/// </summary>
	public void Reset() {
		_instance = null;
	}

	public string UserAgent {
		get {
			if(Application.isEditor && PlayerPrefs.HasKey("Editor User Agent"))
				return PlayerPrefs.GetString("Editor User Agent");
			
			return  
				string.Format("EvleniaU/{0} ({1}; CFNetwork/ Darwin/13.0.0)", 
						OSVersion, SystemInfo.deviceModel);
		}	
	}


	public string HostName { get; private set; }

	public string ProtocolScheme { get; private set; }
	
	public string Cookie {
		get {
			return "authToken=" + EvleniaPrefs.instance.userFvAuthToken;
		}
	}
	
	public string Accept {
		get {
			return "application/evlenia+json";
		}
	}
	
	public string ContentType {
		get {
			return "application/json";
		}
	}
	
	public string OSVersion { get; private set; }
}
