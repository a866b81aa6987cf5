/*
 * Drives the single details screen for movies, TV, participants, profiles and channels. GoToEntity
 * creates the screen lazily from a device-sized prefab and can push the current page onto the
 * breadcrumb model. It then picks the controller for the requested type and hands it the setup
 * data. Breadcrumb pop, push and clear events feed back into the screen, and a pop reopens the
 * popped entry through GoToEntity without making a new breadcrumb. Back and close input, rotor
 * slide selection and network reconnects all lead to GoToEntity, RefreshDetailsScreen or
 * CloseDetailsScreen, and screenSetupData keeps the last setup for refreshes and for the poster
 * transition.
 */
using UnityEngine;
using System;
using JsonFx.Json;

public class ScreenController : MonoBehaviour {
    public BreadcrumbModel breadcrumbModel;
    public MyProfileModel myProfileModel;

    // entityTypeDetailsControllerMap MUST come in the order of HardCodedEvleniaData.EntityType
    public AbstractDetailsScreenController[] entityTypeDetailsControllerMap;
    public AbstractDetailsScreenController myProfileDetailController;
    public AbstractDetailsScreenController lanreniaProfileDetailController;
    public AbstractDetailsScreenController channelDetailController;
    /// <summary>
    /// Created at runtime in GoToEntity, so it is kept out of serialization.
    /// </summary>
    [NonSerialized]
    public DetailsScreenBase detailsScreen;
    
    /// <summary>
    /// The controller now showing. CloseDetailsScreen sets it to null, and RefreshDetailsScreen and
    /// the network handler treat null as no page open.
    /// </summary>
    AbstractDetailsScreenController detailController;
    /// <summary>
    /// Set by RefreshRotorsOnScreenClose and consumed once by the next CloseDetailsScreen.
    /// </summary>
    bool refreshRotorsOnScreenClose = false;

    MiddlewareStatusModel middlewareModel;
    private NetworkConnStateController networkStateController;

    public EntityDetailData.EntityDetail loadedEntityDetailsData {
        get; 
        private set;
    }

    public class ScreenSetupData {
        public HardCodedEvleniaData.DetailsScreenType detailsScreenType;
        public object detailControllerData;
        public string title;
        public Texture2D transitionTexture;
        public string href;
        public bool makeBreadcrumb = true;
        public Vector3 transitionTextureStartingPosition = Vector3.zero;
        public Vector3 transitionTextureStartingScale = Vector3.zero;

        /// <summary>
        /// The transition runs only when all three values are set; a zero position or scale turns
        /// it off.
        /// </summary>
        public bool doPosterTransition {
            get {
                return transitionTexture != null && transitionTextureStartingPosition != Vector3.zero && transitionTextureStartingScale != Vector3.zero;
            }
        }
        
        public void PosterTransitionFrom(UITexture texture) {
            transitionTexture = texture.mainTexture as Texture2D;
            // The start position is the centre of the widget's absolute bounds.
            transitionTextureStartingPosition = NGUIMath.CalculateAbsoluteWidgetBounds(texture.transform).center;
            transitionTextureStartingScale = texture.transform.localScale;
        }
    }
    public ScreenSetupData screenSetupData {
        get;
        private set;
    }

    void Awake() {
        // Safe to unload login overlay atlas here because this Screen Controller script lives in the main detail scene.
        Invoke("UnloadLoginAtlas", 1);

        // The tagged global object must carry both the middleware and network components.
        GameObject middlewareGameObject = GameObject.FindWithTag("Global Scripts");
        middlewareModel = middlewareGameObject.GetComponent<MiddlewareStatusModel>();

        networkStateController = middlewareGameObject.GetComponent<NetworkConnStateController>();
        // Removed in OnDestroy with the back-button handler, as the global object outlives this one.
        networkStateController.OnNetworkStateChanged += HandleNetworkStateChanged;

        // This is a static event, so the subscription outlives this object unless OnDestroy
        // removes it.
        SytarixUtilsAndroidManager.OnBackButtonPressed += HandleAndroidBackPressed;        
    }

    void OnDestroy() {
        SytarixUtilsAndroidManager.OnBackButtonPressed -= HandleAndroidBackPressed;
        networkStateController.OnNetworkStateChanged -= HandleNetworkStateChanged;
    }

    void UnloadLoginAtlas() {
        ReferenceAtlas.UnloadAtlas("Login Atlas");
    }

    void Start() {
        // These handlers touch detailsScreen, which exists only after the first GoToEntity.
        breadcrumbModel.onPop += HandleBreadcrumbModelPop;
        breadcrumbModel.onPush += HandleBreadcrumbModelPush;
        breadcrumbModel.onClear += HandleBreadcrumbModelClear;

        middlewareModel.RefreshMiddleStatus();
    }
    
