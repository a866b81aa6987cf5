using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using HutongGames.PlayMaker;

/// <summary>
/// Movie details.
/// </summary>
public class MovieDetailController : AbstractDetailsScreenController
{
	//--------------------------------------
	// PUBLIC MEMBERS / PROPERTIES
	//--------------------------------------
	public EntityDetailModel entityDetailModel;
	public BreadcrumbModel breadcrumbModel;
	public ChannelModel channelModel;
	public EntityActionModel entityActionModel;
	
	public MovieDetailsScreenStuff movieDetailsScreenStuff;
	
	[System.Serializable]
	public class MovieDetailsScreenStuff
	{
		public SidebarElement ratingSliderPrefab;
		public GenreLabelElement genreLabelElementPrefab;
		
		public ContentPanelFrame headerContentPanelFramePrefab;
	}
	
	private enum ChannelTriggerLocation 
	{
		SideBar,
		YouMightAlsoLike
	};
	
	// cached api element references: for refreshing new data
	private SlideToRateElement ratingSlider;
	private bool hasContent = false;
	
	private ScrollingListPanelWithButton similarMoviesPanel;
	private AvailabilityPanel availabilityPanel;
	private CastPanel castPanel;
	private ScrollingListPanel trailersPanel;
	private ServiceFilterModel serviceFilterModel;
	private RatingsPanel ratingsPanel;
	
	//--------------------------------------
	// PRIVATE MEMBERS
	//--------------------------------------
	private string uri;
	private ChannelTriggerLocation channelTriggerLocation;
	private string newlyCreatedChannelId;
	private MiddlewareStatusModel middlewareStatusModel;
	private ScrollingListPanel channelContainingPanel;
	
	private EvleniaButton wishlistButton;
	private EvleniaButton addToChannelButton;
	
	private bool isUserChannelsListDirty;
	private AddtoChannelController channelController;
	private GameObject controllers;
	
	private EntityDetailData.Data d;
	private AboutTitlePanelController aboutTitlePanelController;
	
	//--------------------------------------
	// INITIALIZE
	//--------------------------------------
	void Awake()
	{
		// The component starts disabled, and HandleEntityDetailData and GetBreadcrumbData ignore
		// everything while it is disabled, so detail responses that arrive before this screen is
		// active are dropped.
		this.enabled = false;
		//
		GameObject globalScripts = GameObject.FindWithTag("Global Scripts");
		this.controllers = GameObject.FindWithTag("Controllers");
		//
		this.serviceFilterModel = globalScripts.GetComponent<ServiceFilterModel>();
		this.middlewareStatusModel = globalScripts.GetComponent<MiddlewareStatusModel>();
		
		// Responses are filtered by uri in HandleEntityDetailData, so responses for other entities
		// that arrive through this shared model are ignored.
		this.entityDetailModel.onEntityDetailResponse += this.HandleEntityDetailData;
		this.channelModel.OnChannelsOfUserData += this.HandleMyChannelsData;
		// Creating a channel and adding entities to a channel both end in the same notification
		// and channel-list refresh.
		this.channelModel.OnChannelCreated += this.HandleEntitiesAddedToChannel;
		
		this.channelModel.OnEntityAddedToChannel += this.HandleEntitiesAddedToChannel;
	}
	
	//--------------------------------------
	// PUBLIC METHODS
	//--------------------------------------
	
	/// <summary>
	/// Requests movie details data for the specified detailControllerData
	/// </summary>
	/// <param name='detailControllerData'>
	/// The uri for the queried movie
	/// </param>
	public override void Setup( object detailControllerData, string href = null )
	{	
		// The uri is the key for the cache lookup and for the stale-data checks. The href, when
		// given, is only the address used for the request.
		this.uri = detailControllerData.ToString();
		
		if (string.IsNullOrEmpty(href))
		{
			href = this.uri;
		}
		else
		{
			EvleniaLogger.instance.Log("Record pivot: " + href, true);
		}
		
		// A fresh AboutTitlePanelController is added for each Setup, and OnDisable destroys it
		// again.
		this.aboutTitlePanelController = this.controllers.AddComponent<AboutTitlePanelController>();
		this.entityActionModel.FetchActionDetail(this.uri);
		this.channelModel.FetchChannelsOfUser("me");
		// The add-to-channel buttons stay disabled until HandleMyChannelsData receives the user's
		// channel list.
		this.isUserChannelsListDirty = true;
		// Clearing these makes the similar panel's button go back to "add to channel" instead of
		// opening a channel created from an earlier title.
		this.newlyCreatedChannelId = null;
		this.channelTriggerLocation = ChannelTriggerLocation.SideBar;
		
		// On a cache hit the panels are built at once through the same handler that the network
		// response uses, so both paths share the stale checks.
		if( this.entityDetailModel.GetEntityDetails(this.uri) == null )
		{	
			this.entityDetailModel.RequestEntityDetail(href);
			this.detailsScreen.SetLoading(true);
		}
		else
		{
			this.HandleEntityDetailData(this.uri);
		}
	}
	
