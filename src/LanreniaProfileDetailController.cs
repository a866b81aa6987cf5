/*
 * Drives the profile details screen for one member uri. Setup stores the uri and asks
 * LanreniaProfileModel for the profile, and every later step runs from a model or panel event. The
 * bio reply decides whether the member is a Lanrenia member or a "facebook"-type member, then
 * builds the matching content panels, sidebar buttons and first ratings and genre requests. For
 * Lanrenia members a chain of replies follows: channels, then followers, then the following list,
 * each reply starting the next request. The data handlers check the uri field, the enabled flag or
 * both before touching panels, and OnDisable undoes the per-member subscriptions.
 */
using System;
using System.Collections;

using UnityEngine;

//------------------------------------------------------------------------------
public class LanreniaProfileDetailController : AbstractDetailsScreenController
{
	#region Inspector Variables

	/// <summary>
	/// Prefabs cloned into the details screen by HandleBioData; which of them are used depends on
	/// the member type.
	/// </summary>
	public MyRatingsPanel ratingsPanelPrefab;
	public FacebookRatingsPanel facebookRatingsPanelPrefab;
	public MyGenresPanel genresPanelPrefab;
	public LanreniaBioSidebar lanreniaBioPrefab;
	/// <summary>
	/// Shared model whose events are subscribed in Awake; its lanreniaUri and data fields are read
	/// by the handlers below.
	/// </summary>
	public LanreniaProfileModel lanreniaProfileModel;
	public InviteButton inviteButtonPrefab;
	public FollowButton followButtonPrefab;
	public GeneralMessagePanel generalMessagePanelPrefab;
	/// <summary>
	/// Supplies the viewer's own profile uri and screen name, used for the follow state and the
	/// invite text, and the privacy update call.
	/// </summary>
	public MyProfileModel myProfileModel;
	/// <summary>
	/// Source of the member's channel listing; its reply starts the follower and following
	/// requests.
	/// </summary>
	public ChannelModel channelModel;

	#endregion

	#region Private and Protected Member Variables

	/// <summary>
	/// Created only for Lanrenia members in HandleBioData, so it stays null for "facebook"-type
	/// members.
	/// </summary>
	private FollowButton followButton;

	private ScrollingListPanel followingPanel;
	private ScrollingListPanel followerPanel;
	/// <summary>
	/// Besides holding the panel, a non-null value makes HandleLanreniaChannelsReceived ignore
	/// further channel replies.
	/// </summary>
	private ScrollingListPanel myChannelsPanel;

	// Content Panels
	private MyRatingsPanel ratingsPanel;
	/// <summary>
	/// Built instead of ratingsPanel when the member's type is "facebook"; each HandleBioData run
	/// creates exactly one of the two.
	/// </summary>
	private FacebookRatingsPanel facebookRatingsPanel;
	private MyGenresPanel genresPanel;

	// Sidebar
	private LanreniaBioSidebar lanreniaBioSidebar;

	/// <summary>
	/// Member uri given to Setup; replies whose lanreniaUri or userId differs from it are ignored.
	/// </summary>
	private string uri;

	/// <summary>
	/// Set only in HandleBioData and read by the analytics calls, the click handlers and the
	/// follower handler.
	/// </summary>
	private bool isNotLanrenia;
	/// <summary>
	/// Found on the "Global Scripts" object in Awake and used only to send invites.
	/// </summary>
	private EvleniaFacebook m_facebookAuth;
	
	#endregion

	#region Unity/MonoBehaviour Function Handlers

	//--------------------------------------------------------------------------
	private void Awake()
	{
		// Starts disabled, so the handlers' enabled checks drop replies until the component is
		// enabled.
		enabled = false;
		// Subscriptions made here last for the component's lifetime and are removed in OnDestroy.
		// The ratings, favourite genres and privacy subscriptions are made per member instead and
		// removed in OnDisable.
		this.lanreniaProfileModel.OnBioData += this.HandleBioData;
		this.lanreniaProfileModel.OnEntitiesByGenreData += this.HandleEntitiesByGenreReceived;
		this.lanreniaProfileModel.OnFollowerList += this.HandleFollowerListReceived;
		this.lanreniaProfileModel.OnFollowingList += this.HandleFollowingListReceived;

		this.lanreniaProfileModel.OnUnfollow += this.HandleUnfollowLanreniaCompleted;
		this.lanreniaProfileModel.OnFollow += this.HandleFollowLanreniaCompleted;

		// Needs an object tagged "Global Scripts" in the scene; FindWithTag returns null when
		// there is none, and the next line would then throw.
		GameObject globalScripts = GameObject.FindWithTag("Global Scripts");
		m_facebookAuth = globalScripts.GetComponent<EvleniaFacebook>();

		this.channelModel.OnChannelsOfUserData += this.HandleLanreniaChannelsReceived;
	}

	//--------------------------------------------------------------------------
	private void OnDestroy()
	{
		// Mirrors each subscription from Awake so the models stop calling into a destroyed
		// component.
		this.lanreniaProfileModel.OnBioData -= this.HandleBioData;
		this.lanreniaProfileModel.OnEntitiesByGenreData -= this.HandleEntitiesByGenreReceived;
		this.lanreniaProfileModel.OnFollowerList -= this.HandleFollowerListReceived;
		this.lanreniaProfileModel.OnFollowingList -= this.HandleFollowingListReceived;
		this.lanreniaProfileModel.OnUnfollow -= this.HandleUnfollowLanreniaCompleted;
		this.lanreniaProfileModel.OnFollow -= this.HandleFollowLanreniaCompleted;

		this.channelModel.OnChannelsOfUserData -= this.HandleLanreniaChannelsReceived;
	}

