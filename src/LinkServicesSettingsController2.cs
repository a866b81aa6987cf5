/*
 * Shows the Facebook and Netflix linking screen and keeps it in step with a global middleware
 * status model. Clicks broadcast link or unlink messages or ask the model to change the publish
 * permission, and the model's events update buttons and section visibility. The Facebook linked
 * state at opening is recorded, at once if the model is ready or else on its first status event.
 * If that state differs on leaving, a scene refresh is requested before going back or closing.
 */
using UnityEngine;

public class LinkServicesSettingsController2 : MonoBehaviour {
	private LinkServicesSettingsScreen screen;
	private MiddlewareStatusModel middlewareStatusModel;
	private GameObject sceneScripts;
	private BrowseModel browseModel; 
	/// <summary>
	/// Facebook linked state when the screen opened or when the model first became ready; compared
	/// on back and close.
	/// </summary>
	private bool startingFacebookLinkedState;
	
	private void Awake() {
		sceneScripts = GameObject.FindWithTag("Scene Scripts");
		middlewareStatusModel = GameObject.FindWithTag("Global Scripts").GetComponent<MiddlewareStatusModel>();
		
		browseModel = sceneScripts.GetComponent<BrowseModel>();
		browseModel.OnDeepLinking += OnDeepLink;

		screen = UICamera.mainCamera.Create<LinkServicesSettingsScreen>(Prefabtory.instance.settings.linkServicesSettingsScreen);
		// The last argument keeps both service sections hidden until the model is ready.
		screen.Initialize(middlewareStatusModel.facebookLinked, middlewareStatusModel.publishEvleniaActions, 
		                  middlewareStatusModel.netflixLinked, middlewareStatusModel.isModelReady);
		if(middlewareStatusModel.isModelReady) {
			startingFacebookLinkedState = middlewareStatusModel.facebookLinked;
		}
		else {
			// Until the model is ready its facebookLinked is not used as the starting state; the
			// handler records it once and unsubscribes itself.
			middlewareStatusModel.OnMiddlewareStatus += SetStartingFacebookLinkedState;
		}
		
		UIEventListener.Get(screen.backButton.gameObject).onClick += HandleBackClick;
		UIEventListener.Get(screen.closeButton.gameObject).onClick += HandleCloseClick;
		UIEventListener.Get(screen.facebookButton.gameObject).onClick += HandleFacebookClick;
		UIEventListener.Get(screen.facebookPermissionButton.gameObject).onClick += HandleFacebookPermissionClick;
		UIEventListener.Get(screen.netflixButton.gameObject).onClick += HandleNetflixClick;

		middlewareStatusModel.OnServiceStatusChanged += HandleServiceStatusChanged;
		middlewareStatusModel.OnMiddlewareStatus += HandleMiddlewareStatusReady;
		middlewareStatusModel.OnPublishPermissionStatus += HandlePublishPermissionStatus;
	}
	
	private void OnDestroy() {
		browseModel.OnDeepLinking -= OnDeepLink;

		if(screen != null) {
			Destroy(screen.gameObject);
		}
		// Model events are removed whether or not the screen still exists, and the starting-state
		// handler is removed here as well in case the model never became ready.
		middlewareStatusModel.OnServiceStatusChanged -= HandleServiceStatusChanged;
		middlewareStatusModel.OnMiddlewareStatus -= HandleMiddlewareStatusReady;
		middlewareStatusModel.OnPublishPermissionStatus -= HandlePublishPermissionStatus;
		middlewareStatusModel.OnMiddlewareStatus -= SetStartingFacebookLinkedState;
	}
	
	private void UpdateButtonStates() {
		// Active means not linked, so the button offers linking. A service that is still
		// processing has its button disabled.
		screen.facebookButton.isButtonActive = !middlewareStatusModel.facebookLinked;
		screen.facebookButton.isButtonEnabled = !middlewareStatusModel.facebookProcessing;
		screen.netflixButton.isButtonActive = !middlewareStatusModel.netflixLinked;
		screen.netflixButton.isButtonEnabled = !middlewareStatusModel.netflixProcessing;
	}
	
	private void HandleBackClick(GameObject go) {
		// The readiness check avoids comparing against a starting state never recorded. Example:
		// opened unlinked, now linked, so a refresh is broadcast before going back.
		if(middlewareStatusModel.isModelReady && startingFacebookLinkedState != middlewareStatusModel.facebookLinked) {
			sceneScripts.BroadcastMessage(Messages.RefreshSceneOnSettingsClosed);
		}
		sceneScripts.BroadcastMessage("IntentWindowNavBack");
	}
	
	private void OnDeepLink() {
		HandleCloseClick(null);
	}
	
	private void HandleCloseClick(GameObject go) {
		if(middlewareStatusModel.isModelReady && startingFacebookLinkedState != middlewareStatusModel.facebookLinked) {
			sceneScripts.BroadcastMessage(Messages.RefreshSceneOnSettingsClosed);
		}
		sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
	}
	
	private void HandleFacebookClick(GameObject go) {
		// Any other status makes the click do nothing.
		if(middlewareStatusModel.facebookStatus == MiddlewareStatusModel.ServiceStatus.Unlinked) {
			sceneScripts.BroadcastMessage(Messages.LinkFacebook);
		}
		else if(middlewareStatusModel.facebookStatus == MiddlewareStatusModel.ServiceStatus.Linked) {
			sceneScripts.BroadcastMessage(Messages.UnlinkFacebook);
		}
	}
	
	private void HandleFacebookPermissionClick(GameObject go) {
		if(! screen.facebookPermissionButton.isButtonEnabled) { return; }
		// Requests the opposite of what the button shows; the button itself is changed only by
		// HandlePublishPermissionStatus, not here.
		middlewareStatusModel.UpdatePublishToFacebookStatus(!screen.facebookPermissionButton.isButtonActive);
	}
	
	private void HandleNetflixClick(GameObject go) {
		if(middlewareStatusModel.netflixStatus == MiddlewareStatusModel.ServiceStatus.Unlinked) {
			sceneScripts.BroadcastMessage(Messages.LinkNetflix);
		}
		else if(middlewareStatusModel.netflixStatus == MiddlewareStatusModel.ServiceStatus.Linked) {
			sceneScripts.BroadcastMessage(Messages.UnlinkNetflix);
		}
	}
	
	/// <summary>
	/// Service and error are ignored; any change refreshes both services' buttons.
	/// </summary>
	private void HandleServiceStatusChanged(string service, MiddlewareStatusModel.ServiceStatus status, string error) {
		UpdateButtonStates();
	}
	
	/// <summary>
	/// Shows or hides both sections by the model's current readiness each time it reports status.
	/// </summary>
	private void HandleMiddlewareStatusReady() {
		screen.facebookContentContainer.SetActive(middlewareStatusModel.isModelReady);
		screen.netflixContentContainer.SetActive(middlewareStatusModel.isModelReady);
	}
	
	private void HandlePublishPermissionStatus() {
		screen.facebookPermissionButton.isButtonActive = middlewareStatusModel.publishEvleniaActions;
	}
	
	private void SetStartingFacebookLinkedState() {
		middlewareStatusModel.OnMiddlewareStatus -= SetStartingFacebookLinkedState;
		startingFacebookLinkedState = middlewareStatusModel.facebookLinked;
	}
}
