/*
 * Builds the current user's own profile details screen and fills it as data arrives. Setup adds
 * the edit-bio button, the ratings panel, an about panel when a bio exists and the genres panel,
 * then sends the first requests. The model events subscribed in Awake then drive a chain: similar
 * users arrive and fetch the user's channels, the channels fetch the followed channels, that event
 * requests the follower list, and the follower list requests the following list, each step adding
 * a scrolling list panel. Awake starts the component disabled, and the model-event handlers ignore
 * events while it is disabled.
 */
using UnityEngine;
using System;
using LanreniaProfile;
using ChannelDataNS;

public class MyProfileDetailController : AbstractDetailsScreenController
{
	public MyRatingsPanel myRatingsPanelPrefab;
	public MyGenresPanel myGenresPanelPrefab;
	public LanreniaBioSidebar lanreniaBioPrefab;
	/// <summary>
	/// Shared data source for the profile, genre, rating, follow and similar-user data. Awake
	/// subscribes to its events for the life of this object.
	/// </summary>
	public MyProfileModel myProfileModel;
	/// <summary>
	/// Source of the user's own channels and the channels they follow. Its listings are read again
	/// at click time, not copied.
	/// </summary>
	public ChannelModel channelModel;
	public RotorHudController rotorHudController;
	public GameObject editBioButtonPrefab;
	
	/// <summary>
	/// The panel references stay null until their panels are created. OnDisable clears the first
	/// four so that a later pass can build them again.
	/// </summary>
	private MyRatingsPanel myRatingsPanel;
	private MyGenresPanel myGenresPanel;
	private LanreniaBioSidebar lanreniaBioSidebar;
	/// <summary>
	/// A non-null value also makes HandleMyChannelsReceived ignore later channel events, so at most
	/// one "My Channels" panel is built per pass.
	/// </summary>
	private ScrollingListPanel myChannelsPanel;
	private ScrollingListPanel followingPanel;
	private ScrollingListPanel followerPanel;
	private ScrollingListPanel similarLanreniaPanel;
	private ScrollingListPanel myChannelFollowingPanel;
	
	/// <summary>
	/// Set in Setup from detailControllerData. The channel handlers compare it with incoming user
	/// ids, and the breadcrumb passes it on as screenData.
	/// </summary>
	private string uri;
	
	
	/// <summary>
	/// Reads the model's current listing on every access, so HandleChannelFollowingClick indexes
	/// whatever data the model holds when the click happens.
	/// </summary>
	public ChannelData[] channelFollowingData
	{
		get{ return this.channelModel.ChannelFollowingListing.data; }
	}

	/// <summary>
	/// Disables the component before subscribing, so every handler that checks enabled drops events
	/// until the component is enabled.
	/// </summary>
	private void Awake()
	{
		this.enabled = false;
		this.myProfileModel.OnEntitiesByGenreData += HandleEntitiesByGenreReceived;
		this.myProfileModel.OnEntitiesByRatingData += HandleEntitiesByRatingReceived;
		this.channelModel.OnChannelsOfUserData += HandleMyChannelsReceived;
		this.myProfileModel.OnFollowerList += HandleFollowerListReceived;
		this.myProfileModel.OnFollowingList += HandleFollowingListReceived;
		this.myProfileModel.OnSimilarLanrenia += HandleSimilarLanreniaReceived;
		this.channelModel.OnChannelFollowing += HandleChannelFollowing;
	}
	
	/// <summary>
	/// Removes exactly the seven subscriptions made in Awake. OnFavoriteGenresData is managed
	/// separately by Setup and HandleFavoriteGenresReceived.
	/// </summary>
	void OnDestroy()
	{
		this.myProfileModel.OnEntitiesByGenreData -= HandleEntitiesByGenreReceived;
		this.myProfileModel.OnEntitiesByRatingData -= HandleEntitiesByRatingReceived;
		this.channelModel.OnChannelsOfUserData -= HandleMyChannelsReceived;
		this.myProfileModel.OnFollowerList -= HandleFollowerListReceived;
		this.myProfileModel.OnFollowingList -= HandleFollowingListReceived;
		this.myProfileModel.OnSimilarLanrenia -= HandleSimilarLanreniaReceived;
		this.channelModel.OnChannelFollowing -= HandleChannelFollowing;
	}
	
