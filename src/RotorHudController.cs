/*
 * Runs the rotor heads-up display. Awake subscribes to events from the profile, browse,
 * service-filter and middleware-status models, and OnDestroy removes those subscriptions. Start
 * instantiates the HUD prefab under rotorHudParent, wires its buttons and requests filter and
 * profile data. Group and search request events turn a loading spinner on and off. When the
 * current preset and filter come back with no groups, ShowNoContentMessage spawns one placeholder
 * prefab and anchors it below the rotor above the film rotors. Update shows the return-to-top
 * button based on camera height and sets the filter button's visibility once the models are ready.
 */
using UnityEngine;

public class RotorHudController : MonoBehaviour {

	[System.Serializable]
	public class Prefabs {
		public RotorHud rotorHudPrefab;
		public NoContentLinkFacebook noContentLinkFacebookPrefab;
		public NoContentGenericText noContentGenericTextPrefab;
		public NoContentChannels noContentChannelsMarqueePrefab;
	}
	
	
	public ScreenController screenController;
	public MyProfileModel myProfileModel;
	public BrowseModel browseModel;
	public RotorCameraManager cameraManager;
	
	/// <summary>
	/// Compared each frame with cameraManager.CurrentCameraTopY. With a threshold of -5 and a
	/// camera top of -8, the return-to-top button is shown; at -3 it is hidden.
	/// </summary>
	public float showReturnToTopButtonThreshold;
	public float returnToTopSpeed;
	
	public Transform rotorHudParent;
	public RotorStackController rotorStackController;
	
	/// <summary>
	/// Created in Start rather than by serialization, so it is null during Awake and for any model
	/// event raised before Start; some handlers check for that and return early.
	/// </summary>
	[System.NonSerialized]
	public RotorHud rotorHud;

	public GameObject marqueeHeader;

	/// <summary>
	/// UpdateRotorHudVisibility hides the whole HUD when either flag is set, but the no-content
	/// message follows only isDetailsScreenActive.
	/// </summary>
	private bool isDetailsScreenActive;
	private bool isSettingsScreenActive;
	
	public Prefabs prefabs;

	private ServiceFilterModel serviceFilterModel;
	private MiddlewareStatusModel middlewareStatusModel;
	
	/// <summary>
	/// Holds at most one placeholder at a time, because ShowNoContentMessage destroys the previous
	/// one before creating another. Once Unity has destroyed the object, the null checks on this
	/// field treat it as absent.
	/// </summary>
	private NoContentMessage currentNoContentMessage;
	private NoContentLinkFacebook noContentLinkFacebookObject = null;
	private NoContentGenericText noContentGenericText = null;

	/// <summary>
	/// Records the spinner state even while rotorHud is null, so Start can apply the latest
	/// requested state after creating the HUD.
	/// </summary>
	private bool isLoadingSpinnerVisible;
	
	/// <summary>
	/// Last seen screen size. LateUpdate compares it with Screen.width and Screen.height to detect
	/// a resize.
	/// </summary>
	private int knownScreenWidth;
	private int knownScreenHeight;
	
	private GameObject sceneScripts;
	private GameObject globalScripts;

	/// <summary>
	/// Set once Update has applied the filter button visibility from model data; OnDestroy resets
	/// it.
	/// </summary>
	private bool isFilterButtonPositionInitialized = false;

	/// <summary>
	/// Height the message takes up in 3D plus a 0.2 margin, so a heightIn3d of 1.5 gives 1.7;
	/// returns 0 when there is no message.
	/// </summary>
	public float noContentMessage3DHeight {
		get
		{
			if (currentNoContentMessage == null)
				return 0;
			return ( currentNoContentMessage.heightIn3d + 0.2f );			
		}
	}

