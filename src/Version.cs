using UnityEngine;

/// <summary>
/// Holds the app version string on the "Global Scripts" object; set in the inspector.
/// </summary>
public class Version : MonoBehaviour {
	public string version = "0";
}