	/// <summary>
	/// Returns breadcrumb data for the movie
	/// </summary>
	/// <returns>
	/// This movie's breadcrumb data instance
	/// </returns>
	public override BreadcrumbModel.Data GetBreadcrumbData()
	{
		// A uri mismatch means d still holds an earlier title, and a disabled component means the
		// screen is not showing. Either way there is no valid breadcrumb.
		if (this.d.uri != this.uri || !this.enabled)
		{
			// Data is stale; TV screen is changing dialogs
			return null;
		}
		
		// good for navigating back to this screen
		return new BreadcrumbModel.Data(){
			detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType(this.d.category.id),
			imageUrl = this.d.image_medium,
			screenData = this.d.uri,
			name = this.d.name
		};
	}
	
	//--------------------------------------
	// PRIVATE METHODS
	//--------------------------------------
	/// <summary>
	/// Raises the movie detail data request event
	/// </summary>
	/// <param name='entityUri'>
	/// The uri of the entity whose details were returned by the api
	/// </param>
	private void HandleEntityDetailData(string entityUri)
	{
		// This drops late responses for a previous title and responses that arrive while the
		// screen is inactive.
		if (entityUri != this.uri || !this.enabled)
		{
			return;
		}
		
		this.d = this.entityDetailModel.GetEntityDetails(entityUri).data;
		
		// Analytics EVENT
		AnalyticsManager.trackDetailsEvent(this.d.category.name, this.d.uri); 
	
		this.detailsScreen.title = d.name;
		
		// A TV show also needs season-level action details, requested on top of the title-level
		// fetch made in Setup.
		if (d.category.id == (int)HardCodedEvleniaData.EntityType.TV)
		{
			this.entityActionModel.FetchTvSeasonActionDetail(this.uri);
		}
		
		// Panels are built only after d is assigned, because every panel reads from it.
		this.CreateContentPanels();
	}
	
