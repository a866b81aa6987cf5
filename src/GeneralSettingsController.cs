/*
 * Builds the general settings screen, sets its two toggle buttons from stored prefs and maps six
 * buttons to actions. Each toggle flips a pref, shows the new value on its button and broadcasts a
 * message so scene objects apply it. Feedback and refresh only broadcast. Back, close and deep
 * links send navigation messages to the "Scene Scripts" object. OnDestroy unhooks the deep-link
 * event and destroys the screen if it still exists.
 */
using UnityEngine;

public class GeneralSettingsController : MonoBehaviour {
	
	private GeneralSettingsScreen generalSettingsScreen;
	private GameObject sceneScripts;
	private BrowseModel browseModel; 

	private void Awake() {
		sceneScripts = GameObject.FindWithTag("Scene Scripts");
		
		browseModel = sceneScripts.GetComponent<BrowseModel>();
		browseModel.OnDeepLinking += OnDeepLink;

		generalSettingsScreen = UICamera.mainCamera.Create<GeneralSettingsScreen>(Prefabtory.instance.settings.generalSettingsScreen);
		generalSettingsScreen.Initialize(EvleniaPrefs.instance.showTitlesInRotors, EvleniaPrefs.instance.carouselRotation);
		
		UIEventListener.Get(generalSettingsScreen.backButton.gameObject).onClick += HandleBackClick;
		UIEventListener.Get(generalSettingsScreen.closeButton.gameObject).onClick += HandleCloseClick;
		UIEventListener.Get(generalSettingsScreen.feedbackButton.gameObject).onClick += HandleFeedbackClick;
		UIEventListener.Get(generalSettingsScreen.refreshSceneButton.gameObject).onClick += HandleRefreshSceneClick;
		UIEventListener.Get(generalSettingsScreen.rotateRotorsButton.gameObject).onClick += HandleRotateRotorsClick;
		UIEventListener.Get(generalSettingsScreen.showTitlesButton.gameObject).onClick += HandleShowTitlesClick;
	}
	
	private void OnDestroy() {
		browseModel.OnDeepLinking -= OnDeepLink;

		if(generalSettingsScreen != null) {
			Destroy(generalSettingsScreen.gameObject);
		}
	}
	
	private void OnDeepLink() {
		HandleCloseClick(null);
	}
	
	private void HandleBackClick(GameObject go) {
		sceneScripts.BroadcastMessage("IntentWindowNavBack");
	}
	
	private void HandleCloseClick(GameObject go) {
		sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
	}

	private void HandleFeedbackClick(GameObject go) {
		sceneScripts.BroadcastMessage(Messages.LaunchFeedback);
	}
	
	private void HandleRefreshSceneClick(GameObject go) {
		sceneScripts.BroadcastMessage(Messages.RefreshScene);
	}
	
	private void HandleRotateRotorsClick(GameObject go) {
		// The pref is written first, so the button and the broadcast argument both read the new
		// value: a stored true becomes false, the button shows inactive and false is sent.
		EvleniaPrefs.instance.carouselRotation = !EvleniaPrefs.instance.carouselRotation;
		generalSettingsScreen.rotateRotorsButton.isButtonActive = EvleniaPrefs.instance.carouselRotation;
		sceneScripts.BroadcastMessage(Messages.EnableCarouselRotation, EvleniaPrefs.instance.carouselRotation);
	}
	
	private void HandleShowTitlesClick(GameObject go) {
		EvleniaPrefs.instance.showTitlesInRotors = !EvleniaPrefs.instance.showTitlesInRotors;
		generalSettingsScreen.showTitlesButton.isButtonActive = EvleniaPrefs.instance.showTitlesInRotors;
		// Unlike the rotation toggle, no value is sent; receivers must read showTitlesInRotors
		// from the prefs themselves.
		sceneScripts.BroadcastMessage(Messages.UpdateEntitySlideLabelsVisibility);
	}
}
