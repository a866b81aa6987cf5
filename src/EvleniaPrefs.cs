/*
 * Wraps PlayerPrefs with typed properties on a single shared instance that is created on first
 * access. Strings default to "" unless a default is given. Booleans are stored as ints, 1 or 0,
 * and any nonzero value reads true. The login time is stored as a tick-count string. Setters write
 * through to PlayerPrefs and never call Save here.
 */
using System;
using UnityEngine;

/// <summary>
/// Persisted user settings and session values, each kept in PlayerPrefs under its own name.
/// </summary>
public class EvleniaPrefs {

	private static EvleniaPrefs _instance;

	public static EvleniaPrefs instance {
		get {
			if (_instance == null) {
				_instance = new EvleniaPrefs();
			}
			return _instance;
		}
	}

	public string userFbAuthToken { get { return GetString("userFbAuthToken"); } set { PlayerPrefs.SetString("userFbAuthToken", value); } }
	public string userFvAuthToken { get { return GetString("userFvAuthToken"); } set { PlayerPrefs.SetString("userFvAuthToken", value); } }
	public string userFvEmail { get { return GetString("userFvEmail"); } set { PlayerPrefs.SetString("userFvEmail", value); } }
	/// <summary>
	/// When no host has been stored, the getter returns a built-in default host name.
	/// </summary>
	public string apiHostName { get { return GetString("apiHostName", "www.evlenia.example"); } set { PlayerPrefs.SetString("apiHostName", value); } }
	public string EvleniaVersion { get { return GetString("EvleniaVersion"); } set { PlayerPrefs.SetString("EvleniaVersion", value); } }
	public string serviceImagesPath { get { return GetString("serviceImagesPath"); } set { PlayerPrefs.SetString("serviceImagesPath", value); } }
	public string netflixUserId { get { return GetString("netflixUserId"); } set { PlayerPrefs.SetString("netflixUserId", value); } }
	public string notificationDeviceId { get { return GetString("notificationDeviceId"); } set { PlayerPrefs.SetString("notificationDeviceId", value); } }
	public string deepLinking { get { return GetString("deepLinking"); } set { PlayerPrefs.SetString("deepLinking", value); } }
	public string lastSelectedPreset { get { return GetString("lastSelectedPreset"); } set { PlayerPrefs.SetString("lastSelectedPreset", value); } }
	public string lastSelectedFilterItem { get { return GetString("lastSelectedFilterItem"); } set { PlayerPrefs.SetString("lastSelectedFilterItem", value); } }

	public bool userFBWritePermission { get { return GetBool("userFBWritePermission", false); } set { SetBool("userFBWritePermission", value); } }
	public bool publishEvleniaPosts { get { return GetBool("publishEvleniaPosts", false); } set { SetBool("publishEvleniaPosts", value); } }
	public bool showTitlesInRotors { get { return GetBool("showTitlesInRotors", true); } set { SetBool("showTitlesInRotors", value); } }
	public bool carouselRotation { get { return GetBool("carouselRotation", true); } set { SetBool("carouselRotation", value); } }
	public bool allowFollowMe { get { return GetBool("allowFollowMe", true); } set { SetBool("allowFollowMe", value); } }
	public bool showOnlyMyServices { get { return GetBool("showOnlyMyServices", false); } set { SetBool("showOnlyMyServices", value); } }

	public int visibleMediaType { get { return PlayerPrefs.GetInt("visibleMediaType", 0); } set { PlayerPrefs.SetInt("visibleMediaType", value); } }
	/// <summary>
	/// coverArtVersion has no setter here, so it is only ever read and defaults to 0.
	/// </summary>
	public int coverArtVersion { get { return PlayerPrefs.GetInt("coverArtVersion", 0); } }

	public DateTime lastLoginTimestamp {
		// An unset value reads "0", which gives a DateTime of 0 ticks. A stored string that is not
		// a number makes long.Parse throw.
		get { return new DateTime(long.Parse(GetString("lastLoginTimestamp", "0"))); }
		set { PlayerPrefs.SetString("lastLoginTimestamp", value.Ticks.ToString()); }
	}

	private static string GetString(string key, string defaultValue = "") {
		return PlayerPrefs.GetString(key, defaultValue);
	}

	private static bool GetBool(string key, bool defaultValue) {
		// Only 0 reads false, so a stored 2 still reads true.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	private static void SetBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