	private void CreateContentPanels()
	{
		this.detailsScreen.SetLoading(false);
		
		this.detailsScreen.posterElement.DownloadPoster(this.d.image_detail_hd, true, EvleniaDataUtils.EntityTypeToDetailsScreenType(this.d.category.id));
		this.ratingSlider = this.detailsScreen.CreateSidebarElement<SlideToRateElement>(this.movieDetailsScreenStuff.ratingSliderPrefab.gameObject);
		this.ratingSlider.onRatingChanged += this.HandleRatingSliderChanged;
		this.ratingSlider.SetRating(EntityDetailModel.GetIntRating(this.d.my_rating.id));
		
		EvleniaButton shareButton = this.detailsScreen.CreateRightHeaderElement<EvleniaButton>(Prefabtory.instance.detailsHeaderElements.headerShareButton);
		UIEventListener.Get(shareButton.gameObject).onClick += HandleShareButtonClick;
		
		this.wishlistButton = detailsScreen.CreateSidebarElement<EvleniaButton>(Prefabtory.instance.sidebarElements.addToWishlistButton);
		UIEventListener.Get(this.wishlistButton.gameObject).onClick += this.HandleWishlistButtonClick;
		
		this.addToChannelButton = detailsScreen.CreateSidebarElement<EvleniaButton>(Prefabtory.instance.sidebarElements.addToChannelButton);
		UIEventListener.Get(this.addToChannelButton.gameObject).onClick += this.HandleAddMovieToChannel;
		
		// EPISODE OR SEASON CONSUMABLES DON'T PAIR DOWN . . . always return every service to favorite.
		AvailabilityPanel.Data dat = new AvailabilityPanel.Data();

		// watch options
		if (this.d.consumable_actions != null && this.d.consumable_actions.Length > 0)
		{
			// Services in the "myservices" preset are listed first, under "My Services". All
			// others still appear, under "Other Services", so no consumable action is dropped.
			List<AvailabilityPanel.Service> serviceList = new List<AvailabilityPanel.Service>();
			List<AvailabilityPanel.Service> otherServiceList = new List<AvailabilityPanel.Service>();

			for (int i = 0; i < this.d.consumable_actions.Length; ++i)
			{
				AvailabilityPanel.Service ser = new AvailabilityPanel.Service();
				ser.id = this.d.consumable_actions[i].id;
				ser.reason = this.d.consumable_actions[i].reason;
				ser.available = this.d.consumable_actions[i].available;
				ser.imagePath = this.middlewareStatusModel.GetPathToServiceImage(this.d.consumable_actions[i].id, ServiceFilterModel.SERVICE_IMAGE_ICON);
				
				// hmmmmm... sort of odd that this is hardcoded. 
				// BUT: probably because this is the best way we currently have
				// to see if a particular service is a favorite
				// EVLENIA-1018 always show consumable action
				if (this.serviceFilterModel.IsServiceInPreset(ser.id, "myservices"))
				{
					serviceList.Add(ser);
				}
				else
				{
					otherServiceList.Add(ser);
				}
			}
			
			// we know we have at least one of these
			dat.sections = new List<AvailabilityPanel.Section>();
			// A section is added only when it has services, so with three consumables that are all
			// favorites there is exactly one section.
			if (serviceList.Count > 0)
			{
				AvailabilityPanel.Section section = new AvailabilityPanel.Section();
				section.name = "My Services";
				section.services = serviceList;
				dat.sections.Add(section);
			}
			
			if (otherServiceList.Count > 0)
			{
				AvailabilityPanel.Section section = new AvailabilityPanel.Section();
				section.name = "Other Services";
				section.services = otherServiceList;
				dat.sections.Add(section);
			}
		}

		// The second argument is the panel's order slot: availability 0, trailers 2, popularity 3,
		// ratings 4, cast 5, similar 6, channels containing 7. A panel that is skipped leaves its
		// slot empty.
		this.availabilityPanel = this.detailsScreen.CreateContentPanel<AvailabilityPanel>(Prefabtory.instance.contentPanels.availabilityPanel, 0);
		
		string availTxt = "Available On";
		
		// EVLENIA-1227 Change Panel Header when movie is not available
		if (d.consumable_actions == null || d.consumable_actions.Length == 0)
		{
			availTxt = "Not Available On Any Services";
		}
		
		this.availabilityPanel.title = Localization.instance.Get(availTxt);
		availabilityPanel.name = availabilityPanel.title;
		
		this.availabilityPanel.onServiceClick += this.HandleServiceClick;
		this.availabilityPanel.SetData(dat);
		
		// EVLENIA-1024 - Stat/numeric display - IMPLEMENT FOR CAST
		// Prepare the aboutTitlePanel data object
		this.aboutTitlePanelController.SetData(d);

		// trailers
		if (this.d.trailers != null && this.d.trailers.Length > 0)
		{
			// The trailers array index matches d.trailers, and HandleTrailerClick depends on this
			// to look up the url by index.
			ScrollingListPanelTrailerItem.Data[] trailers = new ScrollingListPanelTrailerItem.Data[this.d.trailers.Length];
			// populate
			for (int i = 0; i < this.d.trailers.Length; ++i)
			{
				trailers[i] = new ScrollingListPanelTrailerItem.Data();
				trailers[i].imagePath = this.d.trailers[i].thumbnail;
				
			}
			
			// construct panel
			this.trailersPanel = this.detailsScreen.CreateContentPanel<ScrollingListPanel>(Prefabtory.instance.contentPanels.scrollingListPanel, 2);
			this.trailersPanel.title = Localization.instance.Get("Trailers");
			this.trailersPanel.name = trailersPanel.title;

			// set list items
			this.trailersPanel.SetListItems(Prefabtory.instance.contentPanels.scrollingListPanelTrailerItem, trailers);

			// listener
			this.trailersPanel.onListItemClick += this.HandleTrailerClick;
		}

		// GENRES
		if (this.d.popularity != null && this.d.popularity.Length > 0)
		{
			// A popularity filter can exist with no items. The panel appears only if at least one
			// genre item was added.
			bool hasPopularity = false;
			
			PopularityPanel.Data pp = new PopularityPanel.Data();
			
			for (int i = 0; i < this.d.popularity.Length; ++i)
			{
				if (this.d.popularity[i].items != null && this.d.popularity[i].items.Length > 0)
				{
					PopularityPanel.PopularityFilter pf = new PopularityPanel.PopularityFilter();
					pf.filterName = this.d.popularity[i].name;
					pp.popularityFilters.Add(pf);
					
					for (int j = 0; j < this.d.popularity[i].items.Length; ++j)
					{
						PopularityPanel.Genre p = new PopularityPanel.Genre();
						p.genreName = this.d.popularity[i].items[j].name;
						p.popularity = this.d.popularity[i].items[j].rank;
						p.delta = this.d.popularity[i].items[j].rank_delta;
						
						pf.genres.Add(p);
						hasPopularity = true;
					}
				}
			}
			
			if (hasPopularity)
			{
				// construct panel
				PopularityPanel popularityPanel = this.detailsScreen.CreateContentPanel<PopularityPanel>(Prefabtory.instance.contentPanels.popularityPanel, 3);
				popularityPanel.title = Localization.instance.Get("Popularity");
				popularityPanel.name = popularityPanel.title;
				popularityPanel.SetData(pp);
			}
		}
		
		//----- RATINGS PANEL
		
		RatingsPanel.Data ratingsPanelData = new RatingsPanel.Data();
		
		//---- Populate rotten tomatoes data
		EntityDetailData.Critic critic = GetRottenTomatoData(this.d);
		bool hasRatings = false;
		
		// A score of -1 is treated as "no critic score", and the critic rating is then left out.
		if (critic != null && critic.score != -1)
		{
			hasRatings = true;
			ratingsPanelData.rottenTomatoRating = new RatingsPanel.RottenTomatoRating();
			
			// Certified takes precedence over fresh. Anything that is neither is shown as rotten.
			if (critic.certified)
			{
				ratingsPanelData.rottenTomatoRating.ratingRank = RatingsPanel.RottenTomatoRank.CertifiedFresh;
			} 
			else if (critic.fresh)
			{
				ratingsPanelData.rottenTomatoRating.ratingRank = RatingsPanel.RottenTomatoRank.Fresh;
			}
			else 
			{
				ratingsPanelData.rottenTomatoRating.ratingRank = RatingsPanel.RottenTomatoRank.Rotten;
			}
			
			ratingsPanelData.rottenTomatoRating.ratingValue = critic.score;
		}
		
		//------ Populate community data
		if (this.d.community_rating != null)
		{
			hasRatings = true;
			ratingsPanelData.evleniaConsensus = new RatingsPanel.EvleniaConsensus();
			ratingsPanelData.evleniaConsensus.rating = EntityDetailModel.GetIntRating(this.d.community_rating.id);
			ratingsPanelData.evleniaConsensus.ratingName = this.d.community_rating.name;
		}
		
		//---- Populate public ratings
		if (this.d.public_ratings != null && this.d.public_ratings.Length > 0)
		{
			// The raters array index matches d.public_ratings, and HandleRaterItemClick depends on
			// this.
			ratingsPanelData.raters = new RatingsPanel.PublicRater[this.d.public_ratings.Length];
			
			for (int i = 0; i < this.d.public_ratings.Length; ++i)
			{
				ratingsPanelData.raters[i] = new RatingsPanel.PublicRater();
				ratingsPanelData.raters[i].name = d.public_ratings[i].screen_name;
				ratingsPanelData.raters[i].photo = d.public_ratings[i].picture;
				
				// Facebook raters and raters without a rating get -1, so they are listed without a
				// rating value.
				if (d.public_ratings[i].type == "facebook" || d.public_ratings[i].rating == null)
				{
					ratingsPanelData.raters[i].rating = -1;
				}
				else 
				{
					ratingsPanelData.raters[i].rating = EntityDetailModel.GetIntRating(this.d.public_ratings[i].rating.id);
				}
				hasRatings = true;
			}
		}
		
		//----- RATINGS PANEL CREATION & FILL w/ data
		if (hasRatings)
		{
			// construct panel
			this.ratingsPanel = this.detailsScreen.CreateContentPanel<RatingsPanel>(Prefabtory.instance.contentPanels.ratingsPanel, 4);
			this.ratingsPanel.title = Localization.instance.Get("Everyone's Ratings");
			this.ratingsPanel.name = ratingsPanel.title;
			
			this.ratingsPanel.OnRatingItemClick += this.HandleRaterItemClick;
			
			this.ratingsPanel.SetData(ratingsPanelData);
		}
		
		// cast
		if (this.d.cast_crew != null && this.d.cast_crew.Length > 0)
		{
			bool hasCast = false;
			
			// make them a data model
			CastPanel.Data castData = new CastPanel.Data();
			castData.sections = new List<CastPanel.Section>();
			for (int i = 0; i < this.d.cast_crew.Length; ++i)
			{
				// bad data on api? has participant named with empty array?
				if (this.d.cast_crew[i].participant.Length == 0)
				{
					continue;
				}
				
				CastPanel.Section castSection = new CastPanel.Section();
				castSection.name = this.d.cast_crew[i].name;
				castSection.castMembers = new List<CastPanel.CastMember>();
				// Section order follows cast_crew, which keeps categoryIndex and participantIndex
				// in HandleCastMemberClick aligned with d.cast_crew.
				castData.sections.Add(castSection);
   
				for (int j = 0; j < this.d.cast_crew[i].participant.Length; ++j)
				{
					hasCast = true;
					CastPanel.CastMember cast = new CastPanel.CastMember();
					cast.realName = this.d.cast_crew[i].participant[j].name;
					// Only the first character name is shown, for example "Name\nas Hero" when
					// there are several.
					if (this.d.cast_crew[i].participant[j].character != null && this.d.cast_crew[i].participant[j].character.Length > 0)
					{	
 						cast.realName += "\nas " + this.d.cast_crew[i].participant[j].character[0];
					}
					cast.photo = this.d.cast_crew[i].participant[j].image_medium;
					castSection.castMembers.Add(cast);
				}
			}
			
			if (hasCast)
			{
				// construct the cast panel
				this.castPanel = this.detailsScreen.CreateContentPanel<CastPanel>(Prefabtory.instance.contentPanels.castPanel, 5);
				castPanel.title = Localization.instance.Get("Cast and Crew");
				castPanel.name = castPanel.title;
				
				// event handler when cast is clicked
				this.castPanel.onCastMemberClick += this.HandleCastMemberClick;
				
				// construct the panel
				this.castPanel.SetData(castData);

			}
		}
		
		if (this.d.similar != null && this.d.similar.Length > 0)
		{
			// The content index matches d.similar, and the click handler and "Add All To Channel"
			// both read d.similar by that index.
			ScrollingListPanelItem1.Data[] content = new ScrollingListPanelItem1.Data[d.similar.Length];
			for (int i = 0; i < d.similar.Length; i++)
			{
				content[i] = new ScrollingListPanelItem1.Data();
				content[i].imagePath = d.similar[i].image_medium;
				content[i].name = d.similar[i].name;
				content[i].id = d.similar[i].uri;
				content[i].entityType = EvleniaDataUtils.EntityTypeToDetailsScreenType(d.similar[i].category.id);
				// EVLENIA-1525 stale image AFTER CACHE CLEARED
				content[i].useCache = false;
			}

			// EVLENIA-1525 - panel title varies depending upon content type
			// EVLENIA-1525 - ADD GUID TO NAME OF OBJECT
			string similarTitle = Localization.instance.Get("More Like This Movie");
			// Anything but a movie gets the "show" title.
			if (d.category.id != (int)HardCodedEvleniaData.EntityType.Movie) {
				similarTitle = Localization.instance.Get("More Like This Show");
			}

			this.similarMoviesPanel = this.detailsScreen.CreateContentPanel<ScrollingListPanelWithButton>(
				Prefabtory.instance.contentPanels.scrollingListPanelWithButton, 6);
			this.similarMoviesPanel.title = similarTitle;
			this.similarMoviesPanel.name = similarTitle;
						
			this.similarMoviesPanel.onListItemClick += HandleSimilarMovieClick;
			this.similarMoviesPanel.onActionButtonPressed += this.HandleAddYouMightAlsoLikeToChannel;
			this.similarMoviesPanel.SetListItems(Prefabtory.instance.contentPanels.scrollingListPanelItem1, content);
			// After a channel is created from this panel, HandleMyChannelsData swaps this text to
			// "Go To Channel".
			this.similarMoviesPanel.SetButtonText("Add All To Channel");
		}
		
		if (d.channels != null && d.channels.Length > 0)
		{
			ScrollingListPanelItem1.Data[] content = new ScrollingListPanelItem1.Data[d.channels.Length];
			for (int i = 0; i < d.channels.Length; i++)
			{
				content[i] = new ScrollingListPanelItem1.Data();
				content[i].imagePath = d.channels[i].image_large;
				content[i].name = d.channels[i].name;
				content[i].id = d.channels[i].channel_uri;
				// These items always open the channel screen, whatever the title's own category
				// is.
				content[i].entityType = HardCodedEvleniaData.DetailsScreenType.Channel;
				// EVLENIA-1525 stale image AFTER CACHE CLEARED
				content[i].useCache = false;
			}
			
			// EVLENIA-1525 - each movie/tv has unique containing panel
			this.channelContainingPanel = this.detailsScreen.CreateContentPanel<ScrollingListPanel>(
				Prefabtory.instance.contentPanels.scrollingListPanel, 7);
			this.channelContainingPanel.title = "Channels Containing " + this.d.name;
			this.channelContainingPanel.name = channelContainingPanel.title;
			this.channelContainingPanel.onListItemClick += this.HandleChannelContainingClick;
			this.channelContainingPanel.SetListItems(Prefabtory.instance.contentPanels.scrollingListPanelItem1, content);
		}

		
		
		//EVLENIA-1490: Rating area, wish list area are busted. Not UX-approved.
		this.wishlistButton.isButtonActive = this.entityDetailModel.IsOnWishlist(this.d.uri);
		
		// UpdateAddToChannelsButton runs last because the buttons and the similar panel must exist
		// before their enabled state can be applied.
		this.hasContent = true;
		this.UpdateAddToChannelsButton();
	}
	