	//--------------------------------------------------------------------------
	public override void Setup(object detailControllerData, string href = null)
	{
		// The payload is the member uri; calling ToString on a null payload throws, so Setup needs
		// a value.
		this.uri = detailControllerData.ToString();
		// isNotLanrenia still holds the previous member's value at this point, because it is only
		// updated when bio data arrives.
		if (isNotLanrenia)
		{
			AnalyticsManager.trackNonLanreniaProfileCategoryAction ("default", "default", "default");
		}
		else
		{
			AnalyticsManager.trackLanreniaProfileCategoryAction ("default", "default", "default");
		}
		// The reply comes back through OnBioData to HandleBioData, which also clears the loading
		// state set below.
		lanreniaProfileModel.RequestLanreniaProfile(this.uri);

		base.detailsScreen.SetLoading(true);
	}

	//--------------------------------------------------------------------------
	public override BreadcrumbModel.Data GetBreadcrumbData()
	{
		// Returns null while the about data is missing or still describes another member. For
		// example, right after Setup switches from member A to member B and before B's bio reply
		// arrives, no breadcrumb is built that pairs A's name with B's uri.
		if( !this.lanreniaProfileModel.AboutReady || this.uri != this.lanreniaProfileModel.AboutLanreniaData.users_uri )
		{
			return null;
		}

		return new BreadcrumbModel.Data() {
			detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia,
			imageUrl = this.lanreniaProfileModel.AboutLanreniaData.picture,
			name = this.lanreniaProfileModel.AboutLanreniaData.screen_name,
			screenData = this.uri
		};
	}

	//--------------------------------------------------------------------------
	private void OnDisable()
	{
		// Both ratings handlers are removed because only one was added, depending on the member
		// type, and removing a delegate that was never subscribed does nothing.
		this.lanreniaProfileModel.OnFavoriteGenresData -= this.HandleFavoriteGenresReceived;
		this.lanreniaProfileModel.OnEntitiesByRatingData -= this.HandleLikedEntitiesReceived;
		this.lanreniaProfileModel.OnEntitiesByRatingData -= this.HandleEntitiesByRatingReceived;

		// Drops a pending privacy-then-follow sequence that was started from the private-user
		// dialog.
		this.myProfileModel.OnUpdatePrivacySucceeded -= this.HandleUpdateMyPrivacySucceeded;

		// LanreniaProfile Ratings Panel
		if( this.ratingsPanel != null )
		{
			// Tab and filter clicks share one handler, so it is removed from both events.
			this.ratingsPanel.OnTabClicked -= this.HandleRatingsFilterClicked;
			this.ratingsPanel.OnFilterClicked -= this.HandleRatingsFilterClicked;
			this.ratingsPanel.OnEntityClicked -= this.HandleRatingsEntityClicked;
			this.ratingsPanel = null;
		}

		if (this.facebookRatingsPanel != null) 
		{
			this.facebookRatingsPanel.OnFilterClicked -= this.HandleFacebookRatingsFilterClicked;
			this.facebookRatingsPanel.OnEntityClicked -= this.HandleFacebookRatingsEntityClicked;
		}

		// LanreniaProfile Genres Panel
		if( this.genresPanel != null )
		{
			this.genresPanel.OnTabClicked -= this.HandleGenresFilterClicked;
			this.genresPanel.OnFilterClicked -= this.HandleGenresFilterClicked;
			this.genresPanel.OnEntityClicked -= this.HandleGenresEntityClicked;
			this.genresPanel = null;
		}

		if( this.followingPanel != null )
		{
			this.followingPanel.onListItemClick -= this.HandleFollowingClick;
			this.followingPanel = null;
		}

		if( this.followerPanel != null )
		{
			this.followerPanel.onListItemClick -= this.HandleFollowerClick;
			this.followerPanel = null;
		}

		if( this.myChannelsPanel != null )
		{
			this.myChannelsPanel.onListItemClick -= this.HandleLanreniaChannelClick;
		}
	}

	#endregion

	#region Event Handlers

	//--------------------------------------------------------------------------
	private void HandleEntitiesByGenreReceived()
	{
		// Responses after disabling, or for a member other than the one this screen was set up
		// with, are ignored, so a late reply cannot fill a panel that is gone.
		if( !enabled || this.lanreniaProfileModel.lanreniaUri != this.uri )
		{
			return;
		}

		// Builds one panel entity per model entity, in the same order, so an index from
		// OnEntityClicked maps straight back into GenreEntityData.data in
		// HandleGenresEntityClicked.
		LanreniaProfile.Entity[] entityData = this.lanreniaProfileModel.GenreEntityData.data;
		MyGenresPanel.Entity[] entities = new MyGenresPanel.Entity[entityData.Length];
		for( int i=0; i<entityData.Length; ++i )
		{
			entities[i] = new MyGenresPanel.Entity();
			entities[i].id = entityData[i].uri;
			entities[i].imageUrl = entityData[i].image_medium;
			entities[i].name = entityData[i].name;
			// The category id picks which details screen type opens when the entity is tapped.
			entities[i].type = EvleniaDataUtils.EntityTypeToDetailsScreenType( entityData[i].category.id );
			// Shows the entity's my_rating as a sprite looked up in the hard-coded rating table.
			entities[i].ratingSprite = HardCodedEvleniaData.GetRatingData(entityData[i].my_rating.id).sprite;
		}

		this.genresPanel.SetEntities( entities );
	}