	/// <summary>
	/// The number passed to each CreateContentPanel call differs per panel: 0 for ratings, 1 for
	/// about and 3 for genres here, and 4 to 8 for the lists built later by the event handlers.
	/// detailControllerData must be non-null, since ToString is called on it.
	/// </summary>
	public override void Setup( object detailControllerData, string href = null )
	{
		this.detailsScreen.SetLoading(false);
		// The string form of the screen data becomes the identity that HandleMyChannelsReceived
		// and HandleChannelFollowing match against.
		this.uri = detailControllerData.ToString();
		
		// Sends a "default" category action each time the screen is set up, before any tab or
		// filter has been chosen.
		AnalyticsManager.trackMyProfileCategoryAction("default", "default", "default");
		
		// Reads AboutLanreniaData without a readiness check, unlike GetBreadcrumbData, which tests
		// AboutReady first.
		this.detailsScreen.posterElement.DownloadPoster(this.myProfileModel.AboutLanreniaData.picture, true, HardCodedEvleniaData.DetailsScreenType.Me);
		
		// The edit-bio button's click goes to HandleEditProfileButtonClick, which broadcasts a
		// navigation message.
		Transform editBioButton = this.detailsScreen.CreateSidebarElement<Transform>( this.editBioButtonPrefab );
		editBioButton.GetComponentInChildren<UILabel>().text        = Localization.instance.Get("Fill Out Your Bio");
		UIEventListener.Get(editBioButton.gameObject).onClick      += HandleEditProfileButtonClick;
		
		// The ratings panel's tab clicks and filter clicks share one handler, because both just
		// re-request with the panel's current indices.
		this.myRatingsPanel            = this.detailsScreen.CreateContentPanel<MyRatingsPanel>(this.myRatingsPanelPrefab.gameObject, 0);
		this.myRatingsPanel.noEntitiesLabel.text        = Localization.instance.Get("No Entities For Me");
		this.myRatingsPanel.OnTabClicked               += HandleMyRatingsFilterClicked;
		this.myRatingsPanel.OnFilterClicked            += HandleMyRatingsFilterClicked;
		this.myRatingsPanel.OnEntityClicked            += HandleMyRatingsEntityClicked;
		
		// Tabs follow HardCodedEvleniaData.Ratings index for index. Later lookups use
		// selectedTabIndex to index straight back into Ratings, so the two must stay aligned.
		MyRatingsPanel.Tab[] tabData = new MyRatingsPanel.Tab[HardCodedEvleniaData.Ratings.Length];
		for( int i = 0; i < HardCodedEvleniaData.Ratings.Length; i++ )
		{
			tabData[i] = new MyRatingsPanel.Tab();
			tabData[i].id = HardCodedEvleniaData.Ratings[i].id;
			tabData[i].label = HardCodedEvleniaData.Ratings[i].name;
			tabData[i].spriteName = HardCodedEvleniaData.Ratings[i].sprite;
		}
		this.myRatingsPanel.SetTabs( tabData );
		
		// Filter labels are copied in array order, so selectedFilterIndex indexes straight back
		// into MyRatingsPanelEntityFilters to get the filter id.
		string[] filterData = new string[HardCodedEvleniaData.MyRatingsPanelEntityFilters.Length];
		for( int i = 0; i < HardCodedEvleniaData.MyRatingsPanelEntityFilters.Length; i++ )
		{
			filterData[i] = HardCodedEvleniaData.MyRatingsPanelEntityFilters[i].filterName;
		}
		this.myRatingsPanel.SetFilters( filterData );
		
		
		// The about panel is created only for a non-empty bio. An empty or null about_me adds no
		// panel.
		if( !String.IsNullOrEmpty(this.myProfileModel.AboutLanreniaData.about_me) )
		{	
			// This panel is created through screenController.detailsScreen rather than
			// this.detailsScreen, and no field keeps a reference to it.
			AboutPanel aboutPanel = this.screenController.detailsScreen.CreateContentPanel<AboutPanel>(Prefabtory.instance.contentPanels.aboutPanel, 1);
			aboutPanel.titleLabel.text   = Localization.instance.Get("About Me");
			aboutPanel.expandButtonText  = "Read Full Bio";
			aboutPanel.collapseButtonText  = "Hide Full Bio";
			aboutPanel.SetDescription(this.myProfileModel.AboutLanreniaData.about_me);
			aboutPanel.mpaaRatingSprite.gameObject.SetActive(false);
			aboutPanel.metadataLabel.gameObject.SetActive(false);
		}
		
		
		// Genre tabs are not set here. They depend on the favourite genres, which may not have
		// loaded yet.
		this.myGenresPanel             = this.detailsScreen.CreateContentPanel<MyGenresPanel>(this.myGenresPanelPrefab.gameObject, 3);
		this.myGenresPanel.noEntitiesLabel.text       = Localization.instance.Get("No Entities For Me");
		this.myGenresPanel.panelHeaderLabel.text        = Localization.instance.Get("My Favorite Genres");
		this.myGenresPanel.OnTabClicked               += HandleMyGenresFilterClicked;
		this.myGenresPanel.OnFilterClicked            += HandleMyGenresFilterClicked;
		this.myGenresPanel.OnEntityClicked            += HandleMyGenresEntityClicked;
		
		
		
		// If genres are already loaded, tabs and the first entity request happen at once.
		// Otherwise a one-shot subscription waits for them.
		if( this.myProfileModel.FavoriteGenresReady )
		{
			PopulateMyGenresPanelTabs();
			RequestEntitiesByGenre();
		}
		else
		{
			// This subscription is not removed in OnDestroy. HandleFavoriteGenresReceived removes
			// it on the first call that arrives while the component is enabled.
			this.myProfileModel.OnFavoriteGenresData += HandleFavoriteGenresReceived;
		}
		
		
		string[] genreFilterData = new string[HardCodedEvleniaData.MyGenresPanelEntityFilters.Length];
		for( int i = 0; i < HardCodedEvleniaData.MyGenresPanelEntityFilters.Length; i++ )
		{
			genreFilterData[i] = HardCodedEvleniaData.MyGenresPanelEntityFilters[i].filterName;
		}
		// The second argument selects filter 0 first, so the first genre request uses
		// MyGenresPanelEntityFilters[0].
		this.myGenresPanel.SetFilters( genreFilterData, 0 );
		
		
		// Uses the panel's selection right after SetTabs and SetFilters. If tab 0 and filter 0 are
		// selected, this sends Ratings[0].id with MyRatingsPanelEntityFilters[0].id.
		string ratingID = HardCodedEvleniaData.Ratings[this.myRatingsPanel.selectedTabIndex].id;
		string filterID = HardCodedEvleniaData.MyRatingsPanelEntityFilters[this.myRatingsPanel.selectedFilterIndex].id;
		this.myProfileModel.GetEntitiesByRating( ratingID, filterID );
		// Starts the chain of requests that builds the channel, channel-following, follower,
		// following and similar-user panels.
		this.myProfileModel.RequestSimilarLanrenia();
	}
	