	private void HandleChannelContainingClick(GameObject buttonClicked, int channelListingIndex)
	{
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
		setupData.detailControllerData = this.d.channels[channelListingIndex].channel_uri;
		setupData.title = this.d.channels[channelListingIndex].name;
		
		// EVLENIA-946 no poster in channel transition
		setupData.PosterTransitionFrom(buttonClicked.GetComponentInChildren<UITexture>());
		
		this.screenController.GoToEntity(setupData);
	}
	
	/// <summary>
	/// Clear cached references. Destroy controller.
	/// </summary>
	void OnDisable()
	{
		// Clearing uri makes any late detail response fail the uri check in
		// HandleEntityDetailData.
		this.uri = null;
		this.hasContent = false;
		this.ratingSlider = null;
		this.similarMoviesPanel = null;
		this.availabilityPanel = null;
		this.trailersPanel = null;
		this.ratingsPanel = null;

		if( this.aboutTitlePanelController != null )
		{
			GameObject.Destroy(this.aboutTitlePanelController);
		}
	}
	
	
	private EntityDetailData.Critic GetRottenTomatoData(EntityDetailData.Data data)
	{
		if (data.review == null)
		{
			return null;
		}
		//for each review -> each critic -> provider name = "rottentomatoes.com"
		for (int i = 0; i < data.review.Length; ++i)
		{
			// The provider is compared case-insensitively, and only the first matching review is
			// used.
			if (data.review[i].provider.ToLower() == "rottentomatoes.com")
			{
				return data.review[i].critic;
			}
		}
		return null;
	}
	