	//--------------------------------------------------------------------------
	private void HandleEntitiesByRatingReceived()
	{
		// Subscribed only for Lanrenia members. It and HandleLikedEntitiesReceived both read
		// RatingEntityData, which is why HandleBioData attaches only one of them.
		if( this.lanreniaProfileModel.lanreniaUri != this.uri )
		{
			return;
		}

		LanreniaProfile.Entity[] entityData = this.lanreniaProfileModel.RatingEntityData.data;
		MyRatingsPanel.Entity[] entities = new MyRatingsPanel.Entity[entityData.Length];
		for( int i=0; i<entityData.Length; ++i )
		{
			entities[i] = new MyRatingsPanel.Entity();
			entities[i].id = entityData[i].uri;
			entities[i].imageUrl = entityData[i].image_medium;
			entities[i].name = entityData[i].name;
			entities[i].type = EvleniaDataUtils.EntityTypeToDetailsScreenType( entityData[i].category.id );
		}

		this.ratingsPanel.SetEntities( entities );
	}

	//--------------------------------------------------------------------------
	private void HandleLikedEntitiesReceived()
	{
		if( this.lanreniaProfileModel.lanreniaUri != this.uri )
		{
			return;
		}

		// Same mapping as HandleEntitiesByRatingReceived, but it fills the social ratings panel,
		// which has no rating tab.
		LanreniaProfile.Entity[] entityData = this.lanreniaProfileModel.RatingEntityData.data;
		FacebookRatingsPanel.Entity[] entities = new FacebookRatingsPanel.Entity[entityData.Length];
		for( int i=0; i<entityData.Length; ++i )
		{
			entities[i] = new FacebookRatingsPanel.Entity();
			entities[i].id = entityData[i].uri;
			entities[i].imageUrl = entityData[i].image_medium;
			entities[i].name = entityData[i].name;
			entities[i].type = EvleniaDataUtils.EntityTypeToDetailsScreenType( entityData[i].category.id );
		}
		
		this.facebookRatingsPanel.SetEntities( entities );
	}


	//--------------------------------------------------------------------------
	private void HandleFavoriteGenresReceived()
	{
		if( this.lanreniaProfileModel.lanreniaUri != this.uri )
		{
			return;
		}

		// Unsubscribes itself so the tabs are built once per member, whether this runs from the
		// event or directly from HandleBioData.
		this.lanreniaProfileModel.OnFavoriteGenresData -= this.HandleFavoriteGenresReceived;
		
		LanreniaProfile.GenreData[] genreDataList = this.lanreniaProfileModel.GenreDataList;
		
		// Each tab's position is later used as an index into GenreList by RequestEntitiesByGenre
		// and trackCurrentGenreState.
		MyGenresPanel.Tab[] tabs = new MyGenresPanel.Tab[this.lanreniaProfileModel.GenreList.Count];
		for(int i=0; i<genreDataList.Length; ++i)
		{
			tabs[i] = new MyGenresPanel.Tab();
			tabs[i].genreImageUrl = genreDataList[i].url;
			tabs[i].id = genreDataList[i].id;
		}
		
		// Selects the first tab and requests its entities at once, so the genre panel fills
		// without a click.
		this.genresPanel.SetTabs(tabs, 0);
		this.RequestEntitiesByGenre();
	}

	#region Ratings Panel Handlers

	//--------------------------------------------------------------------------
	private void HandleRatingsFilterClicked()
	{
		// Empties the list first so old entities are not shown while the new request is pending;
		// the reply arrives in HandleEntitiesByRatingReceived.
		this.ratingsPanel.SetEntities(null);
		// Both indexes are positions in the hard-coded tables used to build the tabs and filters
		// in HandleBioData. For example, tab 2 with filter 0 sends Ratings[2].id together with
		// MyRatingsPanelEntityFilters[0].id.
		string rating = HardCodedEvleniaData.Ratings[this.ratingsPanel.selectedTabIndex].id;
		string filter = HardCodedEvleniaData.MyRatingsPanelEntityFilters[this.ratingsPanel.selectedFilterIndex].id;
		this.lanreniaProfileModel.GetEntitiesByRating( rating, filter );

		this.trackCurrentRatingsState ();
	}

	//--------------------------------------------------------------------------
	private void HandleFacebookRatingsFilterClicked()
	{
		this.facebookRatingsPanel.SetEntities(null);
		string filter = HardCodedEvleniaData.MyRatingsPanelEntityFilters[this.facebookRatingsPanel.selectedFilterIndex].id;
		// Social-network-only members have no rating tabs, so the fixed rating id "evlenia" is
		// sent instead of a selected tab.
		this.lanreniaProfileModel.GetEntitiesByRating("evlenia", filter );
		
		this.trackCurrentRatingsState ();
	}

	//--------------------------------------------------------------------------
	private void HandleRatingsEntityClicked( GameObject listItem, int entityIndex )
	{
		// entityIndex is a position in the last ratings reply, and it matches the panel's order
		// because the panel was filled from that same array.
		LanreniaProfile.Entity entity = this.lanreniaProfileModel.RatingEntityData.data[entityIndex];
		
		ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
		screenData.detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType( entity.category.id );
		screenData.detailControllerData = entity.uri;
		screenData.title = entity.name;
		// Hands the tapped item's UITexture to the setup data for the poster transition.
		screenData.PosterTransitionFrom( listItem.GetComponentInChildren<UITexture>() );
		
		this.screenController.GoToEntity( screenData );

		// The analytics tab name depends on the member type set by the latest bio reply.
		string tabName = this.isNotLanrenia ? "friend-profile-ratings" : "lanrenia-profile-ratings";
		AnalyticsManager.trackPivotDetailEvent (tabName, entity.category.name, entity.uri);
	}