	/// <summary>
	/// Returns null until the profile's about data is ready. After that it builds the breadcrumb
	/// from the picture, screen name and the uri saved in Setup.
	/// </summary>
	public override BreadcrumbModel.Data GetBreadcrumbData()
	{
		if( !this.myProfileModel.AboutReady ) return null;
		
		return new BreadcrumbModel.Data()
		{
			detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Me,
			imageUrl = myProfileModel.AboutLanreniaData.picture,
			name = myProfileModel.AboutLanreniaData.screen_name,
			screenData = this.uri
		};
	}
	
	
	/// <summary>
	/// Removes the click handlers this controller added to each panel and nulls the ratings,
	/// genres, channels, following and follower references. The channel-following and similar-user
	/// references are not nulled.
	/// </summary>
	private void OnDisable()
	{
		if( this.myRatingsPanel != null )
		{
			this.myRatingsPanel.OnTabClicked     -= HandleMyRatingsFilterClicked;
			this.myRatingsPanel.OnFilterClicked  -= HandleMyRatingsFilterClicked;
			this.myRatingsPanel.OnEntityClicked  -= HandleMyRatingsEntityClicked;
			this.myRatingsPanel = null;
		}
		if( this.myGenresPanel != null )
		{
			this.myGenresPanel.OnTabClicked     -= HandleMyGenresFilterClicked;
			this.myGenresPanel.OnFilterClicked  -= HandleMyGenresFilterClicked;
			this.myGenresPanel.OnEntityClicked  -= HandleMyGenresEntityClicked;
			this.myGenresPanel = null;
		}
		if( this.myChannelsPanel != null )
		{
			this.myChannelsPanel.onListItemClick -= HandleMyChannelClick;
			this.myChannelsPanel = null;
		}
		if( this.followingPanel != null )
		{
			this.followingPanel.onListItemClick -= HandleFollowingClick;
			this.followingPanel = null;
		}
		if( this.followerPanel != null )
		{
			this.followerPanel.onListItemClick -= HandleFollowerClick;
			this.followerPanel = null;
		}
		if( this.myChannelFollowingPanel != null )
		{
			this.myChannelFollowingPanel.onListItemClick -= HandleChannelFollowingClick;
		}
		if( this.similarLanreniaPanel != null )
		{
			this.similarLanreniaPanel.onListItemClick -= HandleSimilarLanreniaClick;
		}
	}
	
	
	
	
	