    public void GoToEntity(ScreenSetupData setup) {
        // Stored first so that RefreshDetailsScreen and HandlePosterTransitionComplete see this
        // setup.
        screenSetupData = setup;
        
        if (detailsScreen == null) {
            GameObject detailsScreenPrefab = Prefabtory.instance.entityDetail.detailsScreenTablet;
            
            // Phones get their own prefab; every other device category uses the tablet one.
            if (LayoutManager.DeviceCategory == LayoutManager.DeviceSizeCategory.Phone) {
                detailsScreenPrefab = Prefabtory.instance.entityDetail.detailsScreenPhone;
            }
            
            detailsScreen = UICamera.mainCamera.Create<DetailsScreenBase>(detailsScreenPrefab);
            // The screen is created only once, so these handlers are subscribed only once.
            detailsScreen.OnUserBack += HandleBackButtonClick;
            detailsScreen.OnUserClose += HandleCloseButtonClick;
        }

        // The breadcrumb describes the page being left, so it comes from the old controller before
        // that controller is replaced. The first page has no controller and therefore no
        // breadcrumb.
        if (setup.makeBreadcrumb && detailController != null) {
            BreadcrumbModel.Data data = detailController.GetBreadcrumbData();
            if (data != null) {
                breadcrumbModel.Push(data);
            }
        }

        
        detailsScreen.ClearContents();
        
        detailsScreen.gameObject.SetActive(true);
        
        // The old controller is disabled before the switch so that only the new one stays enabled.
        // If the same controller is chosen again, it is re-enabled below.
        if (detailController != null) {
            detailController.enabled = false;
        }
        
        detailsScreen.title = setup.title;
        
        switch (setup.detailsScreenType) {
        case HardCodedEvleniaData.DetailsScreenType.Movie:
        case HardCodedEvleniaData.DetailsScreenType.TV:
        case HardCodedEvleniaData.DetailsScreenType.Participant:
            // The entity type's int value is used as the array index, which is why the map's order
            // must match that enum.
            detailController = entityTypeDetailsControllerMap[
                (int) EvleniaDataUtils.DetailsScreenTypeToEntityType(setup.detailsScreenType)];
            break;
        case HardCodedEvleniaData.DetailsScreenType.Lanrenia:
            // A user profile whose URI matches the signed-in user's own profile opens in the
            // my-profile controller.
            if (myProfileModel.AboutReady && myProfileModel.AboutLanreniaData.users_uri == setup.detailControllerData.ToString()) {
                detailController = myProfileDetailController;
            } else {
                detailController = lanreniaProfileDetailController;
            }
            break;
        case HardCodedEvleniaData.DetailsScreenType.Me:
            detailController = myProfileDetailController;
            break;
        case HardCodedEvleniaData.DetailsScreenType.Channel:
            detailController = channelDetailController;
            break;
        }
         
        // A screen type with no case above leaves detailController as it was.
        detailController.enabled = true;
        detailController.Setup(setup.detailControllerData, setup.href);
        
        // Unloading unused assets is delayed a short time after the new content is set up.
        Invoke("UnloadUnusedAssets", 0.3f);
        
        // SendMessage reaches methods on this GameObject's components. DontRequireReceiver avoids
        // an error when none of them handles the message.
        SendMessage("IntentShowDetailsScreen", SendMessageOptions.DontRequireReceiver);
    }

    public void RefreshDetailsScreen() {
        // Don't refresh details screen if no controller
        if (detailController == null) {
            return;
        }

        // Copies only the data, type, href and title, with no transition texture. With
        // makeBreadcrumb false, the page is not pushed onto itself and simply reloads in place.
        ScreenSetupData setup = new ScreenSetupData();
        setup.detailControllerData = screenSetupData.detailControllerData;
        setup.detailsScreenType = screenSetupData.detailsScreenType;
        setup.href = screenSetupData.href;
        setup.title = screenSetupData.title;
        setup.makeBreadcrumb = false;
        
        GoToEntity(setup);
    }