	//--------------------------------------------------------------------------
	private void HandleFacebookRatingsEntityClicked( GameObject listItem, int entityIndex )
	{
		// Uses the same navigation as HandleRatingsEntityClicked, since both panels are filled
		// from RatingEntityData.
		LanreniaProfile.Entity entity = this.lanreniaProfileModel.RatingEntityData.data[entityIndex];
		
		ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
		screenData.detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType( entity.category.id );
		screenData.detailControllerData = entity.uri;
		screenData.title = entity.name;
		screenData.PosterTransitionFrom( listItem.GetComponentInChildren<UITexture>() );
		
		this.screenController.GoToEntity( screenData );
		
		string tabName = this.isNotLanrenia ? "friend-profile-ratings" : "lanrenia-profile-ratings";
		AnalyticsManager.trackPivotDetailEvent (tabName, entity.category.name, entity.uri);
	}


	#endregion

	#region Genres Panel Handlers

	//--------------------------------------------------------------------------
	private void HandleGenresFilterClicked()
	{
		// Clears the list, then requests entities for the current tab and filter; tab clicks and
		// filter clicks share this path.
		this.genresPanel.SetEntities(null);
		this.RequestEntitiesByGenre();

		this.trackCurrentGenreState ();
	}

	//--------------------------------------------------------------------------
	private void HandleGenresEntityClicked( GameObject listItem, int entityIndex )
	{
		// Unlike the ratings click handlers, this one sends no analytics event.
		LanreniaProfile.Entity entity = this.lanreniaProfileModel.GenreEntityData.data[entityIndex];

		ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
		screenData.detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType( entity.category.id );
		screenData.detailControllerData = entity.uri;
		screenData.title = entity.name;
		screenData.PosterTransitionFrom( listItem.GetComponentInChildren<UITexture>() );
		
		this.screenController.GoToEntity( screenData );
	}

	//--------------------------------------------------------------------------
	private void RequestEntitiesByGenre()
	{
		// The selected tab index is used directly as a position in GenreList, and the selected
		// filter index as a position in MyGenresPanelEntityFilters; the reply arrives in
		// HandleEntitiesByGenreReceived.
		string genre = this.lanreniaProfileModel.GenreList[this.genresPanel.selectedTabIndex];
		string filter = HardCodedEvleniaData.MyGenresPanelEntityFilters[this.genresPanel.selectedFilterIndex].id;
		this.lanreniaProfileModel.GetEntitiesByGenre( genre, filter );
	}

	//--------------------------------------------------------------------------
	private void trackCurrentRatingsState()
	{
		// The member type picks the panel: the social ratings panel exists only for non-Lanrenia
		// members, and ratingsPanel exists only for the others.
		if (this.isNotLanrenia) {
			// Social-only members have only a filter, so this event carries the filter id and no
			// rating.
			string category = HardCodedEvleniaData.MyRatingsPanelEntityFilters [this.facebookRatingsPanel.selectedFilterIndex].id;
			AnalyticsManager.trackNonLanreniaProfileCategoryAction ("ratings", category);
		}
		else {
			string rating = HardCodedEvleniaData.Ratings [this.ratingsPanel.selectedTabIndex].id;
			string filter = HardCodedEvleniaData.MyRatingsPanelEntityFilters [this.ratingsPanel.selectedFilterIndex].id;
			
			AnalyticsManager.trackLanreniaProfileCategoryAction ("ratings", rating, filter);
		}

	}

	//--------------------------------------------------------------------------
	private void trackCurrentGenreState()
	{
		// Uses the same index lookups as RequestEntitiesByGenre, so the logged genre and filter
		// match the request just sent.
		string category = lanreniaProfileModel.GenreList[this.genresPanel.selectedTabIndex];
		string filter = HardCodedEvleniaData.MyGenresPanelEntityFilters [this.genresPanel.selectedFilterIndex].id;
		if (this.isNotLanrenia) {
			AnalyticsManager.trackNonLanreniaProfileCategoryAction("genre", category, filter);

		}
		else {
			AnalyticsManager.trackLanreniaProfileCategoryAction ("genre", category, filter);
		}
	}

	#endregion

