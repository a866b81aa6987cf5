/*
 * Drives the details screen for one channel. Setup stores the channel id and asks the channel
 * model for its details, and the model answers through events subscribed in Awake. Detail data
 * starts a fetch of the owner's other channels. Panels are built once both answers are in and the
 * poster animation has ended, from HandleChannelsOfUserData or from
 * HandlePosterTransitionComplete. CreateContentPanels adds owner-only controls (edit, privacy,
 * delete) or visitor controls (follow, author), the entity grid and the list of other channels,
 * then requests followers, which fill a followers panel when they arrive. Most handlers ignore
 * events for other channels or users, and events that arrive while the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using ChannelDataNS;

public class ChannelDetailController : AbstractDetailsScreenController {

  public ChannelModel channelModel;
  public BreadcrumbModel breadcrumbModel;
  public MyProfileModel myProfileModel;
  public string contentBackgroundSprite;

  /// <summary>
  /// Serialized so the prefabs can be assigned in the Inspector; CreateContentPanels instantiates
  /// the follow button, author sidebar, entity grid and poster overlay from here.
  /// </summary>
  [System.Serializable]
  public class Prefabs {
    public ChannelActionButton channelActionButton;
    public FollowButton followButtonPrefab;
    public ChannelVisibilityCheckbox channelVisibilityCheckbox;
    public ChannelAuthorSidebar channelAuthor;
    public ChannelEntitiesGrid channelEntitiesGrid;
    public GameObject channelPosterOverlay;
  } 
  
  public Prefabs prefabs;

  /// <summary>
  /// Created by CreateContentPanels and destroyed in OnDisable, so it is null before the first
  /// build and after the screen is left.
  /// </summary>
  private ChannelEntitiesGrid channelEntitiesGrid;
  
  private EvleniaButton shareButton;
  private EvleniaButton editButton;
  
  private ScrollingListPanel myChannelsPanel;
  private ScrollingListPanel channelFollowersPanel;

  private FollowButton followButton;
  private EvleniaButton privacyButton;

  /// <summary>
  /// Both flags must be true before CreateContentPanels runs; Setup resets them so answers for a
  /// previous channel cannot start a build for the new one.
  /// </summary>
  private bool channelDetailsReady = false;
  private bool userChannelsDataReady = false;
  /// <summary>
  /// The channel owner's users_uri, taken from the detail data; it keys the owner-channels fetch
  /// and is passed to every delete, rename and privacy call.
  /// </summary>
  private string userId;
  private string channelId;
  /// <summary>
  /// Kept exactly as Setup received it so the breadcrumb can set this screen up again later.
  /// </summary>
  private object rawDetailsScreenData;
  private GameObject posterOverlayGameObject;
  
  /// <summary>
  /// Looks up the model on every access, so it only holds real data after OnChannelDetailData has
  /// fired for channelId.
  /// </summary>
  public ChannelData channelDetailData {
    get {
      ChannelEntityListing detail = channelModel.GetChannelDetail(channelId);
      return detail.channel;
    }
  }

  public ChannelEntity[] channelEntityData {
    get {
      return channelModel.GetChannelDetail(channelId).data;
    }
  }
  
  public ChannelData[] userChannelsData {
    get {
      // The same owner's channels minus the one shown here. This is recomputed from the model on
      // every access, so indexes in HandleLanreniaChannelClick match the panel only if the model
      // list hasn't changed since the panel was built.
      return channelModel.RemoveChannelFromList(channelModel.GetChannelListing(userId).data, channelId);
    }
  }
  
  public ChannelData[] channelFollowersData {
    get {
      return channelModel.ChannelFollowersListing.data;
    }
  }
  
  /// <summary>
  /// The component starts disabled until the screen is shown. Subscriptions last until OnDestroy,
  /// not OnDisable, so the handlers must check enabled and the ids themselves.
  /// </summary>
  void Awake() {
    enabled = false;
    channelModel.OnChannelDetailData += HandleChannelDetailData;
    channelModel.OnChannelsOfUserData += HandleChannelsOfUserData;
    channelModel.OnChannelDeleted += HandleChannelDeleted;
    channelModel.OnEntitiesDeleted += HandleEntitiesDeleted;
    channelModel.OnEntityDeselected += HandleEntityDeselected;
    channelModel.OnEntitySelected += HandleEntitySelected;
    channelModel.OnChannelFollowersData += HandleChannelFollowersData;
    channelModel.OnChannelPrivacyUpdated += HandleChannelPrivacyUpdated;
    channelModel.OnChannelFollowed += HandleFollowChannelCompleted;
    channelModel.OnChannelUnFollowed += HandleUnFollowChannelCompleted;
  }

  void HandleOnChannelMetadataUpdated(bool obj) {

  }

  void OnDestroy() {
    channelModel.OnChannelDetailData -= HandleChannelDetailData;
    channelModel.OnChannelsOfUserData -= HandleChannelsOfUserData;
    channelModel.OnChannelDeleted -= HandleChannelDeleted;
    channelModel.OnEntitiesDeleted -= HandleEntitiesDeleted;
    channelModel.OnEntityDeselected -= HandleEntityDeselected;
    channelModel.OnEntitySelected -= HandleEntitySelected;
    channelModel.OnChannelFollowersData -= HandleChannelFollowersData;
    channelModel.OnChannelPrivacyUpdated -= HandleChannelPrivacyUpdated;
    channelModel.OnChannelFollowed -= HandleFollowChannelCompleted;
    channelModel.OnChannelUnFollowed -= HandleUnFollowChannelCompleted;
  }
  
  /// <summary>
  /// Has no enabled check, only the channel match. The follow button exists only on channels of
  /// other users, hence the ownership and null guard.
  /// </summary>
  void HandleChannelFollowersData(string channelUri) {
    if (channelUri.Equals(channelId)) {
      if (!IsUserOwnedChannel() && followButton != null) {
        followButton.isFollowing = IsFollowingThisChannel();
      }
      UpdateChannelFollowersPanel();
    }
  }
  
  /// <summary>
  /// The cast means detailControllerData must be the channel id string. Loading stays on until
  /// CreateContentPanels, and the title listener added here is removed in OnDisable.
  /// </summary>
  public override void Setup(object detailControllerData, string href=null) {
    this.rawDetailsScreenData = detailControllerData;
    channelId = (string) detailControllerData;
    channelDetailsReady = false;
    userChannelsDataReady = false;
    channelModel.FetchChannelDetails(channelId);
    detailsScreen.SetLoading(true);
    
    detailsScreen.OnUserChangedTitle += HandleUserChangedTitle;
    
  }

  /// <summary>
  /// Reads the detail data, so it is only valid after the channel details have loaded.
  /// </summary>
  public override BreadcrumbModel.Data GetBreadcrumbData() {
    return new BreadcrumbModel.Data() {
      detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel,
      imageUrl = channelDetailData.image_medium,
      screenData = rawDetailsScreenData,
      name = channelDetailData.name
    };
  }

  /// <summary>
  /// The parameter hides the field, so the check compares against this.channelId. userId is set
  /// before the fetch so HandleChannelsOfUserData can match the owner it asked for.
  /// </summary>
  void HandleChannelDetailData(string channelId) {
    if (this.channelId != channelId || !enabled) {
      return;
    }
    userId = channelDetailData.owner.users_uri;
    channelModel.FetchChannelsOfUser(userId);
    channelDetailsReady = true;
    AnalyticsManager.trackDetailsEvent("channnel", channelId);
    // The privacy button only exists if panels were already built for an owned channel; otherwise
    // CreateContentPanels applies is_public itself.
    if (privacyButton != null) {
      privacyButton.isButtonActive = channelDetailData.is_public;
    }
  }

  /// <summary>
  /// Only userId is matched; channelUri is not read.
  /// </summary>
  void HandleChannelsOfUserData(string userId, string channelUri) {
    if (this.userId != userId || !enabled) {
      return;
    }
    userChannelsDataReady = true;
    // Example: details arrive, then the owner's channels arrive mid-animation. Nothing is built
    // here, and HandlePosterTransitionComplete later finds both flags true and builds the panels.
    if (channelDetailsReady && !detailsScreen.posterElement.inAnimTransition) {
      CreateContentPanels();
    }
  }

  void CreateContentPanels() {
    detailsScreen.SetLoading(false);
    detailsScreen.title = channelDetailData.name;
    // Cached once here; later calls recompute it from the model.
    bool isUserOwnedChannel = IsUserOwnedChannel();

    if (isUserOwnedChannel) {
      editButton = detailsScreen.CreateSidebarElement<EvleniaButton>(Prefabtory.instance.sidebarElements.sidebarTextButton);
      UIEventListener.Get(editButton.gameObject).onClick += HandleEditButtonClick;
      editButton.GetComponentInChildren<UILabel>().text = "Edit";
    }

    detailsScreen.posterElement.DownloadPoster(channelDetailData.image_detail_hd, false, HardCodedEvleniaData.DetailsScreenType.Channel);
    
    // NGUITools.AddChild resets the child's local transform, so the prefab's own local position is
    // copied back to place the overlay over the poster.
    posterOverlayGameObject = NGUITools.AddChild(detailsScreen.posterElement.gameObject, prefabs.channelPosterOverlay);
    posterOverlayGameObject.transform.localPosition = prefabs.channelPosterOverlay.transform.localPosition;
    
    shareButton = detailsScreen.CreateRightHeaderElement<EvleniaButton>(Prefabtory.instance.detailsHeaderElements.headerShareButton);
    UIEventListener.Get(shareButton.gameObject).onClick += HandleShareButtonClick;
    // Sharing starts enabled only for public channels; HandleChannelPrivacyClick keeps it in step
    // with the privacy toggle.
    shareButton.isButtonEnabled = IsChannelPublic();

    if (isUserOwnedChannel){
      privacyButton = detailsScreen.CreateSidebarElement<EvleniaButton>(Prefabtory.instance.sidebarElements.publicPrivateButton);
      UIEventListener.Get(privacyButton.gameObject).onClick += HandleChannelPrivacyClick;
      if (channelDetailsReady){
        privacyButton.isButtonActive = channelDetailData.is_public;
      }
      EvleniaButton deleteButton = detailsScreen.CreateSidebarElement<EvleniaButton>(Prefabtory.instance.sidebarElements.deleteButton);
      UIEventListener.Get(deleteButton.gameObject).onClick += ConfirmChannelDelete;
    } else {
      // Visitors get a follow button in place of the owner controls; its following state is filled
      // in when the followers data arrives.
      followButton = detailsScreen.CreateSidebarElement<FollowButton>(prefabs.followButtonPrefab.gameObject);
      UIEventListener.Get(followButton.gameObject).onClick += HandleFollowButtonClick;
      
      
    }
    if (!isUserOwnedChannel) {
      ChannelAuthorSidebar channelAuthor = detailsScreen.CreateSidebarElement<ChannelAuthorSidebar>(prefabs.channelAuthor.gameObject);
      UIEventListener.Get(channelAuthor.GetComponentInChildren<UIButton>().gameObject).onClick +=
        HandlePivotAuthorClick;
      ChannelAuthorSidebar.Data authorData = new ChannelAuthorSidebar.Data();
      authorData.imageUrl = channelDetailData.owner.picture;
      authorData.authorName = channelDetailData.owner.screen_name;
      channelAuthor.SetData(authorData);
    }
    // Grid clicks only report intent: selection toggles go to the model, and the visual change
    // comes back through HandleEntitySelected and HandleEntityDeselected.
    channelEntitiesGrid = detailsScreen.CreateContentPanel<ChannelEntitiesGrid>(prefabs.channelEntitiesGrid.gameObject);
    channelEntitiesGrid.OnEntityClick += HandleChannelGridEntityClick;
    channelEntitiesGrid.OnSelectEntityClick += HandleEntitySelectClick;
    UIEventListener.Get(channelEntitiesGrid.deleteSelectedButton.gameObject).onClick +=
      HandleDeleteSelectedButtonClick;
    SetEntityGridFromModelData();
    // The list keeps the model's order, so a clicked index maps back into userChannelsData in
    // HandleLanreniaChannelClick.
    if (userChannelsData != null && userChannelsData.Length > 0) {
      ScrollingListPanelItem1.Data[] myChannelsData = new ScrollingListPanelItem1.Data[
        userChannelsData.Length];
      for (int i = 0; i < userChannelsData.Length; i++) {
        myChannelsData[i] = new ScrollingListPanelItem1.Data();
        myChannelsData[i].imagePath = userChannelsData[i].image_large;
        myChannelsData[i].name = userChannelsData[i].name;
        myChannelsData[i].id = userChannelsData[i].channel_uri;
        myChannelsData[i].entityType = HardCodedEvleniaData.DetailsScreenType.Channel;
        myChannelsData[i].useCache = false;
      }
      myChannelsPanel = detailsScreen.CreateContentPanel<ScrollingListPanel>(
        Prefabtory.instance.contentPanels.scrollingListPanel);
      myChannelsPanel.SetListItems(Prefabtory.instance.contentPanels.scrollingListPanelItem1, myChannelsData);
      myChannelsPanel.onListItemClick += HandleLanreniaChannelClick;
      // Same data, different heading: the owner sees a first-person title, visitors see one
      // formatted with the owner's screen name.
      if (IsUserOwnedChannel()) {
        myChannelsPanel.title = Localization.instance.Get("More Channels From Me");
      } else {
        myChannelsPanel.title = string.Format(Localization.instance.Get("More Channels By Lanrenia Panel Title"),
          channelDetailData.owner.screen_name);
      }
    }
    // Requested last, after the panels exist, so HandleChannelFollowersData can set the follow
    // button and add the followers panel.
    channelModel.FetchChannelFollowers(channelId);
  }

  /// <summary>
  /// Clears the model's entity selection and destroys the grid and poster overlay, so the next
  /// Setup builds fresh ones. List click listeners are removed so a later click cannot act on this
  /// screen.
  /// </summary>
  void OnDisable() {
    channelModel.ResetSelectedEntities();
    if (channelEntitiesGrid != null) {
      channelEntitiesGrid.OnEntityClick -= HandleChannelGridEntityClick;
      Destroy(channelEntitiesGrid.gameObject);
      channelEntitiesGrid = null;
    }
    if (posterOverlayGameObject != null) {
      Destroy(posterOverlayGameObject);
      posterOverlayGameObject = null;
    }
    if (detailsScreen != null) {
      detailsScreen.OnUserChangedTitle -= HandleUserChangedTitle;
    }
    if (channelFollowersPanel != null) {
      channelFollowersPanel.onListItemClick -= HandleChannelFollowersClick;
    }
    if (myChannelsPanel != null) {
      myChannelsPanel.onListItemClick -= HandleLanreniaChannelClick;
    }
    // Nulled so HandleChannelDetailData and HandleChannelPrivacyUpdated stop writing to buttons
    // that belong to the closed screen.
    privacyButton = null;
    editButton = null;
  }
  
  void HandleDeleteButtonClick(GameObject deleteButton) {
    channelModel.DeleteChannel(userId, channelId);
    AnalyticsManager.trackChannelEvent("delete", channelId, "me");
  }
  
  /// <summary>
  /// If the channel has a self.share value, the share is recorded with the API first. The share
  /// itself uses detailsScreen.title, which may hold a title the owner just edited.
  /// </summary>
  void HandleShareButtonClick(GameObject shareButton) {
    if(channelDetailData.self != null && !string.IsNullOrEmpty(channelDetailData.self.share)) {
      EvleniaLogger.instance.Log("Record share participant: " + channelDetailData.self.share, true);
      EvleniaApiRecordUserAction recordAction = new EvleniaApiRecordUserAction();
      recordAction.init(channelDetailData.self.share);
      recordAction.run();
    }
    SytarixUtils utils = new SytarixUtils();

    string sharedEntityName = detailsScreen.title;

    string subjectName = sharedEntityName.Replace(" ", "-");

    string shareURL;
    // Without a self link the URL is built from the host. Example: the title "My Trip" gives the
    // path segment "My-Trip", so the URL is scheme and host, then "/channel/My-Trip/" and the
    // channel_uri.
    if (channelDetailData.self == null) {
      shareURL = string.Format("{0}/channel/{1}/{2}", EvleniaApiHttpHeader.instance.ProtocolScheme + EvleniaApiHttpHeader.instance.HostName, System.Uri.EscapeUriString(subjectName), channelDetailData.channel_uri);
    } else {
      shareURL = channelDetailData.self.www;
    }
    string message = "Check out my channel on Evlenia: " + sharedEntityName + " " + shareURL;
    utils.Share(shareURL, sharedEntityName, channelDetailData.image_medium, "channel ");
  }
  
  /// <summary>
  /// Looks the entity up in the model by owner, channel and entity id, and picks the target screen
  /// type from its category id.
  /// </summary>
  void HandleChannelGridEntityClick(GameObject listItem, string entityId) {
    ChannelEntity entity = channelModel.GetEntity(userId, channelId, entityId);
    ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
    screenData.detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType(entity.category.id);
    screenData.detailControllerData = entityId;
    screenData.title = entity.name;
    screenData.PosterTransitionFrom(listItem.GetComponentInChildren<UITexture>());
    screenController.GoToEntity(screenData);
    AnalyticsManager.trackPivotDetailEvent("channel", entity.category.name, entityId);
  }

  void HandleEntitySelectClick(string entityId) {
    channelModel.ToggleChannelEntitySelection(channelId, entityId);
  }
  
  /// <summary>
  /// SendMessage calls CreateNotification on this GameObject's components. Leaving the screen pops
  /// a breadcrumb if one exists; otherwise it closes the details screen with a rotor refresh.
  /// </summary>
  void HandleChannelDeleted(string userId, string channelId) {
    if (this.channelId != channelId || !enabled) {
      return;
    }
    SendMessage("CreateNotification", "The channel \"" + channelDetailData.name + "\" was deleted.");
    if (breadcrumbModel.Count > 0) {
      breadcrumbModel.Pop();
    } else {
      screenController.RefreshRotorsOnScreenClose();
      screenController.CloseDetailsScreen();
    }
  }

  /// <summary>
  /// Rebuilds the whole grid from the model's current entity list.
  /// </summary>
  void HandleEntitiesDeleted(string channelId) {
    if (this.channelId != channelId || !enabled) {
      return;
    }
    screenController.RefreshRotorsOnScreenClose();
    SetEntityGridFromModelData();
  }

  /// <summary>
  /// The delete-selected button turns off only when the model reports no selected entities left.
  /// </summary>
  void HandleEntityDeselected(string channelId, string entityId) {
    if (this.channelId != channelId || !enabled) {
      return;
    }
    channelEntitiesGrid.DeselectEntity(entityId);
    if (channelModel.GetSelectedEntities(channelId).Length == 0) {
      channelEntitiesGrid.deleteSelectedButton.isEnabled = false;
    }
  }

  /// <summary>
  /// Any selection means something can be deleted, so the button is enabled.
  /// </summary>
  void HandleEntitySelected(string channelId, string entityId) {
    if (this.channelId != channelId || !enabled) {
      return;
    }
    channelEntitiesGrid.SelectEntity(entityId);
    channelEntitiesGrid.deleteSelectedButton.isEnabled = true;
  }
  
  /// <summary>
  /// Replaces the grid's content with a new list built from the model, one item per entity in model
  /// order. The grid must already exist.
  /// </summary>
  void SetEntityGridFromModelData() {
    ChannelEntitiesGrid.Data entityGridData = new ChannelEntitiesGrid.Data();
    entityGridData.entities = new List<ChannelEntitiesGrid.Entity>();
    for (int i = 0; i < channelEntityData.Length; i++) {
      ChannelEntitiesGrid.Entity tempEntity = new ChannelEntitiesGrid.Entity();
      tempEntity.imageUrl = channelEntityData[i].image_medium;
      tempEntity.name = channelEntityData[i].name;
      tempEntity.id = channelEntityData[i].uri;
      tempEntity.type = EvleniaDataUtils.EntityTypeToDetailsScreenType(channelEntityData[i].category.id);
      entityGridData.entities.Add(tempEntity);
    }
    channelEntitiesGrid.SetEntities(entityGridData);
  }
  
  /// <summary>
  /// A null or empty listing leaves things as they are: no panel if none was made, old items if one
  /// was. The panel is created once and then refilled.
  /// </summary>
  void UpdateChannelFollowersPanel() {
    if (channelFollowersData != null && channelFollowersData.Length > 0) {
      ScrollingListPanelItem1.Data[] channelFollowersListingData = new ScrollingListPanelItem1.Data[
        channelFollowersData.Length];
      for (int i = 0; i < channelFollowersData.Length; i++) {
        channelFollowersListingData[i] = new ScrollingListPanelItem1.Data();
        channelFollowersListingData[i].imagePath = getChannelFollowerPoster(channelFollowersData[i]);
        channelFollowersListingData[i].name = channelFollowersData[i].name;
        channelFollowersListingData[i].id = channelFollowersData[i].channel_uri;
        channelFollowersListingData[i].entityType = HardCodedEvleniaData.DetailsScreenType.Channel;
        channelFollowersListingData[i].useCache = false;
      }
      if (channelFollowersPanel == null) {
        channelFollowersPanel = detailsScreen.CreateContentPanel<ScrollingListPanel>(
          Prefabtory.instance.contentPanels.scrollingListPanel);
        channelFollowersPanel.title = Localization.instance.Get("People Following This Channel");
        channelFollowersPanel.onListItemClick += HandleChannelFollowersClick;
      }
      channelFollowersPanel.SetListItems(Prefabtory.instance.contentPanels.scrollingListPanelItem1,
        channelFollowersListingData);
    }
  }
  
  
  /// <summary>
  /// Takes the first non-empty image in the order picture, image_detail, image_large, image_medium,
  /// image_small, and returns null when all are empty.
  /// </summary>
  string getChannelFollowerPoster(ChannelData channel) {
    if (!string.IsNullOrEmpty(channel.picture)) {
      return channel.picture;
    } else if (!string.IsNullOrEmpty(channel.image_detail)) {
      return channel.image_detail;
    } else if (!string.IsNullOrEmpty(channel.image_large)) {
      return channel.image_large;
    } else if (!string.IsNullOrEmpty(channel.image_medium)) {
      return channel.image_medium;
    } else if (!string.IsNullOrEmpty(channel.image_small)) {
      return channel.image_small;
    } else {
      return null;
    }
  }
  
  /// <summary>
  /// True when any follower's users_uri equals the signed-in profile's users_uri; no data counts as
  /// not following.
  /// </summary>
  bool IsFollowingThisChannel() {
    if (channelFollowersData != null && channelFollowersData.Length > 0) {
      string userId = myProfileModel.AboutLanreniaData.users_uri;
      foreach (ChannelData channelFollower in channelFollowersData) {
        if (channelFollower.users_uri.Equals(userId)) {
          return true;
        }
      }
    }
    return false;
  }
  
  /// <summary>
  /// The index is read against the current followers listing. A follower who is the signed-in user
  /// opens the Me screen; anyone else opens the Lanrenia screen.
  /// </summary>
  void HandleChannelFollowersClick(GameObject listItem, int channelListingIndex) {
    HardCodedEvleniaData.DetailsScreenType detailsScreenType =
      channelFollowersData[channelListingIndex].users_uri == myProfileModel.AboutLanreniaData.users_uri ?
        HardCodedEvleniaData.DetailsScreenType.Me : HardCodedEvleniaData.DetailsScreenType.Lanrenia;
    ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
    screenData.detailsScreenType = detailsScreenType;
    screenData.detailControllerData = channelFollowersData[channelListingIndex].users_uri;
    screenData.title = channelFollowersData[channelListingIndex].name;
    screenData.makeBreadcrumb = true;
    screenData.PosterTransitionFrom(listItem.GetComponentInChildren<UITexture>());
    screenController.GoToEntity(screenData);
  }

  /// <summary>
  /// The index is applied to a freshly computed userChannelsData, which matches the panel as long
  /// as the model list has not changed.
  /// </summary>
  void HandleLanreniaChannelClick(GameObject buttonClicked, int channelListingIndex) {
    ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
    screenData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
    screenData.detailControllerData = userChannelsData[channelListingIndex].channel_uri;
    screenData.title = userChannelsData[channelListingIndex].name;
    screenData.PosterTransitionFrom(buttonClicked.GetComponentInChildren<UITexture>());
    screenController.GoToEntity(screenData);
  }

  /// <summary>
  /// The edit button's active state is the current mode, so each click flips it.
  /// </summary>
  void HandleEditButtonClick(GameObject go) {

    SetEditMode(!editButton.isButtonActive);
  }
  
  /// <summary>
  /// Deletes the model's current selection, then leaves edit mode, which also clears the selection
  /// and disables this button.
  /// </summary>
  void HandleDeleteSelectedButtonClick(GameObject go) {
    string[] selectedEntities = channelModel.GetSelectedEntities(channelId);
    channelModel.DeleteChannelEntity(userId, channelId, selectedEntities);
    AnalyticsManager.trackChannelEvent("delete-selection", channelId, "me");
    SetEditMode(false);
  }

  /// <summary>
  /// The target is recomputed from ownership: the Me screen when the signed-in user owns the
  /// channel, otherwise the owner's Lanrenia screen.
  /// </summary>
  void HandlePivotAuthorClick(GameObject go) {
    HardCodedEvleniaData.DetailsScreenType detailsScreenType =
      IsUserOwnedChannel() ?
        HardCodedEvleniaData.DetailsScreenType.Me : HardCodedEvleniaData.DetailsScreenType.Lanrenia;
    ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
    screenData.detailsScreenType = detailsScreenType;
    screenData.detailControllerData = userId;
    screenData.title = channelDetailData.owner.screen_name;
    screenData.PosterTransitionFrom(go.GetComponentInChildren<UITexture>());

    screenData.href = channelDetailData.self != null ? channelDetailData.self.href : null;
    screenController.GoToEntity(screenData);
  }


    /// <summary>
    /// The button is flipped before the server answers. HandleChannelPrivacyUpdated later sets it
    /// to the value the model reports, and sharing follows the new state at once.
    /// </summary>
    void HandleChannelPrivacyClick(GameObject go) {
      privacyButton.isButtonActive = !privacyButton.isButtonActive;
      
      string updatedState = privacyButton.isButtonActive ? "make-public" : "make-private";
      AnalyticsManager.trackPrivacyAction(updatedState, "channel");

      channelModel.SetChannelPrivacy(userId, channelId, privacyButton.isButtonActive);

      shareButton.isButtonEnabled = privacyButton.isButtonActive;
    }

  /// <summary>
  /// Button order matters: index 0 is Cancel and index 1 is Delete, which
  /// HandleConfirmDeleteChannel relies on.
  /// </summary>
  void ConfirmChannelDelete(GameObject go){
    ModalDialogController.DialogData dialogData = new ModalDialogController.DialogData();
    dialogData.message = Localization.instance.Get("Confirm Channel Deletion Message");
    dialogData.buttons = new string[] {
      Localization.instance.Get("Channel Cancel Button"),
      Localization.instance.Get("Channel Delete Button"),
    };
    dialogData.onCloseDialog += HandleConfirmDeleteChannel;
    GameObject.FindWithTag("Scene Scripts").GetComponent<ModalDialogController>().Enqueue(dialogData);
  }

  /// <summary>
  /// Needs the edit button, so it only runs on owned channels. Leaving edit mode saves the title:
  /// an empty title falls back to the current name, and a longer one is cut to 30 characters, so a
  /// 42-character title keeps its first 30. A rename is sent only when the result differs from the
  /// stored name.
  /// </summary>
  void SetEditMode(bool isEditMode) {
    detailsScreen.SetTitleEditMode(isEditMode);

    if (isEditMode) {
      channelEntitiesGrid.EnableEditing();
    } else {
      string updatedTitle = detailsScreen.title;
      if (string.IsNullOrEmpty(updatedTitle)) {
        updatedTitle = channelDetailData.name;
      } else {
        if (updatedTitle.Length > 30) {
          updatedTitle = updatedTitle.Substring(0, 30);
        }
      }
      if (updatedTitle != channelDetailData.name) {
        channelModel.ChangeChannelTitle(userId, channelId, updatedTitle);
        // Also written into the detail data so later comparisons and the share name use the new
        // title.
        channelDetailData.name = updatedTitle;
        string notificationMessage = string.Format(Localization.instance.Get("Channel Title Change Notification"), updatedTitle);
        SendMessage("CreateNotification", notificationMessage);
        screenController.RefreshRotorsOnScreenClose();
      }
      channelModel.ResetSelectedEntities();
      channelEntitiesGrid.DisableEditing();
      channelEntitiesGrid.deleteSelectedButton.isEnabled = false;
    }
    editButton.isButtonActive = isEditMode;
    editButton.GetComponentInChildren<UILabel>().text = isEditMode ? "Done" : "Edit";
  }
  
  /// <summary>
  /// Following leads to unfollow; NotFollowing leads to follow, or to a dialog first if the user's
  /// privacy setting blocks it. In any other state, such as Loading, the click does nothing.
  /// </summary>
  void HandleFollowButtonClick(GameObject followButtonObj) {
    EvleniaLogger.instance.Log("Handle follow button click: " + followButton.isFollowing);
    if (followButton.isFollowing) {  
      AnalyticsManager.trackFollowAction("unfollow", "channel");
      channelModel.UnFollowChannel(channelId);
      followButton.state = FollowButton.State.Loading;
    } else if (followButton.state == FollowButton.State.NotFollowing) {
      if (EvleniaPrefs.instance.allowFollowMe) {
        AnalyticsManager.trackFollowAction("follow", "channel");
        channelModel.FollowChannel(channelId);
        followButton.state = FollowButton.State.Loading;
      } else {
        ModalDialogController.DialogData dialogData = new ModalDialogController.DialogData();
        dialogData.message = Localization.instance.Get("Private User Follow Dialog Message");
        dialogData.buttons = new string[] {
          Localization.instance.Get("Private User Follow Dialog Cancel"),
          Localization.instance.Get("Private User Follow Dialog Confirm"),
        };
        dialogData.onCloseDialog += HandlePrivateUserFollowDialogClose;
        GameObject.FindWithTag("Scene Scripts").GetComponent<ModalDialogController>().Enqueue(dialogData);
      }
    }   
  }
  
  /// <summary>
  /// Refetching followers leads to HandleChannelFollowersData, which recomputes isFollowing from
  /// the new list and refreshes the followers panel.
  /// </summary>
  void HandleUnFollowChannelCompleted() {
    EvleniaLogger.instance.Log("MW response - unfollowed");
    followButton.isFollowing = false;
    channelModel.FetchChannelFollowers(channelId);
  }

  void HandleFollowChannelCompleted() {
    EvleniaLogger.instance.Log("MW response - followed");
    followButton.isFollowing = true;
    channelModel.FetchChannelFollowers(channelId);
  }
  
  void HandleChannelPrivacyUpdated(bool isPublic) {
    EvleniaLogger.instance.Log("channel is public: " + isPublic);
    // There is no button once the screen is left, nor on a channel of another user.
    if (privacyButton != null)
      privacyButton.isButtonActive = isPublic;
  }
  
  /// <summary>
  /// Ownership means the owner's users_uri equals the signed-in profile's users_uri; missing detail
  /// data or profile model counts as not owned.
  /// </summary>
  bool IsUserOwnedChannel() {
    return channelDetailData != null && myProfileModel != null && channelDetailData.owner.users_uri == myProfileModel.AboutLanreniaData.users_uri;
  }
  
  bool IsChannelPublic() {
    return channelDetailData.is_public;
  }
  
  /// <summary>
  /// The other entry point for building panels; it acts only if both data answers arrived during
  /// the poster animation.
  /// </summary>
  void HandlePosterTransitionComplete() {
    if (channelDetailsReady && userChannelsDataReady) {
      CreateContentPanels();
    }
  }

  /// <summary>
  /// Index 1 is the Delete button from ConfirmChannelDelete; Cancel and other indexes do nothing.
  /// </summary>
  void HandleConfirmDeleteChannel(int buttonIndex) {
    if (buttonIndex == 1) {
      channelModel.DeleteChannel(userId, channelId);
      AnalyticsManager.trackChannelEvent("delete", channelId, "me");
    }
  }

  /// <summary>
  /// Index 1 is the confirm button. The follow request is held back until the profile privacy
  /// update succeeds, and the button shows Loading meanwhile.
  /// </summary>
  void HandlePrivateUserFollowDialogClose(int buttonIndex) {
    if (buttonIndex == 1) {
      EvleniaPrefs.instance.allowFollowMe = true;
      myProfileModel.OnUpdatePrivacySucceeded += HandleUpdateMyPrivacySucceeded;
      myProfileModel.UpdateMyPrivacySetting(true);
      followButton.state = FollowButton.State.Loading;
    }
  }

  void HandleUpdateMyPrivacySucceeded() {
    // Unsubscribes first, so each confirmation sends exactly one follow request.
    myProfileModel.OnUpdatePrivacySucceeded -= HandleUpdateMyPrivacySucceeded;
    channelModel.FollowChannel(channelId);
  }

  /// <summary>
  /// Finishing a title edit ends edit mode, which also saves the new title through SetEditMode.
  /// </summary>
  void HandleUserChangedTitle(string newTitle) {
    SetEditMode(false);
  }  
  
}