	/// <summary>
	/// Finds the shared models on the tagged script objects and subscribes here rather than in
	/// Start, so events raised before Start are not missed.
	/// </summary>
	private void Awake() {

		globalScripts = GameObject.FindWithTag( "Global Scripts" );
		sceneScripts = GameObject.FindWithTag( "Scene Scripts" );
		
		serviceFilterModel = globalScripts.GetComponent<ServiceFilterModel>();
		middlewareStatusModel = globalScripts.GetComponent<MiddlewareStatusModel>();
		
		myProfileModel.OnBioData += HandleMyProfileDataReceived;
		myProfileModel.OnBioDataFailed += HandleMyProfileDataFailed;
		
		browseModel.OnSelectedPresetChanged += HandleSelectedPresetChanged;
		
		browseModel.OnGroupRequestBegin += HandleGroupRequestBegin;
		browseModel.OnGroupRequestComplete += HandleGroupRequestComplete;
		browseModel.OnSelectedFilterChanged += HandleSelectedFilterChanged;
		browseModel.OnSearchRequestBegin += HandleSearchRequestBegin;
		browseModel.OnSearchRequestComplete += HandleSearchRequestComplete;

		serviceFilterModel.OnVisibleMediaTypeChange += HandleVisibleMediaTypeChange;
		serviceFilterModel.OnVisibleServiceTypeChange += HandleVisibleServiceTypeChange;
		serviceFilterModel.OnServicesChange += HandleServicesChange;
        
		middlewareStatusModel.OnAlertCountChanged += middlewareStatusModel_OnMiddlewareStatus;
		middlewareStatusModel.OnServiceStatusChanged += HandleServiceStatusChanged;
		middlewareStatusModel.OnPublishPermissionStatus += HandlePublishPermissionStatusChanged;
		
		// Seeds the known size so the first LateUpdate does not mistake the startup size for a
		// resize.
		knownScreenWidth = Screen.width;
		knownScreenHeight = Screen.height;
		
	}
	
	/// <summary>
	/// Builds the HUD, then replays state that may have changed before it existed: the alert count,
	/// HUD visibility and the spinner flag. The profile and settings buttons start hidden and
	/// appear only when profile data arrives. The data requests are made last, after every handler
	/// is wired.
	/// </summary>
	private void Start() {
		
		// A message spawned before Start gets its ResizeEventHandler marked dirty via MakeDirty.
		if (currentNoContentMessage != null) {
			ResizeEventHandler resizer = currentNoContentMessage.GetComponent<ResizeEventHandler>();
			if (resizer != null) { resizer.MakeDirty(); }
		}
		
		// NGUITools.AddChild instantiates the prefab as a child of rotorHudParent; the RotorHud
		// component is taken from that new instance.
		rotorHud = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.rotorHudPrefab.gameObject ).GetComponent<RotorHud>();
		UIEventListener.Get(rotorHud.returnToTopButton.gameObject).onClick += HandleReturnToTopButtonClick;
		UIEventListener.Get(rotorHud.searchButton.gameObject).onClick += HandleSearchButtonClick;
		UIEventListener.Get(rotorHud.settingsButton.gameObject).onClick += HandleSettingsButtonClick;
		UIEventListener.Get( rotorHud.profileButton.gameObject ).onClick += HandleProfileButtonClick;
		UIEventListener.Get( rotorHud.alertsButton.gameObject ).onClick += HandleAlertsButtonClick;
		
		// Called directly because any alert-count event that arrived before this point returned
		// early with no HUD to update.
		middlewareStatusModel_OnMiddlewareStatus();
		UpdateRotorHudVisibility();
		
		rotorHud.searchField.onSubmit += HandleSearchFieldSubmit;
		rotorHud.profileButton.gameObject.SetActive( false );
		rotorHud.settingsButton.gameObject.SetActive( false );

		UIEventListener.Get( rotorHud.filterButton.gameObject ).onPress += HandleFilterButtonPress;
		
		// Applies whatever the group and search handlers recorded before the HUD existed.
		if( isLoadingSpinnerVisible )
			ShowRotorLoadingSpinner();
		else
			HideRotorLoadingSpinner();
			