	/// <summary>
	/// Maps each model entity to a panel entity in the same order, so an entity's panel index
	/// equals its index in GenreEntityData.data. An empty result gives an empty array.
	/// </summary>
	private void HandleEntitiesByGenreReceived()
	{
		// Results that arrive while the component is disabled are dropped and leave the panel
		// unchanged.
		if(!this.enabled) return;
		
		LanreniaProfile.Entity[] myEntities = this.myProfileModel.GenreEntityData.data;
		MyGenresPanel.Entity[] mappedEntities = new MyGenresPanel.Entity[myEntities.Length];
		for( int i = 0; i < myEntities.Length; i++ )
		{
			mappedEntities[i] = new MyGenresPanel.Entity();
			mappedEntities[i].id = myEntities[i].uri;
			mappedEntities[i].imageUrl = myEntities[i].image_medium;
			mappedEntities[i].name = myEntities[i].name;
			mappedEntities[i].type = EvleniaDataUtils.EntityTypeToDetailsScreenType(myEntities[i].category.id);
			// Each genre entity also shows the sprite for the user's own rating, looked up by
			// my_rating.id.
			mappedEntities[i].ratingSprite = HardCodedEvleniaData.GetRatingData(myEntities[i].my_rating.id).sprite;
		}
		
		this.myGenresPanel.SetEntities( mappedEntities );
	}
	
	/// <summary>
	/// Same mapping as the genre handler, but without a rating sprite, because the ratings panel's
	/// tab already shows the rating.
	/// </summary>
	private void HandleEntitiesByRatingReceived()
	{
		if(!this.enabled) return;
		
		LanreniaProfile.Entity[] myEntities = this.myProfileModel.RatingEntityData.data;
		MyRatingsPanel.Entity[] mappedEntities = new MyRatingsPanel.Entity[myEntities.Length];
		for( int i = 0; i < myEntities.Length; i++ )
		{
			mappedEntities[i] = new MyRatingsPanel.Entity();
			mappedEntities[i].id = myEntities[i].uri;
			mappedEntities[i].imageUrl = myEntities[i].image_medium;
			mappedEntities[i].name = myEntities[i].name;
			mappedEntities[i].type = EvleniaDataUtils.EntityTypeToDetailsScreenType(myEntities[i].category.id);
		}
		
		this.myRatingsPanel.SetEntities( mappedEntities );
	}
	
	/// <summary>
	/// Handles favourite-genre data only once: it unsubscribes itself, fills the tabs and requests
	/// the first genre's entities.
	/// </summary>
	private void HandleFavoriteGenresReceived()
	{
		if(!this.enabled) return;
		
		this.myProfileModel.OnFavoriteGenresData -= HandleFavoriteGenresReceived;
		
		PopulateMyGenresPanelTabs();
		RequestEntitiesByGenre();
	}
	
	
	/// <summary>
	/// Clears the shown entities, then requests entities for the current tab and filter. The new
	/// list arrives later through HandleEntitiesByRatingReceived.
	/// </summary>
	private void HandleMyRatingsFilterClicked()
	{
		this.myRatingsPanel.SetEntities( null );
		
		string ratingID = HardCodedEvleniaData.Ratings[this.myRatingsPanel.selectedTabIndex].id;
		string filterID = HardCodedEvleniaData.MyRatingsPanelEntityFilters[this.myRatingsPanel.selectedFilterIndex].id;
		this.myProfileModel.GetEntitiesByRating( ratingID, filterID );
		
		this.trackCurrentRatingsState();
	}
	