	/// <summary>
	/// This maps the rating names in order, worstever 0 through evlenia 3. Any other string,
	/// including null, gives 4.
	/// </summary>
	private int GetIntForRatingString(string consensusString)
	{
		if (consensusString == "worstever")
		{
			return 0;
		}
		if (consensusString == "blech")
		{
			return 1;
		}
		if (consensusString == "meh")
		{
			return 2;
		}
		if (consensusString == "evlenia")
		{
			return 3;
		}
		
		return 4;
	}

	#region Event Handlers.
	/// <summary>
	/// Raises the rating slider changed event
	/// </summary>
	private void HandleRatingSliderChanged()
	{
		int ratingIndex = this.ratingSlider.GetRatingIndexFromSlider();
		
		// The slider index selects the rating name from orderedRatings, and index 0 is treated as
		// removing the rating.
		string[] ratings = EntityDetailModel.orderedRatings;
		this.entityDetailModel.RateEntity(d.uri, ratings[ratingIndex]);
		
		string msg = null;
		
		AnalyticsManager.trackRatingsEvent(this.d.uri, this.d.category.name, ratings[ratingIndex]);
		
		// Index 0 gives a "removed" notification. Higher indices name the rating through
		// localizedRatingStrings at the same index.
		if (ratingIndex > 0)
		{
			msg = string.Format( Localization.instance.Get("Rating Posted Notification"), this.d.name,
				HardCodedEvleniaData.localizedRatingStrings[ratingIndex] );
		}
		else
		{
			msg = string.Format( Localization.instance.Get( "Rating Removed Notification" ), this.d.name );
		}
		
		this.gameObject.SendMessage( "CreateNotification", msg );
	}
	
