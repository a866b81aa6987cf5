/*
 * Holds the about screen's widgets, assigned on the prefab, for the controller to hook up and
 * fill.
 */
using UnityEngine;

public class AboutSettingsScreen : MonoBehaviour {
	public EvleniaButton privacyPolicyButton;
	public EvleniaButton termsOfServiceButton;
	public UILabel aboutEvleniaLabel;
	public EvleniaButton closeButton;
	public EvleniaButton backButton;
}