	//--------------------------------------------------------------------------
	private void HandleBioData()
	{
		// Both checks must pass: the component must be enabled and the reply must be for the uri
		// given to Setup.
		if (!enabled) {
			return;
		} else if (this.lanreniaProfileModel.lanreniaUri != this.uri)
		{
			return;
		}

		// Only the exact type "facebook" marks a non-Lanrenia member; any other value, including
		// null, counts as Lanrenia.
		this.isNotLanrenia = this.lanreniaProfileModel.AboutLanreniaData.type == "facebook";
		bool isLanrenia = !this.isNotLanrenia;

		// The bio data is enough to show the screen; the other panels appear as their own replies
		// come in.
		this.detailsScreen.SetLoading(false);

		if (isNotLanrenia) {
			// The message panel takes content index 0, where Lanrenia members get the ratings
			// panel instead.
			GeneralMessagePanel generalMessagePanel = detailsScreen.CreateContentPanel<GeneralMessagePanel> (generalMessagePanelPrefab.gameObject, 0);
			Hashtable msgReplacementStrings = new Hashtable ();
			msgReplacementStrings.Add ("<username>", lanreniaProfileModel.AboutLanreniaData.screen_name);
			// The hashtable replaces the "<username>" token in the localized text with the
			// member's screen name.
			generalMessagePanel.SetMessage (Localization.instance.Get ("Not Lanrenia Message"), msgReplacementStrings);
			
			// Adds the invite button to the sidebar and routes its clicks to
			// HandleInviteButtonClick.
			UIEventListener.Get(detailsScreen.CreateSidebarElement<InviteButton>(inviteButtonPrefab.gameObject).gameObject).onClick += HandleInviteButtonClick;
			facebookRatingsPanel = detailsScreen.CreateContentPanel<FacebookRatingsPanel> (facebookRatingsPanelPrefab.gameObject, 1);
			string headerText = Localization.instance.Get ("Facebook User Ratings Panel Header");
			
			facebookRatingsPanel.headerLabel.text = headerText.Replace ("<username>", lanreniaProfileModel.AboutLanreniaData.screen_name);
			facebookRatingsPanel.noEntitiesLabel.text = Localization.instance.Get ("No Entities For Lanrenia");

			facebookRatingsPanel.OnFilterClicked += this.HandleFacebookRatingsFilterClicked;
			facebookRatingsPanel.OnEntityClicked += this.HandleFacebookRatingsEntityClicked;
			
			// Filter labels follow the order of MyRatingsPanelEntityFilters, so
			// selectedFilterIndex can index that table directly in later lookups.
			string[] options = new string[HardCodedEvleniaData.MyRatingsPanelEntityFilters.Length];
			for(int i=0; i<HardCodedEvleniaData.MyRatingsPanelEntityFilters.Length; ++i)
			{
				options[i] = HardCodedEvleniaData.MyRatingsPanelEntityFilters[i].filterName;
			}
			facebookRatingsPanel.SetFilters(options);

			// The handler is subscribed before the request is sent, so the first reply is not
			// missed; that request uses whatever filter index the panel starts with.
			lanreniaProfileModel.OnEntitiesByRatingData += this.HandleLikedEntitiesReceived;
			string filter = HardCodedEvleniaData.MyRatingsPanelEntityFilters[this.facebookRatingsPanel.selectedFilterIndex].id;
			// Sends the fixed "evlenia" rating id, as HandleFacebookRatingsFilterClicked does.
			this.lanreniaProfileModel.GetEntitiesByRating("evlenia", filter);
		} else {
			// Lanrenia members get the tabbed ratings panel at content index 0.
			this.ratingsPanel = detailsScreen.CreateContentPanel<MyRatingsPanel>( this.ratingsPanelPrefab.gameObject, 0 );
			this.ratingsPanel.noEntitiesLabel.text = Localization.instance.Get("No Entities For Lanrenia");

			this.ratingsPanel.OnTabClicked += this.HandleRatingsFilterClicked;
			this.ratingsPanel.OnFilterClicked += this.HandleRatingsFilterClicked;
			this.ratingsPanel.OnEntityClicked += this.HandleRatingsEntityClicked;
			
			// One tab per entry in HardCodedEvleniaData.Ratings, in table order, so
			// selectedTabIndex indexes that table in the click and tracking code.
			MyRatingsPanel.Tab[] tabs = new MyRatingsPanel.Tab[HardCodedEvleniaData.Ratings.Length];
			for(int i=0; i<HardCodedEvleniaData.Ratings.Length; ++i)
			{
				tabs[i] = new MyRatingsPanel.Tab();
				tabs[i].id = HardCodedEvleniaData.Ratings[i].id;
				tabs[i].label = HardCodedEvleniaData.Ratings[i].name;
				tabs[i].spriteName = HardCodedEvleniaData.Ratings[i].sprite;
			}
			this.ratingsPanel.SetTabs(tabs);
			
			string[] options = new string[HardCodedEvleniaData.MyRatingsPanelEntityFilters.Length];
			for(int i=0; i<HardCodedEvleniaData.MyRatingsPanelEntityFilters.Length; ++i)
			{
				options[i] = HardCodedEvleniaData.MyRatingsPanelEntityFilters[i].filterName;
			}
			this.ratingsPanel.SetFilters(options);
			
			// Subscribed before the request, as in the other branch.
			this.lanreniaProfileModel.OnEntitiesByRatingData += this.HandleEntitiesByRatingReceived;
			string rating = HardCodedEvleniaData.Ratings[this.ratingsPanel.selectedTabIndex].id;
			string filter = HardCodedEvleniaData.MyRatingsPanelEntityFilters[this.ratingsPanel.selectedFilterIndex].id;
			this.lanreniaProfileModel.GetEntitiesByRating( rating, filter );
		}

		// The genres panel is built for both member types.
		this.genresPanel = this.detailsScreen.CreateContentPanel<MyGenresPanel>(this.genresPanelPrefab.gameObject, 3);
		this.genresPanel.noEntitiesLabel.text = Localization.instance.Get("No Entities For Lanrenia");
		string genresText = Localization.instance.Get ("Favorite Genres");
		this.genresPanel.panelHeaderLabel.text = genresText.Replace ("<username>", lanreniaProfileModel.AboutLanreniaData.screen_name);

		this.genresPanel.OnTabClicked += this.HandleGenresFilterClicked;
		this.genresPanel.OnFilterClicked += this.HandleGenresFilterClicked;
		this.genresPanel.OnEntityClicked += this.HandleGenresEntityClicked;
		
		// Favourite genres may already be loaded; if so the tabs are built now, otherwise when
		// OnFavoriteGenresData fires. Either way this runs before SetFilters below, so the first
		// genre request uses the panel's filter index as it stands at that moment.
		if(this.lanreniaProfileModel.FavoriteGenresReady)
		{
			this.HandleFavoriteGenresReceived();
		}
		else
		{
			this.lanreniaProfileModel.OnFavoriteGenresData += this.HandleFavoriteGenresReceived;
		}
		
		string[] genreOptions = new string[HardCodedEvleniaData.MyGenresPanelEntityFilters.Length];
		for(int i=0; i<HardCodedEvleniaData.MyGenresPanelEntityFilters.Length; ++i)
		{
			genreOptions[i] = HardCodedEvleniaData.MyGenresPanelEntityFilters[i].filterName;
		}
		this.genresPanel.SetFilters(genreOptions, 0);

		// We do this at the bottom because we assume that the EntityDetailsController will load 
		// and give us the poster image before our web request completes
		this.detailsScreen.posterElement.DownloadPoster(this.lanreniaProfileModel.AboutLanreniaData.picture, true, HardCodedEvleniaData.DetailsScreenType.Lanrenia);

		if (!isNotLanrenia) {
			// The follow button appears only for Lanrenia members; its starting follow state is
			// set when the follower list arrives.
			this.followButton = base.detailsScreen.CreateSidebarElement<FollowButton>(this.followButtonPrefab.gameObject);
			UIEventListener.Get(this.followButton.gameObject).onClick += this.HandleFollowButtonClick;

			// The about panel is added only when the member has a non-empty about_me.
			if ( !string.IsNullOrEmpty( this.lanreniaProfileModel.AboutLanreniaData.about_me ) ) {
				AboutPanel aboutPanel = this.detailsScreen.CreateContentPanel<AboutPanel>( Prefabtory.instance.contentPanels.aboutPanel, 2 );
				// The localized "About Lanrenia" text is a format string whose {0} receives the
				// screen name.
				aboutPanel.titleLabel.text = String.Format( Localization.instance.Get( "About Lanrenia" ), this.lanreniaProfileModel.AboutLanreniaData.screen_name );
				aboutPanel.expandButtonText = "Read Full Bio";
				aboutPanel.collapseButtonText = "Hide Full Bio";
				aboutPanel.metadataLabel.gameObject.SetActive(false);
				aboutPanel.mpaaRatingSprite.gameObject.SetActive(false);
				aboutPanel.SetDescription( this.lanreniaProfileModel.AboutLanreniaData.about_me );
			}
		}

		// Only Lanrenia members get a channel fetch; its reply goes on to start the follower and
		// following requests.
		if( isLanrenia )
		{
			this.channelModel.FetchChannelsOfUser(this.lanreniaProfileModel.AboutLanreniaData.users_uri);
		}
	}

