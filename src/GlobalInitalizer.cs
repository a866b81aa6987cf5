/*
 * Static helpers shared across scenes. ResetLogin clears the stored Facebook and Evlenia tokens,
 * the write permission flag and the API header, and both scene-exit helpers call it first. The
 * build-type checks and About read the Build singleton. About also needs an object tagged "Global
 * Scripts" that carries a Version component.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GlobalInitalizer : MonoBehaviour {

	public static void UnloadCylaNex() {
		ResetLogin();
	}
	
	public static void LoadLoginScene() {
		ResetLogin();
		Application.LoadLevel("Evlenia Login");
	}

	public static void ResetLogin() {
		EvleniaPrefs.instance.userFbAuthToken = string.Empty;
		EvleniaPrefs.instance.userFvAuthToken = string.Empty;
		EvleniaPrefs.instance.userFBWritePermission = false;
		EvleniaApiHttpHeader.instance.Reset();
	}

	public static bool IsDevBuild() {
		return Build.Instance.type == Build.BuildTypes.DEV;
	}
	
	public static bool IsQaBuild() {
		return Build.Instance.type == Build.BuildTypes.QA;
	}
	
	public static bool IsProdBuild() {
		return Build.Instance.type == Build.BuildTypes.PROD;
	}

	public static void UnloadUnusedResources() {
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Except is a set difference that also drops duplicates, so {a, a, b} minus {b} gives [a].
	/// </summary>
	public static List<string> ExclusionList(IEnumerable<string> List1, IEnumerable<string> List2 ) {
		return List1.Except(List2).ToList();
	}
	
	public static string About() {
		string building_appstore = string.Empty;
		if (Build.Instance.appStore == Build.AppStore.GOOGLE_PLAY) {
			building_appstore = "g";
		} else if (Build.Instance.appStore == Build.AppStore.KINDLE) {
			building_appstore = "k";
		} else if (Build.Instance.appStore == Build.AppStore.IOS) {
			building_appstore = "i";
		}
		if (Build.Instance.type == Build.BuildTypes.MINION) {
			building_appstore += "m";
		}

		// Example: a Google Play MINION build with BuildString 45 adds "gm (b45)" after the
		// version number, while PROD builds add no build suffix.
		string building_build = (Build.Instance.type == Build.BuildTypes.PROD) ?  string.Empty : string.Format (" (b{0})", Build.Instance.BuildString);
		
		Version gs_version = GameObject.FindWithTag ("Global Scripts").GetComponent<Version> ();
		return Localization.instance.Get("Version") + " " + gs_version.version + building_appstore + building_build + "\n" + EvleniaApiHttpHeader.instance.HostName;
	}
}