	/// <summary>
	/// Raises the similar movie click event.
	/// </summary>
	private void HandleSimilarMovieClick( GameObject clickedButton, int index )
	{
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Movie;
		setupData.detailControllerData = d.similar[index].uri;
		setupData.title = d.similar[index].name;
		
		// EVLENIA-946 no poster in channel transition
		setupData.PosterTransitionFrom(clickedButton.GetComponentInChildren<UITexture>());

		setupData.href = d.similar[index].self != null ? d.similar[index].self.href : null;
		
		this.screenController.GoToEntity(setupData);
		
		// Analytics EVENT
		AnalyticsManager.trackPivotDetailEvent( "MORE LIKE THIS", d.similar[index].category.name, d.similar[index].uri ); 
	}
	
	/// <summary>
	/// Raises the trailer click event.
	/// </summary>
	private void HandleTrailerClick(GameObject button, int index)
	{
		if( !Application.isEditor )
		{
			// Full-screen playback is skipped in the editor.
			Handheld.PlayFullScreenMovie(d.trailers[index].url, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);  
		}
	}
	
	/// <summary>
	/// Raises the service click event.
	/// </summary>
	private void HandleServiceClick( string serviceId, GameObject serviceButton )
	{
		// A movie opens the movie action screen, and every other category opens the TV series
		// action screen.
		if( d.category.id == (int)HardCodedEvleniaData.EntityType.Movie)
		{
			this.HandleMovieServiceClick( serviceId, serviceButton, this.GetConsumableAction(serviceId) );
		}
		else // tv
		{
			this.HandleTVServiceClick( serviceId, serviceButton, this.GetConsumableAction(serviceId)  );
		}
	}
	