	/// <summary>
	/// entityIndex indexes RatingEntityData.data directly. This holds because
	/// HandleEntitiesByRatingReceived kept the same order when it built the panel.
	/// </summary>
	private void HandleMyRatingsEntityClicked( GameObject listItem, int entityIndex )
	{
		LanreniaProfile.Entity data = this.myProfileModel.RatingEntityData.data[entityIndex];
		
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType(data.category.id);
		setupData.detailControllerData = data.uri;
		setupData.title = data.name;
		setupData.PosterTransitionFrom( listItem.GetComponentInChildren<UITexture>() );				
		
		this.screenController.GoToEntity(setupData);
		
		AnalyticsManager.trackPivotDetailEvent("my-profile-ratings", data.category.name, data.uri);
	}
	
	
	/// <summary>
	/// Clears the genre entities and re-requests with the current tab and filter. The result
	/// arrives through HandleEntitiesByGenreReceived.
	/// </summary>
	private void HandleMyGenresFilterClicked()
	{
		this.myGenresPanel.SetEntities( null );
		
		RequestEntitiesByGenre();
		
		this.trackCurrentGenreState();
	}
	
	/// <summary>
	/// Opens the clicked entity's own details screen, indexing GenreEntityData.data the same way
	/// the ratings click does.
	/// </summary>
	private void HandleMyGenresEntityClicked( GameObject listItem, int entityIndex )
	{
		LanreniaProfile.Entity data = this.myProfileModel.GenreEntityData.data[entityIndex];
		
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType(data.category.id);
		setupData.detailControllerData = data.uri;
		setupData.title = data.name;
		setupData.PosterTransitionFrom( listItem.GetComponentInChildren<UITexture>() );
		
		this.screenController.GoToEntity(setupData);
		
		AnalyticsManager.trackPivotDetailEvent("my-profile-genres", data.category.name, data.uri);
	}
	
	
	
	
	/// <summary>
	/// Tab ids and images come from GenreDataList, while RequestEntitiesByGenre looks up the genre
	/// id in GenreList by the same selected tab index.
	/// </summary>
	private void PopulateMyGenresPanelTabs()
	{
		LanreniaProfile.GenreData[] genreDataList = this.myProfileModel.GenreDataList;
		MyGenresPanel.Tab[] tabData = new MyGenresPanel.Tab[this.myProfileModel.GenreList.Count];
		for( int i = 0; i < genreDataList.Length; i++ )
		{
			tabData[i] = new MyGenresPanel.Tab();
			tabData[i].genreImageUrl = genreDataList[i].url;
			tabData[i].id = genreDataList[i].id;
		}
		
		// Selects tab 0, so the request that follows uses GenreList[0].
		this.myGenresPanel.SetTabs( tabData, 0 );
	}
	
	/// <summary>
	/// Called after the tabs are set. For example, tab 2 with filter 1 sends GenreList[2] and
	/// MyGenresPanelEntityFilters[1].id.
	/// </summary>
	private void RequestEntitiesByGenre()
	{
		string genreID = this.myProfileModel.GenreList[this.myGenresPanel.selectedTabIndex];
		string filterID = HardCodedEvleniaData.MyGenresPanelEntityFilters[this.myGenresPanel.selectedFilterIndex].id;
		this.myProfileModel.GetEntitiesByGenre( genreID, filterID );
	}
	
	
	
	/// <summary>
	/// Records the action, then broadcasts "IntentWindowNavForward" with the settings controller's
	/// type name to this GameObject and its children. RequireReceiver makes Unity log an error if
	/// no component handles it.
	/// </summary>
	private void HandleEditProfileButtonClick( GameObject button )
	{
		AnalyticsManager.trackSettingsAction("edit-profile");
		
		this.BroadcastMessage( "IntentWindowNavForward", typeof(ProfileSettingsController2).Name, SendMessageOptions.RequireReceiver );
	}
	
	
	
	/// <summary>
	/// Reports the current rating tab and filter ids, looked up the same way as the request that
	/// was just made.
	/// </summary>
	private void trackCurrentRatingsState()
	{
		string ratingID = HardCodedEvleniaData.Ratings[this.myRatingsPanel.selectedTabIndex].id;
		string filterID = HardCodedEvleniaData.MyRatingsPanelEntityFilters[this.myRatingsPanel.selectedFilterIndex].id;
		
		AnalyticsManager.trackMyProfileCategoryAction("ratings", ratingID, filterID);
	}
	