	//--------------------------------------------------------------------------
	private void HandleFollowButtonClick(GameObject followButtonObj)
	{
		EvleniaLogger.instance.Log("Handle follow button click: " + this.followButton.isFollowing, false);
		// Only the Following and NotFollowing states do anything. A click while the button is in
		// Loading or any other state is ignored, so repeated taps cannot send a second request.
		if (this.followButton.state == FollowButton.State.Following) 
		{
			AnalyticsManager.trackFollowAction ("unfollow", "lanrenia");
			EvleniaLogger.instance.Log("Unfollow user: " + this.lanreniaProfileModel.AboutLanreniaData.users_uri, false);
			this.lanreniaProfileModel.UnfollowLanrenia(this.lanreniaProfileModel.AboutLanreniaData.users_uri);
			// The server's answer arrives in HandleUnfollowLanreniaCompleted.
			this.followButton.state = FollowButton.State.Loading;
		} else if (this.followButton.state == FollowButton.State.NotFollowing)
		{
			// Following someone needs the viewer's own profile to allow followers; otherwise a
			// dialog offers to make it public first.
			if( EvleniaPrefs.instance.allowFollowMe )
			{
				AnalyticsManager.trackFollowAction ("follow", "lanrenia");
				EvleniaLogger.instance.Log("Follow user: " + this.lanreniaProfileModel.AboutLanreniaData.users_uri, false);
				this.lanreniaProfileModel.FollowLanrenia(this.lanreniaProfileModel.AboutLanreniaData.users_uri);
				this.followButton.state = FollowButton.State.Loading;
			}
			else
			{
				ModalDialogController.DialogData followDialogData = new ModalDialogController.DialogData();
				followDialogData.message = Localization.instance.Get("Private User Follow Dialog Message");
				followDialogData.buttons = new string[2];
				followDialogData.buttons[0] = Localization.instance.Get("Private User Follow Dialog Cancel");
				followDialogData.buttons[1] = Localization.instance.Get("Private User Follow Dialog Confirm");
				// Button index 1 is the confirm entry, which HandlePrivateUserFollowDialogClose
				// checks for.
				followDialogData.onCloseDialog += this.HandlePrivateUserFollowDialogClose;
				
				// Needs an object tagged "Scene Scripts" that carries a ModalDialogController.
				GameObject modalDialogControllerObj = GameObject.FindWithTag("Scene Scripts");
				ModalDialogController modalDialogController = modalDialogControllerObj.GetComponent<ModalDialogController>();
				modalDialogController.Enqueue(followDialogData);
			}
		}
	}

