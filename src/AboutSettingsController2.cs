/*
 * Builds the about screen from a prefab, fills its text label and routes each of its four buttons
 * to a message broadcast on the "Scene Scripts" object, where navigation and page launching are
 * handled. A deep link from the browse model acts like the close button. Awake subscribes to the
 * deep-link event and OnDestroy removes that subscription.
 */
using UnityEngine;

public class AboutSettingsController2 : MonoBehaviour {

	private AboutSettingsScreen screen;
	private GameObject sceneScripts;
	private BrowseModel browseModel; 

	private void Awake() {
		sceneScripts = GameObject.FindWithTag("Scene Scripts");
		
		browseModel = sceneScripts.GetComponent<BrowseModel>();
		browseModel.OnDeepLinking += OnDeepLink;
		
		screen = UICamera.mainCamera.Create<AboutSettingsScreen>(Prefabtory.instance.settings.aboutSettingsScreen);
		screen.aboutEvleniaLabel.text = GlobalInitalizer.About();
		
		UIEventListener.Get(screen.backButton.gameObject).onClick += HandleBackClick;
		UIEventListener.Get(screen.closeButton.gameObject).onClick += HandleCloseClick;
		UIEventListener.Get(screen.privacyPolicyButton.gameObject).onClick += HandlePrivacyPolicyClick;
		UIEventListener.Get(screen.termsOfServiceButton.gameObject).onClick += HandleTermsOfServiceClick;
	}

	private void OnDestroy() {
		browseModel.OnDeepLinking -= OnDeepLink;

		// The screen is destroyed only in play mode, so teardown outside play leaves the screen
		// object alone.
		if(Application.isPlaying) {
			Destroy(screen.gameObject);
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

	private void HandlePrivacyPolicyClick(GameObject go) {
		sceneScripts.BroadcastMessage(Messages.LaunchPrivacyPolicy);
	}

	private void HandleTermsOfServiceClick(GameObject go) {
		sceneScripts.BroadcastMessage(Messages.LaunchTermsOfService);
	}
}