	/// <summary>
	/// Reports the current genre id and filter id after a genre tab or filter change.
	/// </summary>
	private void trackCurrentGenreState()
	{
		string genreID = this.myProfileModel.GenreList[this.myGenresPanel.selectedTabIndex];
		string filterID = HardCodedEvleniaData.MyGenresPanelEntityFilters[this.myGenresPanel.selectedFilterIndex].id;
		
		AnalyticsManager.trackMyProfileCategoryAction("genre", genreID, filterID);
	}
	
	/// <summary>
	/// Acts only when the event is for this screen's uri or the profile's users_uri, and only if no
	/// channels panel exists yet. It then fetches followed channels and builds the panel.
	/// </summary>
	private void HandleMyChannelsReceived( string userId, string channelUri )
	{
		if( !this.enabled ) return;
		
		if((this.uri != userId && this.uri != myProfileModel.AboutLanreniaData.users_uri)
			|| this.myChannelsPanel != null)
			return;
		
		this.channelModel.FetchChannelFollowing(this.uri);
		CreateMyChannelsPanel();
	}
	
	private void CreateMyChannelsPanel()
	{	
		// Reads the listing stored under "me", the same key that HandleSimilarLanreniaReceived
		// fetched.
		ChannelDataListing channelListing = this.channelModel.GetChannelListing("me");
		// With no channels, no panel is created and myChannelsPanel stays null, so a later
		// channels event can try again.
		if( channelListing.data != null
			&& channelListing.data.Length > 0 )
		{
			ScrollingListPanelItem1.Data[] usersData = new ScrollingListPanelItem1.Data[channelListing.data.Length];
			for( int i = 0; i < channelListing.data.Length; i++ )
			{
				usersData[i] = new ScrollingListPanelItem1.Data();
				usersData[i].imagePath = channelListing.data[i].image_large;
				usersData[i].name = channelListing.data[i].name;
				usersData[i].id = channelListing.data[i].channel_uri;
				usersData[i].entityType = HardCodedEvleniaData.DetailsScreenType.Channel;
				// Channel images are shown with caching turned off.
				usersData[i].useCache = false;
			}
			
			this.myChannelsPanel = this.detailsScreen.CreateContentPanel<ScrollingListPanel>( Prefabtory.instance.contentPanels.scrollingListPanel, 4);
			this.myChannelsPanel.title = Localization.instance.Get("My Channels");
			this.myChannelsPanel.onListItemClick += HandleMyChannelClick;
			this.myChannelsPanel.SetListItems( Prefabtory.instance.contentPanels.scrollingListPanelItem1, usersData );
		}
	}
	
	/// <summary>
	/// Looks up the "me" listing again at click time, so the index refers to the model's current
	/// data.
	/// </summary>
	private void HandleMyChannelClick( GameObject buttonClicked, int channelListingIndex)
	{
		ChannelDataListing channelListing = this.channelModel.GetChannelListing("me");
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
		setupData.detailControllerData = channelListing.data[channelListingIndex].channel_uri;
		setupData.title = channelListing.data[channelListingIndex].name;
		setupData.PosterTransitionFrom( buttonClicked.GetComponentInChildren<UITexture>() );		
		
		this.screenController.GoToEntity(setupData);
	}
	