    public void CloseDetailsScreen() {
        // A screen that is inactive or was never created has nothing to close, and no hide intent
        // is sent.
        if (detailsScreen == null || !detailsScreen.gameObject.activeInHierarchy) {
            return;
        }
        
        detailsScreen.ClearContents();
        
        if (detailController != null) {
            detailController.enabled = false;
            detailController = null;
        }
        
        detailsScreen.gameObject.SetActive(false);
        // Clearing the model raises onClear, which empties the screen's breadcrumb strip.
        breadcrumbModel.Clear( );
        
        SendMessage("IntentHideDetailsScreen", SendMessageOptions.DontRequireReceiver);

        if (refreshRotorsOnScreenClose)
        {
            refreshRotorsOnScreenClose = false;
            // BroadcastMessage reaches this object and all its children.
            BroadcastMessage(Messages.RefreshRotors, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    public void RefreshRotorsOnScreenClose() {
        refreshRotorsOnScreenClose = true;
    }

    void UnloadUnusedAssets() {
        GlobalInitalizer.UnloadUnusedResources();
    }
    
    void HandleCloseButtonClick() {
        CloseDetailsScreen();
    }
    
    void IntentSlideSelected(RotarySlide rotorSlide) {

        // Only simple entity slides open a details page. Slides without data and the end slide are
        // ignored.
        if (!(rotorSlide is SimpleEntitySlide)) {
            return;
        }
        
        SimpleEntitySlide slide = rotorSlide as SimpleEntitySlide;

        if (slide.HasData() && !slide.isTheEnd) {
            ScreenSetupData screenSetup = new ScreenSetupData();

            screenSetup.detailsScreenType = slide.entityType;
            if (slide.entityType == HardCodedEvleniaData.DetailsScreenType.Channel) {
                screenSetup.detailControllerData = slide.entityId;
            }
            else {
                screenSetup.detailControllerData = slide.entityId;
            }
            screenSetup.title = slide.entityName;
            screenSetup.transitionTexture = slide.poster.mainTexture as Texture2D;
            // The slide's world position is mapped into UI space as the start point, and the start
            // scale is fixed at 72 by 100.
            screenSetup.transitionTextureStartingPosition = RotorCameraManager.WorldPositionToUIPosition(
                slide.transform.position + new Vector3(0, 0, 0) );
            
            screenSetup.transitionTextureStartingScale = new Vector3(72, 100, 1);
            screenSetup.href = slide.href;

            GoToEntity(screenSetup);
        }
    }
    
    /// <summary>
    /// With no breadcrumbs, back closes the screen; otherwise the breadcrumb model is asked for the
    /// entry at that offset.
    /// </summary>
    void HandleBackButtonClick(int offsetFromFront) {
        if (breadcrumbModel.Count == 0) {
            CloseDetailsScreen();
        }
        else {
            breadcrumbModel.getNth(offsetFromFront);
        }
    }
    
    /// <summary>
    /// Reopens the popped page without pushing a new breadcrumb, then removes numPopped entries
    /// from the screen's strip so it matches the model.
    /// </summary>
    void HandleBreadcrumbModelPop(int numPopped, BreadcrumbModel.Data poppedBreadcrumb) {
        ScreenSetupData screenSetup = new ScreenSetupData();
        
        screenSetup.detailsScreenType = poppedBreadcrumb.detailsScreenType;
        screenSetup.detailControllerData = poppedBreadcrumb.screenData;
        screenSetup.title = poppedBreadcrumb.name;
        screenSetup.makeBreadcrumb = false;
        
        GoToEntity(screenSetup);

        detailsScreen.RemoveBreadcrumbs(numPopped);
    }
    
    void HandleBreadcrumbModelPush(BreadcrumbModel.Data breadcrumbModelData) {
        detailsScreen.AddBreadcrumb(breadcrumbModelData.imageUrl, breadcrumbModelData.detailsScreenType);
    }
    
    void HandleBreadcrumbModelClear() {
        detailsScreen.ClearBreadcrumbs();
    }

    /// <summary>
    /// Uses the texture stored by the last GoToEntity call.
    /// </summary>
    void HandlePosterTransitionComplete( ) {
        detailsScreen.posterElement.SetTransitionImage(screenSetupData.transitionTexture);
    }
    
    private void HandleAndroidBackPressed() {
        
        // Returns early when another handler has already consumed the press, so one press acts
        // only once.
        if (detailsScreen == null || !detailsScreen.gameObject.activeInHierarchy || SytarixUtilsAndroidManager.isBackButtonConsumed) {
            return;
        }
        
        PhotoViewer photoViewer = UICamera.mainCamera.GetComponentInChildren<PhotoViewer>();
        
        // Priority order: an open photo viewer closes first, then the page steps back one
        // breadcrumb, and only then does the screen close.
        if (photoViewer != null) {
            photoViewer.Close();
        }
        else if (breadcrumbModel.Count > 0) {
            breadcrumbModel.getNth(1);
        }
        else {
            CloseDetailsScreen();
        }
        
        // The press is marked consumed after whichever of the three actions ran.
        SytarixUtilsAndroidManager.isBackButtonConsumed = true;
    }
    
    private void HandleNetworkStateChanged() {
        // On reconnect, an open details page reloads; disconnects do nothing.
        if (networkStateController.isConnected) {
            if (detailController != null) {
                RefreshDetailsScreen();
            }
        }
        
    }
}