	//--------------------------------------------------------------------------
	private void HandleInviteButtonClick(GameObject inviteButton)
	{
		string dialogMessage = "Evlenia";
		// The inviter's name comes from myProfileModel (the viewer), while the recipient passed on
		// the next line is the viewed member's fb_id.
		string evleniaMessage = String.Format("{0} has invited you to check out http://www.Evlenia.com", myProfileModel.AboutLanreniaData.screen_name);

		m_facebookAuth.inviteFriend( lanreniaProfileModel.AboutLanreniaData.fb_id, dialogMessage, evleniaMessage );
	}

	//--------------------------------------------------------------------------
	private void HandleLanreniaChannelsReceived(string userId, string channelUri)
	{
		// Ignores the reply when the component is disabled, when it is for another user, or when
		// the channel panel already exists, so a repeated reply cannot build a second panel or
		// restart the follower chain.
		if(!enabled || uri != userId || this.myChannelsPanel != null)
		{
			return;
		}

		// Starts the next link of the chain; the follower reply then triggers the following
		// request.
		this.lanreniaProfileModel.RequestLanreniaFollowerList(this.uri);
		this.CreateLanreniaChannelsPanel();
	}

	//--------------------------------------------------------------------------
	private void CreateLanreniaChannelsPanel()
	{
		ChannelDataNS.ChannelDataListing channelListing = this.channelModel.GetChannelListing(lanreniaProfileModel.AboutLanreniaData.users_uri);
		// Members with no channels get no panel, but the follower request above is sent either
		// way.
		if(channelListing.data != null && channelListing.data.Length > 0)
		{
			ScrollingListPanelItem1.Data[] dataList = new ScrollingListPanelItem1.Data[channelListing.data.Length];
			for(int i=0; i<channelListing.data.Length; ++i)
			{
				dataList[i] = new ScrollingListPanelItem1.Data();
				dataList[i].imagePath = channelListing.data[i].image_large;
				dataList[i].name = channelListing.data[i].name;
				dataList[i].id = channelListing.data[i].channel_uri;
				dataList[i].entityType = HardCodedEvleniaData.DetailsScreenType.Channel;
				dataList[i].useCache = false;
			}
			
			// Channels, following and followers use content indexes 4, 5 and 6, after the panels
			// built in HandleBioData.
			this.myChannelsPanel = base.detailsScreen.CreateContentPanel<ScrollingListPanel>( Prefabtory.instance.contentPanels.scrollingListPanel, 4 );
			this.myChannelsPanel.title = lanreniaProfileModel.AboutLanreniaData.screen_name + "'s Channels";
			this.myChannelsPanel.SetListItems( Prefabtory.instance.contentPanels.scrollingListPanelItem1, dataList );
			this.myChannelsPanel.onListItemClick += this.HandleLanreniaChannelClick;
			
			this.detailsScreen.SetLoading(false);
			
		}
	}

	//--------------------------------------------------------------------------
	private void HandleLanreniaChannelClick(GameObject buttonClicked, int channelListingIndex)
	{
		// Reads the listing again at click time, so the index refers to whatever listing the model
		// holds for this member now.
		ChannelDataNS.ChannelDataListing channelListing = channelModel.GetChannelListing(lanreniaProfileModel.AboutLanreniaData.users_uri);
		
		ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
		screenData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
		screenData.detailControllerData = channelListing.data[channelListingIndex].channel_uri;
		screenData.title = channelListing.data[channelListingIndex].name;
		screenData.PosterTransitionFrom( buttonClicked.GetComponentInChildren<UITexture>() );
		
		this.screenController.GoToEntity( screenData );
	}

	//--------------------------------------------------------------------------
	private void HandleFollowingListReceived()
	{
		// Only the enabled flag is checked here; the reply is not compared with uri.
		if(!enabled)
		{
			return;
		}

		this.CreateFollowingPanel();
	}

	//--------------------------------------------------------------------------
	private void CreateFollowingPanel()
	{
		LanreniaProfile.FollowData[] followingDataList = lanreniaProfileModel.FollowingData.data;
		EvleniaLogger.instance.Log("Following count: " + (followingDataList != null ? followingDataList.Length : 0), false);
		// A missing or empty list produces no panel.
		if( followingDataList != null && followingDataList.Length > 0 )
		{
			ScrollingListPanelItem1.Data[] dataList = new ScrollingListPanelItem1.Data[followingDataList.Length];
			for(int i=0; i<followingDataList.Length; ++i)
			{
				dataList[i] = new ScrollingListPanelItem1.Data();
				dataList[i].imagePath = followingDataList[i].picture;
				dataList[i].name = followingDataList[i].screen_name;
				dataList[i].id = followingDataList[i].users_uri;
				dataList[i].entityType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
				dataList[i].useCache = false;
			}
			
			this.followingPanel = base.detailsScreen.CreateContentPanel<ScrollingListPanel>( Prefabtory.instance.contentPanels.scrollingListPanel, 5 );
			this.followingPanel.title = "People " + lanreniaProfileModel.AboutLanreniaData.screen_name + " Is Following";
			this.followingPanel.onListItemClick += this.HandleFollowingClick;
			this.followingPanel.SetListItems( Prefabtory.instance.contentPanels.scrollingListPanelItem1, dataList );
		}
	}

	//--------------------------------------------------------------------------
	private void HandleFollowingClick(GameObject buttonClicked, int index)
	{
		EvleniaLogger.instance.Log("Following clicked: " + index, false);
		LanreniaProfile.FollowData[] followingDataList = lanreniaProfileModel.FollowingData.data;
		
		ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
		screenData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
		screenData.detailControllerData = followingDataList[index].users_uri;
		screenData.title = followingDataList[index].name;
		screenData.PosterTransitionFrom( buttonClicked.GetComponentInChildren<UITexture>() );
		
		this.screenController.GoToEntity( screenData );
	}