	/// <summary>
	/// Requests the follower list on every enabled call, even when no panel is built. This is the
	/// step that continues the loading chain.
	/// </summary>
	private void HandleChannelFollowing( string userUri )
	{
		if( !this.enabled ) return;

		this.myProfileModel.RequestMyFollowerList();
		
		// Builds the panel only when there are followed channels and the event is for this
		// screen's uri.
		if(this.channelFollowingData != null && this.channelFollowingData.Length > 0
		    && userUri.Equals(this.uri))
		{
			ScrollingListPanelItem1.Data[] usersData = new ScrollingListPanelItem1.Data[this.channelFollowingData.Length];
			for( int i = 0; i < this.channelFollowingData.Length; i++ )
			{
				usersData[i] = new ScrollingListPanelItem1.Data();
				usersData[i].imagePath = this.channelFollowingData[i].image_large;
				usersData[i].name = this.channelFollowingData[i].name;
				usersData[i].id = this.channelFollowingData[i].channel_uri;
				usersData[i].entityType = HardCodedEvleniaData.DetailsScreenType.Channel;
				usersData[i].useCache = false;
			}
			this.myChannelFollowingPanel = this.detailsScreen.CreateContentPanel<ScrollingListPanel>( Prefabtory.instance.contentPanels.scrollingListPanel, 5);
			this.myChannelFollowingPanel.title = Localization.instance.Get("Channels I Follow");
			this.myChannelFollowingPanel.onListItemClick += HandleChannelFollowingClick;
			this.myChannelFollowingPanel.SetListItems( Prefabtory.instance.contentPanels.scrollingListPanelItem1, usersData );
		}
	}
	
	private void HandleChannelFollowingClick( GameObject buttonClicked, int channelListingIndex)
	{
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
		setupData.detailControllerData = this.channelFollowingData[channelListingIndex].channel_uri;
		setupData.title = this.channelFollowingData[channelListingIndex].name;
		setupData.PosterTransitionFrom( buttonClicked.GetComponentInChildren<UITexture>() );		
		
		this.screenController.GoToEntity(setupData);
	}
	
	
	/// <summary>
	/// Builds the following panel, the last link in the loading chain.
	/// </summary>
	private void HandleFollowingListReceived()
	{
		if( !this.enabled ) return;
		CreateFollowingPanel();
	}
	
	private void CreateFollowingPanel()
	{	
		FollowData[] followingData = this.myProfileModel.FollowingData.data;
		
		// Logs the count, with 0 for a null list, before deciding whether to build.
		EvleniaLogger.instance.Log("Following count: "+(followingData != null ? followingData.Length : 0), false );
		
		// With no followed users, no panel is added and followingPanel stays null.
		if( followingData != null && followingData.Length > 0 )
		{
			ScrollingListPanelItem1.Data[] usersData = new ScrollingListPanelItem1.Data[followingData.Length];
			for( int i = 0; i < followingData.Length; i++ )
			{
				usersData[i] = new ScrollingListPanelItem1.Data();
				usersData[i].imagePath = followingData[i].picture;
				usersData[i].name = followingData[i].screen_name;
				usersData[i].id = followingData[i].users_uri;
				usersData[i].entityType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
				usersData[i].useCache = false;
			}
			
			this.followingPanel = this.detailsScreen.CreateContentPanel<ScrollingListPanel>( Prefabtory.instance.contentPanels.scrollingListPanel, 6);
			this.followingPanel.title = Localization.instance.Get("People You Are Following");
			this.followingPanel.SetListItems( Prefabtory.instance.contentPanels.scrollingListPanelItem1, usersData );
			this.followingPanel.onListItemClick += HandleFollowingClick;
		}
	}
	
	/// <summary>
	/// Index into FollowingData.data, whose order matches the panel items built in
	/// CreateFollowingPanel.
	/// </summary>
	private void HandleFollowingClick( GameObject buttonClicked, int index)
	{
		EvleniaLogger.instance.Log("Following clicked: "+index, false );
		
		FollowData[] followingData = this.myProfileModel.FollowingData.data;
		
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
		setupData.detailControllerData = followingData[index].users_uri;
		setupData.title = followingData[index].name;
		setupData.PosterTransitionFrom( buttonClicked.GetComponentInChildren<UITexture>() );		
		
		this.screenController.GoToEntity(setupData);
	}
	
	/// <summary>
	/// Asks for the following list every time the follower list arrives while this screen is shown.
	/// </summary>
	private void HandleFollowerListReceived()
	{
		// Ignored while disabled. Otherwise it continues the chain before building the follower
		// panel.
		if( !this.enabled ) return;
		this.myProfileModel.RequestMyFollowingList();
		CreateFollowerPanel();
	}
	
