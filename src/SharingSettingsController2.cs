/*
 * Runs a sharing-settings screen. Awake finds the profile, middleware and browse models on tagged
 * objects, creates the screen, and connects its buttons and the models' events to handlers. Clicks
 * become requests to the models or navigation messages broadcast to the scene scripts, and the
 * models' events then write the resulting state back onto the buttons. The option list stays
 * hidden until both models report ready, and OnDestroy drops the subscriptions and the screen.
 */
using UnityEngine;

public class SharingSettingsController2 : MonoBehaviour
{
	private SharingSettingsScreen screen;
	private MiddlewareStatusModel middlewareStatusModel;
	private MyProfileModel myProfileModel;
	private GameObject sceneScripts;
	private GameObject globalScripts;
	private BrowseModel browseModel;

	void Awake()
	{
		// Both tags must match objects holding these components, or the lookups below throw before
		// anything is subscribed.
		sceneScripts = GameObject.FindWithTag("Scene Scripts");
		globalScripts = GameObject.FindWithTag("Global Scripts");
		middlewareStatusModel = globalScripts.GetComponent<MiddlewareStatusModel>();
		myProfileModel = sceneScripts.GetComponentInChildren<MyProfileModel>();
		browseModel = sceneScripts.GetComponent<BrowseModel>();
		browseModel.OnDeepLinking += OnDeepLink;

		screen = UICamera.mainCamera.Create<SharingSettingsScreen>(Prefabtory.instance.settings.sharingSettingsScreen);
		// The screen starts from the current model values; if their data has not arrived yet, the
		// list starts hidden and the data handlers reveal it later.
		screen.Initialize(ModelIsReady(), myProfileModel.isPublic, middlewareStatusModel.publishEvleniaActions);

		UIEventListener.Get(screen.backButton.gameObject).onClick += HandleBackClick;
		UIEventListener.Get(screen.closeButton.gameObject).onClick += HandleCloseClick;
		UIEventListener.Get(screen.publicButton.gameObject).onClick += HandlePublicClick;
		UIEventListener.Get(screen.facebookPermissionButton.gameObject).onClick += HandleFacebookPermissionClick;
		middlewareStatusModel.OnMiddlewareStatus += HandleMiddlewareStatus;
		middlewareStatusModel.OnPublishPermissionStatus += HandlePublishPermissionStatus;
		myProfileModel.OnUpdatePrivacySucceeded += HandleUpdatePrivacy;
		myProfileModel.OnBioData += HandleBioDataReceive;
	}

	void OnDestroy()
	{
		// The deep-link handler is always removed, but the model handlers are removed only when
		// the screen exists.
		browseModel.OnDeepLinking -= OnDeepLink;
		if (screen != null)
		{
		Destroy(screen.gameObject);
		middlewareStatusModel.OnMiddlewareStatus -= HandleMiddlewareStatus;
		middlewareStatusModel.OnPublishPermissionStatus -= HandlePublishPermissionStatus;
		myProfileModel.OnUpdatePrivacySucceeded -= HandleUpdatePrivacy;
		myProfileModel.OnBioData -= HandleBioDataReceive;
		}
	}

	private bool ModelIsReady()
	{
		return myProfileModel.AboutReady && middlewareStatusModel.isModelReady;
	}

	private void HandleBackClick(GameObject go)
	{
		sceneScripts.BroadcastMessage("IntentWindowNavBack");
	}

	private void OnDeepLink()
	{
		HandleCloseClick(null);
	}

	private void HandleCloseClick(GameObject go)
	{
		sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
	}

	private void HandlePublicClick(GameObject go)
	{
		// Going from public to private needs confirmation in a modal dialog, while going to public
		// is requested at once.
		if (myProfileModel.isPublic)
		{
			ModalDialogController.DialogData dialogData = new ModalDialogController.DialogData();
			dialogData.message = Localization.instance.Get("Confirm Privacy Change Message");
			dialogData.buttons = new string[] { Localization.instance.Get("Cancel Private"), Localization.instance.Get("Confirm Private") };
			dialogData.onCloseDialog += HandleMakePrivateConfirmationClose;
			GameObject.FindWithTag("Scene Scripts").GetComponent<ModalDialogController>().Enqueue(dialogData);
		}
		else
		{
			// The button is not toggled here; it follows the model once OnUpdatePrivacySucceeded
			// calls HandleUpdatePrivacy.
			myProfileModel.UpdateMyPrivacySetting(!myProfileModel.isPublic);
		}
	}

	private void HandleFacebookPermissionClick(GameObject go)
	{
		// A disabled button ignores clicks. Otherwise the requested setting is the opposite of
		// what the button shows, and HandlePublishPermissionStatus syncs the button afterwards.
		if(!screen.facebookPermissionButton.isButtonEnabled)
		{
			return;
		}
		middlewareStatusModel.UpdatePublishToFacebookStatus(!screen.facebookPermissionButton.isButtonActive);
	}

	private void HandlePublishPermissionStatus()
	{
		screen.facebookPermissionButton.isButtonActive = middlewareStatusModel.publishEvleniaActions;
	}

	private void HandleUpdatePrivacy()
	{
		screen.publicButton.isButtonActive = myProfileModel.isPublic;
		EvleniaPrefs.instance.allowFollowMe = myProfileModel.isPublic;
	}

	private void HandleMakePrivateConfirmationClose(int buttonIndex)
	{
		// Index 1 is the second button, "Confirm Private"; index 0 or any other value leaves
		// privacy unchanged.
		if (buttonIndex == 1)
		{
			myProfileModel.UpdateMyPrivacySetting(!myProfileModel.isPublic);
		}
	}

	private void HandleBioDataReceive()
	{
		// Each data handler rechecks readiness because either model can finish last. If bio data
		// arrives before the middleware status, this does nothing, and HandleMiddlewareStatus
		// shows the list later.
		bool showScreen = ModelIsReady();
		if (showScreen)
		{
			screen.optionList.gameObject.SetActive(true);
			screen.publicButton.isButtonActive = myProfileModel.isPublic;
			EvleniaPrefs.instance.allowFollowMe = myProfileModel.isPublic;
		}
	}

	private void HandleMiddlewareStatus()
	{
		bool showScreen = ModelIsReady();
		if (showScreen)
		{
			screen.optionList.gameObject.SetActive(true);
			screen.facebookPermissionButton.isButtonActive = middlewareStatusModel.publishEvleniaActions;
		}
	}
}