		serviceFilterModel.RequestServiceFilterData();
		myProfileModel.RequestMyProfile();
		// Starts inactive; Update activates it, and measures it at that moment, once the camera
		// passes the threshold.
		rotorHud.returnToTopButton.gameObject.SetActive( false );
		
	}
    /// <summary>
    /// Removes every model handler that Awake added, so the models keep no references to this
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        myProfileModel.OnBioData -= HandleMyProfileDataReceived;
        myProfileModel.OnBioDataFailed -= HandleMyProfileDataFailed;

        browseModel.OnSelectedPresetChanged -= HandleSelectedPresetChanged;

        browseModel.OnGroupRequestBegin -= HandleGroupRequestBegin;
        browseModel.OnGroupRequestComplete -= HandleGroupRequestComplete;
        browseModel.OnSelectedFilterChanged -= HandleSelectedFilterChanged;
        browseModel.OnSearchRequestBegin -= HandleSearchRequestBegin;
        browseModel.OnSearchRequestComplete -= HandleSearchRequestComplete;

        serviceFilterModel.OnVisibleMediaTypeChange -= HandleVisibleMediaTypeChange;
        serviceFilterModel.OnVisibleServiceTypeChange -= HandleVisibleServiceTypeChange;
        serviceFilterModel.OnServicesChange -= HandleServicesChange;

        middlewareStatusModel.OnServiceStatusChanged -= HandleServiceStatusChanged;
        middlewareStatusModel.OnPublishPermissionStatus -= HandlePublishPermissionStatusChanged;
        middlewareStatusModel.OnAlertCountChanged -= middlewareStatusModel_OnMiddlewareStatus;

		isFilterButtonPositionInitialized = false;
    }

	private void Update() {

		// Waits until the service filter model is ready and presets exist, since
		// UpdateFilterButtonVisibility reads the selected preset data; after that this block runs
		// only once.
		if(!isFilterButtonPositionInitialized && serviceFilterModel.modelIsReady && browseModel.presets != null)
        {
			UpdateFilterButtonVisibility();
			isFilterButtonPositionInitialized = true;
        }
		
		if( cameraManager.CurrentCameraTopY < showReturnToTopButtonThreshold ) {
			
			// Measurement happens only when the button goes from inactive to active; later screen
			// resizes are handled by LateUpdate.
			if( rotorHud.returnToTopButton.gameObject.activeSelf == false ) {
				
				rotorHud.returnToTopButton.gameObject.SetActive( true );
				MeasureReturnToTopButton();
				
			}
			
			rotorHud.returnToTopButton.Show();
			
		} else {
			rotorHud.returnToTopButton.Hide();
		}


		
	}

	private void LateUpdate() {
		
		// After a size change the button is measured again one second later. Invoke calls the
		// method by its string name, so renaming MeasureReturnToTopButton would stop this call
		// without a compile error.
		if( knownScreenWidth != Screen.width || knownScreenHeight != Screen.height ) {
			Invoke( "MeasureReturnToTopButton", 1f );
			knownScreenWidth = Screen.width;
			knownScreenHeight = Screen.height;
		}
		
	}
	
	public string GetSearchFieldText() {
		// Trimmed so that leading or trailing spaces are not sent with the search request.
		return rotorHud.searchField.label.text.Trim();
	}

	/// <summary>
	/// No caller in this class; Unity's SendMessage and BroadcastMessage can reach private methods
	/// like this one by name.
	/// </summary>
	private void IntentShowDetailsScreen() {
		isDetailsScreenActive = true;
		UpdateRotorHudVisibility();
	}
	
	private void IntentHideDetailsScreen() {
		isDetailsScreenActive = false;
		UpdateRotorHudVisibility();
	}
	
	private void UpdateRotorHudVisibility() {
		// Returns before Start, when there is no HUD to toggle yet.
		if( rotorHud == null ) { return; }
		rotorHud.gameObject.SetActive( !isDetailsScreenActive && !isSettingsScreenActive );
		
		if( currentNoContentMessage != null ) {	
			currentNoContentMessage.gameObject.SetActive( !isDetailsScreenActive );
		}
	}
	
	/// <summary>
	/// Opens the details screen of type Me, titled with the profile's screen name, with the poster
	/// transition starting from the button's texture.
	/// </summary>
	private void HandleProfileButtonClick( GameObject go ) {
		ScreenController.ScreenSetupData data = new ScreenController.ScreenSetupData();
		data.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Me;
		data.detailControllerData = "me";
		data.title = myProfileModel.AboutLanreniaData.screen_name;
		data.PosterTransitionFrom( go.GetComponentInChildren<UITexture>() );
		screenController.GoToEntity( data );
	}
	
	private void HandleAlertsButtonClick(GameObject go) {
		// Clears the badge text at once, then asks the scene scripts to navigate forward to the
		// alert screen by its type name; the next alert-count event rewrites the label.
		UILabel alertLabel = rotorHud.alertsButton.GetComponentInChildren<UILabel>();
		alertLabel.text = string.Empty;
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavForward", typeof(AssemblyCSharp.AlertScreenController).Name);
	}

	private void HandleSettingsButtonClick( GameObject target ) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavForward", typeof(SettingsSectionsController).Name );
	}

	/// <summary>
	/// Reveals the profile and settings buttons and loads the profile picture, falling back to
	/// defaultProfileImage when the loaded texture is null.
	/// </summary>
	private void HandleMyProfileDataReceived() {
		
		rotorHud.profileButton.gameObject.SetActive( true );
		rotorHud.settingsButton.gameObject.SetActive( true );
		
		ImageManager.instance.RequestImage( this, myProfileModel.AboutLanreniaData.picture, delegate( Texture2D texture) {
			if( texture == null )
				texture = rotorHud.defaultProfileImage;
			rotorHud.profileImage.mainTexture = texture;
		}, false);
		
	}

	private void HandleMyProfileDataFailed(EvleniaErrorCodes error) {
		// Forbidden broadcasts a logout. Any other error schedules one retry after 3 seconds, so a
		// failing request keeps retrying for as long as it fails.
		if (error == EvleniaErrorCodes.Forbidden)
		{
			sceneScripts.BroadcastMessage(Messages.Logout);
		}
		else
		{
			Invoke ("RetryInitialProfileRequest", 3);
		}
	}
	
	private void HandleReturnToTopButtonClick( GameObject target ) {
		// Animates the camera back to CameraIdealTopY at returnToTopSpeed.
		cameraManager.AnimateCameraTo( cameraManager.CameraIdealTopY, returnToTopSpeed );
	}
	
	private void HandleSelectedPresetChanged() {

		// On the search preset, the search field is shown and focused and the alerts button is
		// hidden. The else branch runs only while the field is active, so switching between two
		// non-search presets leaves the alerts button untouched. If presets is null,
		// selectedPresetData is not read.
		if(browseModel.presets != null && browseModel.selectedPresetData.id == "search")
        {
			rotorHud.searchField.gameObject.SetActive(true);
			rotorHud.searchField.input.selected = true;
			rotorHud.alertsButton.gameObject.SetActive(false);
        }
		else if(rotorHud.searchField.gameObject.activeInHierarchy)
        {
			rotorHud.searchField.gameObject.SetActive(false);
			rotorHud.searchField.input.text = string.Empty;
			rotorHud.searchField.input.selected = false;
			rotorHud.alertsButton.gameObject.SetActive(true);
        }

		DestroyNoContentMessage();
		// Filtering is allowed per preset, so the filter button is refreshed on every preset
		// change.
		UpdateFilterButtonVisibility();
		
	}

	private void HandleSearchFieldSubmit() {

		// Submits count only while the search preset is selected. RequireReceiver makes Unity log
		// an error if no component on this GameObject handles IntentRequestSearch.
		if(browseModel.selectedPresetIndex != browseModel.searchPresetIndex)
			return;	

		SendMessage("IntentRequestSearch", GetSearchFieldText(), SendMessageOptions.RequireReceiver);

	}
	
	private void HandleSearchButtonClick(GameObject go) {

		//block search refresh event while processing is on
		if (middlewareStatusModel.facebookProcessing || middlewareStatusModel.netflixProcessing)
			return;

		AnalyticsManager.trackMarqueeEvent("Search", null);
		SendMessage("IntentNavigateToSearchPreset", SendMessageOptions.DontRequireReceiver);

	}
	
	private void HandleGroupRequestBegin() {
		ShowRotorLoadingSpinner();
	}
	
	private void HandleGroupRequestComplete(int presetIndex, int filterIndex) {
		 // A completion for another preset and filter is stale and is ignored, so the spinner
		 // stays up. With preset 2 and filter 0 selected, a completion for (1, 0) returns here.
		 int currentPresetIndex = browseModel.selectedPresetIndex;
		 int currentFilterIndex = browseModel.selectedFilterItemIndex;
		
		// ignore these events unless this is for the current preset and filter combo
		if (presetIndex != currentPresetIndex || filterIndex != currentFilterIndex )
			return;
		
		HideRotorLoadingSpinner();
		
		RotorData.PresetGroupsData data = browseModel.GetGroupData( currentPresetIndex, currentFilterIndex );
		
		// A non-empty result means the rotors have content, so no placeholder is needed.
		if( data != null && data.groups != null && data.groups.Length > 0 )
			return;
			
		
		
		ShowNoContentMessage();

    }
	
	private void HandleSearchRequestComplete() {
		// Search results matter only while the search preset is still selected; the group data is
		// then looked up by the currently selected indices.
		if( browseModel.selectedPreset != "search" )
			return;


		
		HideRotorLoadingSpinner();
		
		RotorData.PresetGroupsData data = browseModel.GetGroupData( browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex );
		
		if( data != null && data.groups != null && data.groups.Length > 0 )
			return;
			
		ShowNoContentMessage();
	}
	
	private void HandleSelectedFilterChanged() {
		DestroyNoContentMessage();
	}

	private void HandleLinkFacebookClick(GameObject button) {
		sceneScripts.BroadcastMessage(Messages.LinkFacebook);
	}
	
	private void HandleFacebookShareCheckboxClick(GameObject button) {
		middlewareStatusModel.UpdatePublishToFacebookStatus(noContentLinkFacebookObject.facebookShareCheckbox.isChecked);
	}
	
	private void HandleSearchRequestBegin() {
		ShowRotorLoadingSpinner();
		DestroyNoContentMessage();
	}
	
	private void HandleVisibleMediaTypeChange() {
		DestroyNoContentMessage();
	}
	
	private void HandleVisibleServiceTypeChange() {
		DestroyNoContentMessage();
	}
	
	private void HandleServicesChange( System.Collections.Generic.Dictionary<string, bool> obj ) {
		DestroyNoContentMessage();
	}
	
	private void DestroyNoContentMessage() {
		// Destroy takes effect at the end of the frame. noContentLinkFacebookObject and
		// noContentGenericText are left pointing at their components, which Unity then reports as
		// null.
		if( currentNoContentMessage != null ) {
			Destroy( currentNoContentMessage.gameObject );
		}
	}
	
	/// <summary>
	/// The first matching branch wins: community filters are tested before presets. Every branch
	/// assigns currentNoContentMessage, so the anchoring code after the chain always has a message
	/// to place.
	/// </summary>
	private void ShowNoContentMessage() {
		
		DestroyNoContentMessage();

		if( browseModel.selectedFilterItem == "community-fayvers-me" || browseModel.selectedFilterItem == "community-following") {
			
			currentNoContentMessage = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject ).GetComponent<NoContentMessage>();
			currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
			noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();

			// allowFollowMe chooses between the community message and the private-profile message.
			if(EvleniaPrefs.instance.allowFollowMe)
				noContentGenericText.label.text = Localization.instance.Get( "No Content Community Message" );
			else
				noContentGenericText.label.text = Localization.instance.Get( "No Content Private Profile Message" );

		} else if( browseModel.selectedFilterItem == "community-following-recommendation") {

			if(EvleniaPrefs.instance.allowFollowMe) //you haven't followed anyone yet, and someone can follow you
			{
				currentNoContentMessage = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject ).GetComponent<NoContentMessage>();
				currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
				noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();
				noContentGenericText.label.text = Localization.instance.Get( "No Content Follow Suggestions" );
			}
			else //can't follow then, profile is private
			{
				currentNoContentMessage = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject ).GetComponent<NoContentMessage>();
				currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
				noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();
				noContentGenericText.label.text = Localization.instance.Get( "No Content Private Profile Message" );
			}

		} else if( browseModel.selectedFilterItem == "community-friends" && !middlewareStatusModel.facebookLinked && middlewareStatusModel.isModelReady) {

			// The link prompt appears only while the status model is ready and the service is not
			// linked; otherwise an unlinked community-friends filter falls through to the preset
			// checks. The share checkbox starts out matching publishEvleniaActions.
			GameObject newNoContentMessage = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.noContentLinkFacebookPrefab.gameObject );
			currentNoContentMessage = newNoContentMessage.GetComponent<NoContentMessage>();
			currentNoContentMessage.transform.localPosition = prefabs.noContentLinkFacebookPrefab.transform.localPosition;
			noContentLinkFacebookObject = newNoContentMessage.GetComponent<NoContentLinkFacebook>();
			noContentLinkFacebookObject.facebookShareCheckbox.isChecked = middlewareStatusModel.publishEvleniaActions;

			// These handlers are attached to buttons on the new instance and are destroyed along
			// with it.
			UIEventListener.Get(noContentLinkFacebookObject.linkFacebookButton.gameObject).onClick += HandleLinkFacebookClick;
			UIEventListener.Get(noContentLinkFacebookObject.facebookShareCheckbox.gameObject).onClick += HandleFacebookShareCheckboxClick;

		} else if ( browseModel.selectedFilterItem == "community-friends" && middlewareStatusModel.facebookLinked ) {

            currentNoContentMessage = NGUITools.AddChild(rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject).GetComponent<NoContentMessage>();
			currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
			noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();
			noContentGenericText.label.text = Localization.instance.Get("No Content No Friends Message");
            
		} else if( browseModel.selectedPreset == "my-watchlist" ) {
			
			currentNoContentMessage = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject ).GetComponent<NoContentMessage>();
			currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
			noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();
			noContentGenericText.label.text = Localization.instance.Get( "No Content Watchlist" );

		} else if( browseModel.selectedPreset == "search" ) {

			currentNoContentMessage = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject ).GetComponent<NoContentMessage>();
			currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
			noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();
			noContentGenericText.label.text = Localization.instance.Get( "No Content Search" );

		} else if (browseModel.selectedPreset == "channels") {
			
			// The channels-following filter reuses the "No Content My Ratings" text.
			if (browseModel.selectedFilterItem == "channels-following" ) {

				currentNoContentMessage = NGUITools.AddChild(rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject).GetComponent<NoContentMessage>();
				currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
				noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();
				noContentGenericText.label.text = Localization.instance.Get("No Content My Ratings");

			} else {
			
				// Any other channels filter uses the marquee prefab, whose text is not set here.
				currentNoContentMessage = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.noContentChannelsMarqueePrefab.gameObject ).GetComponent<NoContentMessage>();
				currentNoContentMessage.transform.localPosition = prefabs.noContentChannelsMarqueePrefab.transform.localPosition;

			}	
			
		} else if(browseModel.selectedPreset == "my-ratings") {

			currentNoContentMessage = NGUITools.AddChild(rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject).GetComponent<NoContentMessage>();
			currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
			noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();
			noContentGenericText.label.text = Localization.instance.Get("No Content My Ratings");

		}else {
			
			currentNoContentMessage = NGUITools.AddChild( rotorHudParent.gameObject, prefabs.noContentGenericTextPrefab.gameObject ).GetComponent<NoContentMessage>();
			currentNoContentMessage.transform.localPosition = prefabs.noContentGenericTextPrefab.transform.localPosition;
			noContentGenericText = currentNoContentMessage.GetComponent<NoContentGenericText>();
			noContentGenericText.label.text = Localization.instance.Get( "No Content Generic Message" );
			
		}
		
		MarqueeRotor marqueeRotor = rotorStackController.RotorAboveFilmRotors;
		// Offset y is half the slide height plus 0.2 below the rotor, so a SlideHeight of 3 gives
		// -1.7, with z pulled forward to -4.
		currentNoContentMessage.anchor.objectOffset = new Vector3( 0, -marqueeRotor.SlideHeight / 2.0f - 0.2f, -4 );
		currentNoContentMessage.anchor.SetAnchor( marqueeRotor.gameObject );
		
		// A placeholder replaces the spinner, so the spinner is hidden.
		HideRotorLoadingSpinner();
		
	}
	
	private void middlewareStatusModel_OnMiddlewareStatus() {

		// Before Start has created the HUD, Start catches up on the count itself.
		if (rotorHud == null) return;
		UILabel alertLabel = rotorHud.alertsButton.GetComponentInChildren<UILabel>();
		int numAlerts = middlewareStatusModel.unacknowledgedAlerts;
		// Zero shows an empty label rather than "0"; a count of 3 shows "3".
		alertLabel.text = numAlerts == 0 ? string.Empty : numAlerts.ToString();
			
	}
	
	private void HandleServiceStatusChanged(string service, MiddlewareStatusModel.ServiceStatus status, string error) {
		
		// Only status changes for the "facebook" service are handled.
		if(service != "facebook") return;
		
		if (noContentLinkFacebookObject != null && middlewareStatusModel.isModelReady) {
			// The link button is usable only while the service is neither linked nor processing.
			noContentLinkFacebookObject.linkFacebookButton.isEnabled = !middlewareStatusModel.facebookLinked && !middlewareStatusModel.facebookProcessing;

			// Once linking has finished, the prompt is destroyed and a different scene is loaded
			// by name.
			if (middlewareStatusModel.facebookLinked && !middlewareStatusModel.facebookProcessing) {

				DestroyNoContentMessage();
				Application.LoadLevel("CylaNex");

			}				
		}
	}
	
	private void HandlePublishPermissionStatusChanged() {
        // Keeps the share checkbox in step with the model, if the link prompt exists.
        if ( noContentLinkFacebookObject != null && middlewareStatusModel.isModelReady)
        {
		    noContentLinkFacebookObject.facebookShareCheckbox.isChecked = middlewareStatusModel.publishEvleniaActions;	
        }
    }
	
	/// <summary>
	/// Opens the Movie details screen for the given entity id with an empty title.
	/// </summary>
	public void HandleNoContentRecommendedEntityClick(string entityId) {
		ScreenController.ScreenSetupData data = new ScreenController.ScreenSetupData();
		data.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Movie;					
		data.detailControllerData = entityId;
		data.title = string.Empty;
		screenController.GoToEntity( data );
	}
	
	private void ShowRotorLoadingSpinner() {
		// The flag is set even with no HUD, so Start can show the spinner later.
		isLoadingSpinnerVisible = true;
		if( rotorHud != null ) {
			rotorHud.loadingSpinner.gameObject.SetActive( true );
			AnchorTo3DObject anchor = rotorHud.loadingSpinner.GetComponent<AnchorTo3DObject>();
			MarqueeRotor marqueeRotor = rotorStackController.RotorAboveFilmRotors;
			// The spinner sits lower than the placeholder, at half the slide height plus 1; a
			// SlideHeight of 3 gives y of -2.5.
			anchor.objectOffset = new Vector3( 0, -marqueeRotor.SlideHeight / 2.0f - 1f, -4 );
			anchor.SetAnchor( marqueeRotor.gameObject );
		}
	}
	
	private void HideRotorLoadingSpinner() {
		isLoadingSpinnerVisible = false;
		if( rotorHud != null ) {
			rotorHud.loadingSpinner.gameObject.SetActive( false );
		}
	}
	
	private void MeasureReturnToTopButton() {
		// Sizes the button from the bounds of the marquee header's mesh.
		rotorHud.returnToTopButton.ResizeToWorldSpaceCrown( marqueeHeader.GetComponent<MeshFilter>().mesh.bounds );
	}
	
	private void HandleFilterButtonPress( GameObject go, bool isPressed ) {
		// Acts on press, not release, and only while the FilterButton reports itself as visible.
		if( isPressed && go.GetComponent<FilterButton>().isVisible ) {
			sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(FilterSettingController).Name);
		}
	}
	
	private void UpdateFilterButtonVisibility() {

		// Leaves the button as it is until the selected preset data exists.
		if (browseModel.selectedPresetData == null)
		{
			return;
		}

		if( browseModel.selectedPresetData.allow_filtering ) {
			rotorHud.filterButton.GetComponent<FilterButton>().Show();
		} else {
			rotorHud.filterButton.GetComponent<FilterButton>().Hide();
		}
		
	}

	/// <summary>
	/// Target of the by-name Invoke in HandleMyProfileDataFailed.
	/// </summary>
	private void RetryInitialProfileRequest()
	{
		myProfileModel.RequestMyProfile();
	}
}