	/// <summary>
	/// Builds the follower panel only when the list has entries. User images are shown with caching
	/// off, as in the following panel.
	/// </summary>
	private void CreateFollowerPanel()
	{	
		FollowData[] followerData = this.myProfileModel.FollowerData.data;
		
		if( followerData != null && followerData.Length > 0 )
		{
			ScrollingListPanelItem1.Data[] usersData = new ScrollingListPanelItem1.Data[followerData.Length];
			for( int i = 0; i < followerData.Length; i++ )
			{
				usersData[i] = new ScrollingListPanelItem1.Data();
				usersData[i].imagePath = followerData[i].picture;
				usersData[i].name = followerData[i].screen_name;
				usersData[i].id = followerData[i].users_uri;
				usersData[i].entityType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
				usersData[i].useCache = false;
			}
			
			this.followerPanel = this.detailsScreen.CreateContentPanel<ScrollingListPanel>( Prefabtory.instance.contentPanels.scrollingListPanel, 7);
			this.followerPanel.title = Localization.instance.Get("Your Followers");
			this.followerPanel.SetListItems( Prefabtory.instance.contentPanels.scrollingListPanelItem1, usersData );
			this.followerPanel.onListItemClick += HandleFollowerClick;
		}
	}
	
	/// <summary>
	/// Opens the clicked follower's profile, indexing FollowerData.data in the order used to build
	/// the panel.
	/// </summary>
	private void HandleFollowerClick( GameObject buttonClicked, int index)
	{
		EvleniaLogger.instance.Log("Follower clicked: "+index, false );
		
		FollowData[] followerData = this.myProfileModel.FollowerData.data;
		
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
		setupData.detailControllerData = followerData[index].users_uri;
		setupData.title = followerData[index].name;
		setupData.PosterTransitionFrom( buttonClicked.GetComponentInChildren<UITexture>() );		
		
		this.screenController.GoToEntity(setupData);
	}
	
	
	/// <summary>
	/// Fetches the user's channels before building this panel, which starts the next step of the
	/// loading chain.
	/// </summary>
	private void HandleSimilarLanreniaReceived()
	{
		if( !this.enabled ) return;
		this.channelModel.FetchChannelsOfUser("me");
		CreateSimilarLanreniaPanel();
	}
	
	/// <summary>
	/// Uses the second item prefab, which can show an overlay value.
	/// </summary>
	private void CreateSimilarLanreniaPanel()
	{	
		LanreniaProfile.Lanrenia[] similarLanreniaData = this.myProfileModel.SimilarLanreniaData.data;
		
		EvleniaLogger.instance.Log("Similar Fayvers Count: "+(similarLanreniaData != null ? similarLanreniaData.Length : 0), false );
		
		if( similarLanreniaData != null && similarLanreniaData.Length > 0 )
		{
			ScrollingListPanelItem2.Data[] usersData = new ScrollingListPanelItem2.Data[similarLanreniaData.Length];
			for( int i = 0; i < similarLanreniaData.Length; i++ )
			{
				usersData[i] = new ScrollingListPanelItem2.Data();
				usersData[i].imagePath = similarLanreniaData[i].picture;
				usersData[i].name = similarLanreniaData[i].screen_name;
				usersData[i].id = similarLanreniaData[i].users_uri;
				usersData[i].entityType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
				// The similarity value is shown as its default ToString text.
				usersData[i].overlayValue = similarLanreniaData[i].similarity.ToString();
			}
			
			this.similarLanreniaPanel = this.detailsScreen.CreateContentPanel<ScrollingListPanel>( Prefabtory.instance.contentPanels.scrollingListPanel, 8);
			this.similarLanreniaPanel.title = Localization.instance.Get("People You May Want To Follow");
			this.similarLanreniaPanel.SetListItems( Prefabtory.instance.contentPanels.scrollingListPanelItem2, usersData );
			this.similarLanreniaPanel.onListItemClick += HandleSimilarLanreniaClick;
		}
	}
	
	/// <summary>
	/// Opens the selected similar user's profile, using screen_name as the screen title.
	/// </summary>
	private void HandleSimilarLanreniaClick( GameObject buttonClicked, int index)
	{
		EvleniaLogger.instance.Log("Similar Lanrenia Clicked: "+index, false );
		
		LanreniaProfile.Lanrenia[] similarLanreniaData = this.myProfileModel.SimilarLanreniaData.data;
		
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
		setupData.detailControllerData = similarLanreniaData[index].users_uri;
		setupData.title = similarLanreniaData[index].screen_name;
		setupData.PosterTransitionFrom( buttonClicked.GetComponentInChildren<UITexture>() );		
		
		this.screenController.GoToEntity(setupData);
	}
}