	/// <summary>
	/// Returns the first consumable whose id matches, or null when none matches.
	/// </summary>
	private EntityDetailData.Consumables GetConsumableAction(string serviceId)
	{
		foreach (EntityDetailData.Consumables ca in d.consumable_actions)
		{
			if (ca.id.Equals(serviceId))
			{
				return ca;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Opens the movie action screen for the selected service.
	/// </summary>
	/// <param name="serviceId"></param>
	/// <param name="serviceButton"></param>
	private void HandleMovieServiceClick( string serviceId, GameObject serviceButton, EntityDetailData.Consumables consumableAction )
	{
		// The action screen reads the selected service from the shared action model, so it is set
		// before the broadcast.
		this.entityActionModel.selectedService = serviceId;
		AnalyticsManager.trackViewAction( "movie", serviceId);
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage( "IntentOpenMovieActionScreen");
	}
	
	/// <summary>
	/// Opens the TV series action screen for the selected service.
	/// </summary>
	/// <param name="serviceId"></param>
	/// <param name="serviceButton"></param>
	private void HandleTVServiceClick( string serviceId, GameObject serviceButton, EntityDetailData.Consumables consumableAction )
	{
		this.entityActionModel.selectedService = serviceId;
		AnalyticsManager.trackViewAction( "tv", serviceId);
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage( "IntentOpenTvSeriesActionScreen");
	}
	
	/// <summary>
	/// Raises the cast member click event.
	/// </summary>
	private void HandleCastMemberClick(GameObject listItem, int categoryIndex, int participantIndex)
	{
		EntityDetailData.Participant participant = this.d.cast_crew[categoryIndex].participant[participantIndex];
		
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Participant;
		setupData.detailControllerData = participant.uri;
		setupData.title = participant.name;
		
		// EVLENIA-946 no poster in channel transition
		setupData.PosterTransitionFrom(listItem.GetComponentInChildren<UITexture>());
		
		setupData.href = participant.self != null ? participant.self.href : null;
		
		this.screenController.GoToEntity(setupData);

		// Analytics EVENT
		AnalyticsManager.trackPivotDetailEvent( "CAST AND CREW", "participant", participant.uri ); 
	}
	
	/// <summary>
	/// Share This button handler
	/// </summary>
	private void HandleShareButtonClick( GameObject shareButton )
	{
		// The share action is recorded only when a share href exists. The native share sheet opens
		// either way.
		if( this.d.self != null && !string.IsNullOrEmpty(this.d.self.share) )
		{
			EvleniaLogger.instance.Log("Record share movie: " + this.d.self.share, true);
			
			EvleniaApiRecordUserAction a = new EvleniaApiRecordUserAction();
			a.init(this.d.self.share);
			a.run();
		}
		
		SytarixUtils v = new SytarixUtils();
		
		// With no self block there is no address to share, and the name alone is shared.
		string www = this.d.self != null ? this.d.self.www : null;
		string ctaText = string.Format("My #Evlenia: {0} {1}", this.d.name, www);
		v.Share( www, this.d.name, this.d.image_medium, string.Empty);
	}
	
	/// <summary>
	/// Wishlist This button handler
	/// </summary>
	private void HandleWishlistButtonClick(GameObject btn)
	{
		if( this.entityDetailModel.IsOnWishlist(this.d.uri) )
		{
			this.entityDetailModel.RemoveFromWishlist(this.d.uri);
		}
		else
		{
			this.entityDetailModel.AddToWishlist(this.d.uri);
		}
		
		// The button state is toggled locally instead of being read back from the model.
		this.wishlistButton.isButtonActive = !this.wishlistButton.isButtonActive;
	}

	/// <summary>
	/// Raises the rater item click event.
	/// </summary>
	private void HandleRaterItemClick(GameObject listItem, int raterIndex)
	{
		ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
		
		setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
		setupData.detailControllerData = this.d.public_ratings[raterIndex].users_uri;
		setupData.title = this.d.public_ratings[raterIndex].screen_name;
		
		// EVLENIA-946 no poster in channel transition
		setupData.PosterTransitionFrom(listItem.GetComponentInChildren<UITexture>());
		
		this.screenController.GoToEntity(setupData);
	}

	/// <summary>
	/// Raises the add to channel you might also
	/// like button click event.
	/// </summary>
	public void HandleAddYouMightAlsoLikeToChannel()
	{
		this.channelTriggerLocation = MovieDetailController.ChannelTriggerLocation.YouMightAlsoLike;
		// Once a channel has been created from the similar panel, the same button opens that
		// channel instead of adding again.
		if (!string.IsNullOrEmpty(this.newlyCreatedChannelId))
		{
			ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
			setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
			setupData.detailControllerData = this.newlyCreatedChannelId;
			setupData.title = string.Empty;
			this.screenController.GoToEntity(setupData);
		}
		else
		{
			this.HandleAddToChannelButtonClick();
		}
	}
	
	/// <summary>
	/// Raises the channel button click event.
	/// </summary>
	public void HandleAddMovieToChannel(GameObject go)
	{
		this.channelTriggerLocation = MovieDetailController.ChannelTriggerLocation.SideBar;
		this.HandleAddToChannelButtonClick();
	}
	
	public void HandleAddToChannelButtonClick()
	{
		// forward nav from detail screen to add to channel screen
		this.BroadcastMessage("IntentWindowNavForward", typeof(AddtoChannelController).Name);
		this.channelController = GameObject.FindWithTag("Scene Scripts").GetComponentInChildren<AddtoChannelController>();
		// The selection callback uses channelTriggerLocation, which the caller sets before this
		// runs.
		this.channelController.OnChannelSelected += this.HandleAddToChannelSelected;
	}
	
	
	public void HandleAddToChannelSelected(string channelName, AddtoChannelController.AddToChannelAction channelAction)
	{
		//NOTE: When adding an entity (Ex. movie) to a channel (Ex. duper channel), we also refresh the home screen rotors after
		//the channel gets created so that we include the channel name in the reporting beacons
		this.screenController.RefreshRotorsOnScreenClose();
		
		// The sidebar adds only this title. The similar panel adds every similar title, in
		// d.similar order.
		if (this.channelTriggerLocation == MovieDetailController.ChannelTriggerLocation.SideBar)
		{
			this.channelModel.CreateNewChannel("me", channelName, new string[]{d.uri});
		}
		else 
		{
			List<string> entitiesToAdd = new List<string>();
			foreach (EntityDetailData.Similar s in d.similar)
			{
				entitiesToAdd.Add(s.uri);
			}
			
			this.channelModel.CreateNewChannel("me", channelName, entitiesToAdd.ToArray());
		}
		
		if (channelAction == AddtoChannelController.AddToChannelAction.NewChannel)
		{
			AnalyticsManager.trackChannelEvent("add", channelName, "me");
		} 
		else if (channelAction == AddtoChannelController.AddToChannelAction.RecentChannel)
		{
			AnalyticsManager.trackChannelEvent("add-to-recent", channelName, "me");
		} 
		else if (channelAction == AddtoChannelController.AddToChannelAction.OtherChannel)
		{
			AnalyticsManager.trackChannelEvent("all-available-channels", channelName, "me");
		}
			
		
		Debug.Log("Add " + d.uri + " to channel " +  channelName);
	}
	#endregion

	/// <summary>
	/// The channel list has arrived, so the add buttons are re-enabled.
	/// </summary>
	private void HandleMyChannelsData(string userId, string channelUri)
	{
		this.isUserChannelsListDirty = false;
		this.UpdateAddToChannelsButton();
		
		// update the channelId, so the similar panel button can open the new channel
		if (this.similarMoviesPanel != null && this.channelTriggerLocation == ChannelTriggerLocation.YouMightAlsoLike) {
			this.similarMoviesPanel.SetButtonText("Go To Channel");
			this.newlyCreatedChannelId = channelUri;
		}
	}
	
	private void HandleEntitiesAddedToChannel(string userId, string channelId)
	{
		// A channel created from another screen is not this screen's to announce.
		if (!this.enabled) return;

		// Use the channel name instead of the uri to display to the user
		string evleniaPlaylistName = channelId;
		// The channel id is shown when no summary is cached for it.
		ChannelDataNS.ChannelData channelModelSummary = this.channelModel.GetChannelSummary(userId, channelId);
		if (channelModelSummary != null)
		{
			evleniaPlaylistName = channelModelSummary.name;
		}
		
		if (d.category.id == (int)HardCodedEvleniaData.EntityType.Participant) {
			// no notification for adding person to channel
			return;
		}
		
		if (this.channelTriggerLocation == ChannelTriggerLocation.YouMightAlsoLike)
		{
			this.SendMessage("CreateNotification", "'"+Localization.instance.Get("More Like This Movie")+"' was added to " +evleniaPlaylistName +".");
		}
		else
		{
			this.SendMessage("CreateNotification", this.d.name + " was added to " + evleniaPlaylistName +".");
		}
		
		
		// The buttons stay disabled until the refetched channel list arrives.
		this.isUserChannelsListDirty = true;
		this.UpdateAddToChannelsButton();
		this.channelModel.FetchChannelsOfUser("me");
	}
	
	/// <summary>
	/// Either element may not exist yet, before the panels are built or when there are no similar
	/// titles, so each is checked for null.
	/// </summary>
	private void UpdateAddToChannelsButton()
	{
		if (this.addToChannelButton != null)
		{
			this.addToChannelButton.isButtonEnabled = !this.isUserChannelsListDirty;
		}
		
		if ( this.similarMoviesPanel != null)
		{
			this.similarMoviesPanel.isButtonEnabled = !this.isUserChannelsListDirty;
		}
		
	}
}
