/*
 * Holds the general settings buttons. Initialize sets the two toggles' active state from the given
 * values and leaves the other buttons untouched.
 */
using UnityEngine;

public class GeneralSettingsScreen : MonoBehaviour {
	public EvleniaButton showTitlesButton;
	public EvleniaButton rotateRotorsButton;
	public EvleniaButton feedbackButton;
	public EvleniaButton refreshSceneButton;
	public EvleniaButton closeButton;
	public EvleniaButton backButton;
	
	public void Initialize(bool showTitles, bool rotateRotors) {
		showTitlesButton.isButtonActive = showTitles;
		rotateRotorsButton.isButtonActive = rotateRotors;
	}
}