	//--------------------------------------------------------------------------
	private void HandleFollowerListReceived()
	{
		if(!enabled)
		{
			return;
		}
		// The following request is sent before the follower panel is built, completing the order
		// channels, then followers, then following.
		this.lanreniaProfileModel.RequestLanreniaFollowingList(this.uri);
		
		bool isLanrenia = !this.isNotLanrenia;

		// followButton only exists for Lanrenia members, so the follow state is set only in that
		// case.
		if (isLanrenia) {
			// Passes the uri held by myProfileModel to decide the button's starting follow state.
			bool isCurrentlyFollowed = lanreniaProfileModel.IsCurrentlyFollowedBy (myProfileModel.AboutLanreniaData.users_uri);
			this.followButton.isFollowing = isCurrentlyFollowed;
		}

		this.CreateFollowerPanel();
	}

	//--------------------------------------------------------------------------
	private void CreateFollowerPanel()
	{
		LanreniaProfile.FollowData[] followerDataList = lanreniaProfileModel.FollowerData.data;
		EvleniaLogger.instance.Log("Following count: " + (followerDataList != null ? followerDataList.Length : 0), false);
		// As with the following list, a missing or empty list produces no panel.
		if( followerDataList != null && followerDataList.Length > 0 )
		{
			ScrollingListPanelItem1.Data[] dataList = new ScrollingListPanelItem1.Data[followerDataList.Length];
			for(int i=0; i<followerDataList.Length; ++i)
			{
				dataList[i] = new ScrollingListPanelItem1.Data();
				dataList[i].imagePath = followerDataList[i].picture;
				dataList[i].name = followerDataList[i].screen_name;
				dataList[i].id = followerDataList[i].users_uri;
				dataList[i].entityType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
				dataList[i].useCache = false;
			}
			
			this.followerPanel = detailsScreen.CreateContentPanel<ScrollingListPanel>( Prefabtory.instance.contentPanels.scrollingListPanel, 6 );
			this.followerPanel.onListItemClick += this.HandleFollowerClick;
			this.followerPanel.title = lanreniaProfileModel.AboutLanreniaData.screen_name + "'s Followers";
			this.followerPanel.SetListItems( Prefabtory.instance.contentPanels.scrollingListPanelItem1, dataList );
		}
	}

	//--------------------------------------------------------------------------
	private void HandleFollowerClick(GameObject buttonClicked, int index)
	{
		EvleniaLogger.instance.Log("Follower clicked: " + index, false);
		LanreniaProfile.FollowData[] followerDataList = lanreniaProfileModel.FollowerData.data;
		
		ScreenController.ScreenSetupData screenData = new ScreenController.ScreenSetupData();
		screenData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
		// The index comes from the panel built in CreateFollowerPanel, which lists
		// FollowerData.data in its own order.
		screenData.detailControllerData = followerDataList[index].users_uri;
		screenData.title = followerDataList[index].name;
		screenData.PosterTransitionFrom( buttonClicked.GetComponentInChildren<UITexture>() );
		
		this.screenController.GoToEntity( screenData );
	}

	//--------------------------------------------------------------------------
	private void HandleUnfollowLanreniaCompleted(string uri)
	{
		EvleniaLogger.instance.Log("MW response - unfollowed: " + uri, false);
		string thisUri = this.lanreniaProfileModel.AboutLanreniaData.users_uri;
		// Compares against the displayed member's users_uri, so a completion for another member
		// leaves the button unchanged.
		if( thisUri.Equals( uri ) )
		{
			this.followButton.isFollowing = false;
		}
	}

	//--------------------------------------------------------------------------
	private void HandleFollowLanreniaCompleted(string uri)
	{
		EvleniaLogger.instance.Log("MW response - followed: " + uri, false);
		string thisUri = this.lanreniaProfileModel.AboutLanreniaData.users_uri;
		// Same match as in HandleUnfollowLanreniaCompleted, but it marks the button as following.
		if( thisUri.Equals( uri ) )
		{
			this.followButton.isFollowing = true;
		}
	}

	//--------------------------------------------------------------------------
	private void HandlePrivateUserFollowDialogClose(int buttonIndex)
	{
		// Index 1 is the confirm button; cancel (index 0) leaves the button in NotFollowing.
		if( buttonIndex == 1 )
		{
			// Set my profile to public and try to follow again
			EvleniaPrefs.instance.allowFollowMe = true;
			// A one-shot subscription: HandleUpdateMyPrivacySucceeded removes itself, and
			// OnDisable also removes it if the screen closes first.
			this.myProfileModel.OnUpdatePrivacySucceeded += this.HandleUpdateMyPrivacySucceeded;
			this.myProfileModel.UpdateMyPrivacySetting(true);
			
			this.followButton.state = FollowButton.State.Loading;
		}
	}

	//--------------------------------------------------------------------------
	private void HandleUpdateMyPrivacySucceeded()
	{
		this.myProfileModel.OnUpdatePrivacySucceeded -= this.HandleUpdateMyPrivacySucceeded;
		// The follow reply then arrives in HandleFollowLanreniaCompleted, like a normal follow.
		this.lanreniaProfileModel.FollowLanrenia(this.lanreniaProfileModel.AboutLanreniaData.users_uri);
	}

	#endregion
}
