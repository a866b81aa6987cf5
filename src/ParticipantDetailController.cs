/*
 * Fills the participant details screen with a poster, rating slider, share button, bio and up to
 * five optional panels: ratings, popularity, photos, mediagraphy and collaborators. Setup stores
 * the uri and either reuses cached details or requests them. HandleEntityDetailData accepts data
 * only for that uri while enabled, then calls CreateContentPanels unless the poster is
 * mid-animation. Click handlers open other entity screens through the screen controller, open a
 * photo viewer, or add every mediagraphy item to a channel. OnDisable clears the uri, so late
 * responses are ignored, and unhooks the panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticipantDetailController : AbstractDetailsScreenController
{
    public EntityDetailModel entityDetailModel;
    public BreadcrumbModel breadcrumbModel;
    public PhotoViewer photoViewerPrefab;
    public ChannelModel channelModel;
    public string readFullBioText;
    public string hideFullBioText;
    public Texture2D defaultPhotosImage;
    public ParticipantDetailsScreenStuff participantDetailsScreenStuff;

    /// <summary>
    /// Inspector-assigned prefabs; within this class only the slider prefab is used.
    /// </summary>
    [Serializable]
    public class ParticipantDetailsScreenStuff
    {
        public GenreLabelElement leftHeaderLabelPrefab;
        public SlideToRateElement slideToRatePrefab;
    }

    /// <summary>
    /// Set once CreateContentPanels finishes; OnDisable uses it to know the poster click handler
    /// was attached.
    /// </summary>
    private bool hasContent;
    private SlideToRateElement ratingSlider;
    private GameObject participantActions;
    private ScrollingListPanelWithButton mediagraphyPanel;
    private ScrollingListPanel photosPanel;
    private ScrollingListPanel collaboratorsPanel;
    private RatingsPanel ratingsPanel;
    private string uri;
    /// <summary>
    /// True after a channel-list callback arrives. It drives whether the mediagraphy panel's action
    /// button is enabled, and it is reset when a channel is chosen or the screen is disabled.
    /// </summary>
    private bool hasMyChannelsList;
    /// <summary>
    /// Holds the channel name chosen in the add-to-channel flow. The next channel-list callback
    /// replaces it with that callback's uri. While it is set, the mediagraphy action button opens
    /// that channel instead of starting another add. Each content rebuild clears it.
    /// </summary>
    private string newlyCreatedChannelId;
    /// <summary>
    /// Object tagged "Controllers", found once in Awake; each Setup adds a new BioPanelController
    /// to it.
    /// </summary>
    private GameObject controllers;

    private BioPanelController bioPanelController;

    /// <summary>
    /// Starts disabled, so HandleEntityDetailData drops responses until something enables the
    /// component. Model subscriptions are made once here and removed in OnDestroy, so they stay
    /// live while the screen is disabled.
    /// </summary>
    void Awake()
    {
        this.enabled = false;
        this.entityDetailModel.onEntityDetailResponse += HandleEntityDetailData;
        this.channelModel.OnChannelsOfUserData += HandleMyChannelsData;
        this.channelModel.OnChannelCreated += HandleEntitiesAddedToChannel;
        this.controllers = GameObject.FindWithTag("Controllers");
    }
    void OnDestroy()
    {
        this.entityDetailModel.onEntityDetailResponse -= HandleEntityDetailData;
        this.channelModel.OnChannelsOfUserData -= HandleMyChannelsData;
        this.channelModel.OnChannelCreated -= HandleEntitiesAddedToChannel;
    }

    public override void Setup(object detailControllerData, string href = null)
    {
        // The uri is both the cache key and the filter for incoming detail responses. The href is
        // only the address to request, and it defaults to the uri.
        this.uri = detailControllerData.ToString();

        if (string.IsNullOrEmpty(href))
        {
            href = this.uri;
        }
        else
        {
            EvleniaLogger.instance.Log("Record pivot: " + href, true);
        }

        // Paired with the Destroy in OnDisable, which removes the controller referenced here.
        bioPanelController = controllers.AddComponent<BioPanelController>();

        this.channelModel.FetchChannelsOfUser("me");

        // Cached details build the screen at once. Otherwise the request goes out by href, and the
        // loading state stays on until CreateContentPanels clears it.
        if (this.entityDetailModel.GetEntityDetails(this.uri) == null)
        {
            this.entityDetailModel.RequestEntityDetail(href);
            this.detailsScreen.SetLoading(true);
        }
        else
        {
            this.HandleEntityDetailData(this.uri);
        }
    }

    public override BreadcrumbModel.Data GetBreadcrumbData()
    {
        // Returns null when the screen was left, nothing has loaded yet or the loaded data belongs
        // to another entity, so no stale breadcrumb is stored.
        if (this.d == null || this.d.uri != this.uri || this.enabled == false)
        {
            return null;
        }

        return new BreadcrumbModel.Data()
        {
            detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Participant,
            imageUrl = this.d.image_medium,
            screenData = this.d.uri,
            name = this.d.name
        };
    }

    private EntityDetailData.Data d;
    /// <summary>
    /// Drops responses for other entities and responses that arrive while disabled; OnDisable nulls
    /// the uri, so those never match.
    /// </summary>
    private void HandleEntityDetailData(string entityUri)
    {
        if (entityUri != this.uri || this.enabled == false)
        {
            return;
        }


        // d is stored even when panels are not built yet, so GetBreadcrumbData can still return
        // this entity.
        this.d = entityDetailModel.GetEntityDetails(entityUri).data;


        // While the poster is animating no panels are built here.
        if (detailsScreen.posterElement.inAnimTransition == false)
        {
            CreateContentPanels();
        }
    }

    private void CreateContentPanels()
    {
        detailsScreen.SetLoading(false);
        newlyCreatedChannelId = null;

        AnalyticsManager.trackDetailsEvent(this.d.category.name, this.d.uri);


        this.detailsScreen.posterElement.DownloadPoster(this.d.image_detail_hd, true, HardCodedEvleniaData.DetailsScreenType.Participant);

        // Removed in OnDisable only when hasContent is true, which is set at the end of this
        // method.
        UIEventListener.Get(detailsScreen.posterElement.posterTexture.gameObject).onClick += HandlePosterClick;

        // Slide to rate and Share buttons

        ratingSlider = detailsScreen.CreateSidebarElement<SlideToRateElement>(participantDetailsScreenStuff.slideToRatePrefab.gameObject);
        ratingSlider.onRatingChanged += HandleRatingSliderChanged;
        // The user's own rating arrives as an id and is converted to a slider position by
        // GetIntRating.
        ratingSlider.SetRating(EntityDetailModel.GetIntRating(d.my_rating.id));

        EvleniaButton shareButton = detailsScreen.CreateRightHeaderElement<EvleniaButton>(Prefabtory.instance.detailsHeaderElements.headerShareButton);
        UIEventListener.Get(shareButton.gameObject).onClick += HandleShareButtonClick;

        bioPanelController.SetData(d);

        // Average & public ratings

        RatingsPanel.Data ratingsData = new RatingsPanel.Data();
        // A score of -1 means no usable critic score. Certified is checked before fresh:
        // certified=true with fresh=false still gives CertifiedFresh, and neither flag gives
        // Rotten.
        EntityDetailData.Critic critics = GetRottenTomatoData(this.d);
        bool hasRatings = false;

        if (critics != null && critics.score != -1)
        {
            hasRatings = true;
            ratingsData.rottenTomatoRating = new RatingsPanel.RottenTomatoRating();

            if (critics.certified)
            {
                ratingsData.rottenTomatoRating.ratingRank = RatingsPanel.RottenTomatoRank.CertifiedFresh;
            }
            else if (critics.fresh)
            {
                ratingsData.rottenTomatoRating.ratingRank = RatingsPanel.RottenTomatoRank.Fresh;
            }
            else
            {
                ratingsData.rottenTomatoRating.ratingRank = RatingsPanel.RottenTomatoRank.Rotten;
            }
            ratingsData.rottenTomatoRating.ratingValue = critics.score;
        }

        if (this.d.community_rating != null)
        {
            hasRatings = true;
            ratingsData.evleniaConsensus = new RatingsPanel.EvleniaConsensus();
            ratingsData.evleniaConsensus.rating = EntityDetailModel.GetIntRating(d.community_rating.id);
            ratingsData.evleniaConsensus.ratingName = d.community_rating.name;
        }

        // Every public rater counts toward hasRatings, even one whose rating ends up as -1.
        if (this.d.public_ratings != null && this.d.public_ratings.Length > 0)
        {
            ratingsData.raters = new RatingsPanel.PublicRater[this.d.public_ratings.Length];

            for (int i = 0; i < this.d.public_ratings.Length; i++)
            {
                ratingsData.raters[i] = new RatingsPanel.PublicRater();

                ratingsData.raters[i].name = this.d.public_ratings[i].screen_name;
                ratingsData.raters[i].photo = this.d.public_ratings[i].picture;

                // Facebook raters and raters with no rating are shown with -1 instead of a
                // converted rating.
                if (this.d.public_ratings[i].type == "facebook" || this.d.public_ratings[i].rating == null)
                {
                    ratingsData.raters[i].rating = -1;
                }
                else
                {
                    ratingsData.raters[i].rating = EntityDetailModel.GetIntRating(this.d.public_ratings[i].rating.id);
                }

                hasRatings = true;
            }
        }

        if (hasRatings == true)
        {
            // Panels are created with integer arguments 1 to 5, in the order ratings, popularity,
            // photos, mediagraphy, collaborators.
            ratingsPanel = detailsScreen.CreateContentPanel<RatingsPanel>(Prefabtory.instance.contentPanels.ratingsPanel, 1);
            ratingsPanel.title = Localization.instance.Get("Everyone's Ratings");
            ratingsPanel.gameObject.name = ratingsPanel.title;
            ratingsPanel.OnRatingItemClick += HandleRaterItemClick;
            ratingsPanel.SetData(ratingsData);
        }

        //Why so popular
        if (this.d.popularity != null && this.d.popularity.Length > 0)
        {
            bool popularityDataAvailable = false;
            PopularityPanel.Data popularityData = new PopularityPanel.Data();

            for (int i = 0; i < this.d.popularity.Length; i++)
            {
                // A filter is added only if it has items, and the panel is created only if at
                // least one item was added. For example, two filters with empty item arrays
                // produce no popularity panel.
                if (this.d.popularity[i].items != null && this.d.popularity[i].items.Length > 0)
                {
                    PopularityPanel.PopularityFilter pFilter = new PopularityPanel.PopularityFilter();
                    pFilter.filterName = this.d.popularity[i].name;
                    popularityData.popularityFilters.Add(pFilter);

                    for (int j = 0; j < this.d.popularity[i].items.Length; j++)
                    {
                        PopularityPanel.Genre genre = new PopularityPanel.Genre();
                        genre.genreName = this.d.popularity[i].items[j].name;
                        genre.popularity = this.d.popularity[i].items[j].rank;
                        genre.delta = this.d.popularity[i].items[j].rank_delta;
                        pFilter.genres.Add(genre);
                        popularityDataAvailable = true;
                    }
                }
            }

            if (popularityDataAvailable == true)
            {
                PopularityPanel popularityPanel = detailsScreen.CreateContentPanel<PopularityPanel>(Prefabtory.instance.contentPanels.popularityPanel, 2);
                popularityPanel.title = Localization.instance.Get("Popularity");
                popularityPanel.gameObject.name = popularityPanel.title;
                popularityPanel.SetData(popularityData);
            }
        }

        //Photos

        if (this.d.alternate_images != null && this.d.alternate_images.Length > 0)
        {
            // The strip shows at most 20 photos: 35 images give 20 items. The gallery opened from
            // a click receives the full array, so any strip index is valid there.
            int itemCount = Mathf.Min(20, this.d.alternate_images.Length);

            ScrollingListPanelItem1.Data[] photoDatas = new ScrollingListPanelItem1.Data[itemCount];
            for (int i = 0; i < itemCount; i++)
            {
                photoDatas[i] = new ScrollingListPanelItem1.Data();
                photoDatas[i].entityType = HardCodedEvleniaData.DetailsScreenType.Movie;
                // image_detail is preferred; image_small is the fallback when it is null.
                if (this.d.alternate_images[i].image_detail != null)
                {
                    photoDatas[i].imagePath = this.d.alternate_images[i].image_detail;
                }
                else
                {
                    photoDatas[i].imagePath = this.d.alternate_images[i].image_small;
                }
                photoDatas[i].name = string.Empty;
                photoDatas[i].id = string.Empty;
            }

            photosPanel = detailsScreen.CreateContentPanel<ScrollingListPanel>(Prefabtory.instance.contentPanels.scrollingListPanel, 3);
            photosPanel.title = Localization.instance.Get("Photos");
            photosPanel.gameObject.name = photosPanel.title;
            photosPanel.onListItemClick += HandlePhotoClick;
            photosPanel.SetListItems(Prefabtory.instance.contentPanels.scrollingListPanelItem1, photoDatas);
        }

        if (this.d.similar != null && this.d.similar.Length > 0)
        {
            // Items are built in d.similar order, so the list index passed to the click handler
            // indexes straight back into d.similar.
            ScrollingListPanelItem1.Data[] mediagraphyItemDatas = new ScrollingListPanelItem1.Data[this.d.similar.Length];

            for (int i = 0; i < this.d.similar.Length; i++)
            {
                mediagraphyItemDatas[i] = new ScrollingListPanelItem1.Data();
                mediagraphyItemDatas[i].imagePath = this.d.similar[i].image_medium;
                mediagraphyItemDatas[i].name = this.d.similar[i].name;
                mediagraphyItemDatas[i].id = this.d.similar[i].uri;
                mediagraphyItemDatas[i].entityType = EvleniaDataUtils.EntityTypeToDetailsScreenType(this.d.similar[i].category.id);
                mediagraphyItemDatas[i].useCache = true;
            }

            mediagraphyPanel = detailsScreen.CreateContentPanel<ScrollingListPanelWithButton>(Prefabtory.instance.contentPanels.scrollingListPanelWithButton, 4);
            mediagraphyPanel.title = Localization.instance.Get("Mediagraphy");
            mediagraphyPanel.gameObject.name = mediagraphyPanel.title;
            mediagraphyPanel.SetListItems(Prefabtory.instance.contentPanels.scrollingListPanelItem1, mediagraphyItemDatas);
            mediagraphyPanel.onListItemClick += HandleMediagraphyMovieClick;
            // The action button either starts adding all mediagraphy to a channel or, once a
            // channel was chosen, opens it. It starts labelled "Add All To Channel".
            mediagraphyPanel.onActionButtonPressed += HandleAddMediagraphyToChannel;
            mediagraphyPanel.SetButtonText("Add All To Channel");

        }

        //Cast & Crew
        if (this.d.collaborators != null && this.d.collaborators.Length > 0)
        {
            // As with mediagraphy, item order matches d.collaborators so the click index maps back
            // to it.
            ScrollingListPanelItem1.Data[] collaboratorsItemDatas = new ScrollingListPanelItem1.Data[this.d.collaborators.Length];

            for (int i = 0; i < this.d.collaborators.Length; i++)
            {
                collaboratorsItemDatas[i] = new ScrollingListPanelItem1.Data();
                collaboratorsItemDatas[i].imagePath = this.d.collaborators[i].image_medium;
                collaboratorsItemDatas[i].name = this.d.collaborators[i].name;
                collaboratorsItemDatas[i].id = this.d.collaborators[i].uri;
                collaboratorsItemDatas[i].entityType = EvleniaDataUtils.EntityTypeToDetailsScreenType(this.d.collaborators[i].category.id);
                collaboratorsItemDatas[i].useCache = true;
            }

            collaboratorsPanel = detailsScreen.CreateContentPanel<ScrollingListPanel>(Prefabtory.instance.contentPanels.scrollingListPanel, 5);
            collaboratorsPanel.title = Localization.instance.Get("Frequent Collaborators");
            collaboratorsPanel.name = collaboratorsPanel.title;
            collaboratorsPanel.onListItemClick += HandleCollaboratorClick;
            collaboratorsPanel.SetListItems(Prefabtory.instance.contentPanels.scrollingListPanelItem1, collaboratorsItemDatas);
        }

        hasContent = true;
    }

    void OnDisable()
    {
        // A null uri makes every later detail response fail the check in HandleEntityDetailData.
        this.uri = null;
        this.ratingSlider = null;
        // The poster outlives this screen's content, so its click handler is taken off here.
        if (this.hasContent && detailsScreen != null)
            UIEventListener.Get(detailsScreen.posterElement.posterTexture.gameObject).onClick -= HandlePosterClick;

        if (this.mediagraphyPanel != null)
        {
            this.mediagraphyPanel.onListItemClick -= HandleMediagraphyMovieClick;
            this.mediagraphyPanel = null;
        }

        if (this.photosPanel != null)
        {
            this.photosPanel.onListItemClick -= HandlePhotoClick;
            this.photosPanel = null;
        }

        if (this.collaboratorsPanel != null)
        {
            this.collaboratorsPanel.onListItemClick -= HandleCollaboratorClick;
            this.collaboratorsPanel = null;
        }

        this.hasContent = false;
        // Clearing this means the action button stays disabled on the next showing until a channel
        // list arrives again.
        this.hasMyChannelsList = false;

        if (bioPanelController != null)
        {
            Destroy(bioPanelController);
        }
    }



    #region Event Handling
    private void HandlePosterClick(GameObject poster)
    {
        // Opens the gallery at the first photo; ShowPhotoGallery returns early when there are no
        // alternate images.
        ShowPhotoGallery(0);
    }

    private void HandleRatingSliderChanged()
    {
        // The slider index selects from EntityDetailModel.orderedRatings. Index 0 gives the
        // removed notice. A higher index gives the posted notice, using the localized rating
        // string at that same index.
        int ratingIndex = this.ratingSlider.GetRatingIndexFromSlider();
        string[] ratingRanks = EntityDetailModel.orderedRatings;
        entityDetailModel.RateEntity(this.d.uri, ratingRanks[ratingIndex]);

        AnalyticsManager.trackRatingsEvent(d.uri, d.category.name, ratingRanks[ratingIndex]);

        if (ratingIndex > 0)
        {
            string textMessage = string.Format(Localization.instance.Get("Rating Posted Notification"), d.name, HardCodedEvleniaData.localizedRatingStrings[ratingIndex]);
            // SendMessage without options requires a receiver, so a CreateNotification method must
            // exist on this object.
            base.gameObject.SendMessage("CreateNotification", textMessage);
        }
        else
        {
            string textMessage = string.Format(Localization.instance.Get("Rating Removed Notification"), d.name);
            base.gameObject.SendMessage("CreateNotification", textMessage);
        }
    }

    private void HandleShareButtonClick(GameObject shareButton)
    {
	// The share is recorded with the server only when a share address exists. The platform share
	// below runs in every case.
	if(d.self != null  && 
	        string.IsNullOrEmpty(d.self.share) == false )
	{
	    EvleniaLogger.instance.Log("Record share participant: " + d.self.share, true);
	    EvleniaApiRecordUserAction api = new EvleniaApiRecordUserAction();
	    api.init(d.self.share);
	    api.run();
	}
	
        SytarixUtils utils = new SytarixUtils();
        // With no self block there is no address to share, and the name alone is shared.
        string www = d.self != null ? d.self.www : null;
        string message = string.Format("My #Evlenia: {0} {1}", d.name, www);
        // Shares the www address, which is null without a self block, together with the name and
        // medium image.
        utils.Share(www, d.name, d.image_medium, string.Empty);
    }

    private void HandleMediagraphyMovieClick(GameObject buttonClicked, int index)
    {
        ScreenController.ScreenSetupData newScreen = new ScreenController.ScreenSetupData();
        newScreen.detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType(d.similar[index].category.id);
        newScreen.detailControllerData = d.similar[index].uri; 
        newScreen.title = d.similar[index].name;
        newScreen.PosterTransitionFrom(buttonClicked.GetComponentInChildren<UITexture>());
        // The href, when present, is passed along so the next screen can request it in place of
        // the uri.
        newScreen.href = (d.similar[index].self != null) ? d.similar[index].self.href : null;
        screenController.GoToEntity(newScreen);
    }

    private void HandlePhotoClick(GameObject buttonClicked, int index)
    {
        ShowPhotoGallery(index);
    }

    private void ShowPhotoGallery(int atIndex)
    {
        EntityDetailData.Gallery[] gallery = d.alternate_images;
        if (gallery == null || gallery.Length == 0)
        {
            return;
        }

        // The viewer is added under the details screen's parent, as its sibling, at the prefab's
        // local position.
        GameObject photoViewer = NGUITools.AddChild(detailsScreen.transform.parent.gameObject, photoViewerPrefab.gameObject);
        photoViewer.transform.localPosition = photoViewerPrefab.transform.localPosition;

        PhotoViewer controller = photoViewer.GetComponent<PhotoViewer>();
        // The related-entity handler reads d.alternate_images at the viewer's centered index, so
        // photo order must match that array.
        controller.OnRelatedEntityClick += HandlePhotoRelatedEntityClick;
        PhotoViewer.Data data = new PhotoViewer.Data();
        data.albumName = d.name;
        data.photoData = new PhotoViewer.PhotoData[gallery.Length];
        for (int i = 0; i < gallery.Length; i++)
        {
            data.photoData[i] = new PhotoViewer.PhotoData();
            data.photoData[i].name = gallery[i].caption;
            data.photoData[i].photoURL = gallery[i].image_portrait;
            data.photoData[i].copyright = gallery[i].image_copyright_large;
            if (gallery[i].related_entity != null)
            {
                // Photos without a related entity leave these fields unset.
                data.photoData[i].relatedEntityURL = gallery[i].related_entity.image_medium;
                data.photoData[i].relatedEntityName = gallery[i].related_entity.name;
            }
        }
        controller.SetData(data, atIndex);
    }

    private void HandleCollaboratorClick(GameObject buttonClicked, int index)
    {
        ScreenController.ScreenSetupData newScreen = new ScreenController.ScreenSetupData();
        newScreen.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Participant;
        newScreen.detailControllerData = d.collaborators[index].uri;
        newScreen.title = d.collaborators[index].name;
        newScreen.PosterTransitionFrom(buttonClicked.GetComponentInChildren<UITexture>());
        screenController.GoToEntity(newScreen);
    }

    private void HandlePhotoRelatedEntityClick(PhotoViewer photoViewer)
    {
        EntityDetailData.Gallery[] gallery = d.alternate_images;
        // Relies on the centered index matching the alternate_images array that ShowPhotoGallery
        // built the viewer from.
        EntityDetailData.Related relatedEntity = gallery[photoViewer.centeredIndex].related_entity;

        ScreenController.ScreenSetupData newScreen = new ScreenController.ScreenSetupData();
        newScreen.detailsScreenType = EvleniaDataUtils.EntityTypeToDetailsScreenType(relatedEntity.category.id);
        newScreen.detailControllerData = relatedEntity.uri;
        newScreen.title = relatedEntity.name;
        screenController.GoToEntity(newScreen);
    }

    private void HandleRaterItemClick(GameObject listItem, int raterIndex)
    {
        ScreenController.ScreenSetupData newScreen = new ScreenController.ScreenSetupData();
        newScreen.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
        // The rater opens a user screen by users_uri; the index matches d.public_ratings because
        // the raters were built in that order.
        newScreen.detailControllerData = d.public_ratings[raterIndex].users_uri;
        newScreen.title = d.public_ratings[raterIndex].screen_name;
        newScreen.PosterTransitionFrom(listItem.GetComponentInChildren<UITexture>());
        screenController.GoToEntity(newScreen);
    }

    /// <summary>
    /// Returns the critic block of the first review whose lowercased provider equals the domain;
    /// for example, "RottenTomatoes.com" matches. Returns null when there are no reviews or no
    /// match.
    /// </summary>
    private EntityDetailData.Critic GetRottenTomatoData(EntityDetailData.Data data)
    {
        if (data.review == null)
        {
            return null;
        }

        for (int i = 0; i < data.review.Length; i++)
        {
            if (data.review[i].provider.ToLower() == "rottentomatoes.com")
            {
                return data.review[i].critic;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds to channel.
    /// </summary>
    public void HandleAddMediagraphyToChannel()
    {
        // Once a channel id is known, the button opens that channel; otherwise it starts the add
        // flow.
        if (string.IsNullOrEmpty(newlyCreatedChannelId) == false)
        {
            ScreenController.ScreenSetupData newScreen = new ScreenController.ScreenSetupData();
            newScreen.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
            newScreen.detailControllerData = newlyCreatedChannelId;
            newScreen.title = string.Empty;
            screenController.GoToEntity(newScreen);
        }
        else
        {
            HandleAddToChannelButtonClick();
        }
    }

    public void HandleAddToChannelButtonClick()
    {
        // Disables the action button until the next channel-list callback re-enables it.
        this.hasMyChannelsList = false;
        this.UpdateAddToChannelsButton();

        // Opens the add-to-channel window by broadcast, then finds it under the object tagged
        // "Scene Scripts" to hear the selection.
        this.BroadcastMessage("IntentWindowNavForward", typeof(AddtoChannelController).Name, SendMessageOptions.DontRequireReceiver);
        AddtoChannelController addToChannel = GameObject.FindWithTag("Scene Scripts").GetComponentInChildren<AddtoChannelController>();
        addToChannel.OnChannelSelected += HandleAddToChannelSelected;
    }

    public void HandleAddToChannelSelected(string channelName, AddtoChannelController.AddToChannelAction channelAction)
    {
        screenController.RefreshRotorsOnScreenClose();

        this.hasMyChannelsList = false;
        this.UpdateAddToChannelsButton();
        // Stored so that the next channel-list callback relabels the button "Go To Channel" and
        // swaps in that callback's uri.
        this.newlyCreatedChannelId = channelName;

        // Every mediagraphy uri is sent through CreateNewChannel for all three actions; only the
        // analytics label differs.
        List<string> mediagraphyUris = new List<string>();
        for (int i = 0; i < this.d.similar.Length; i++)
        {
            mediagraphyUris.Add(d.similar[i].uri);
        }

        this.channelModel.CreateNewChannel("me", channelName, mediagraphyUris.ToArray());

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

        Debug.Log("Add " + d.uri + " to channel " + channelName);
    }
    #endregion event handling

    #region Channel Handling
    /// <summary>
    /// Runs for any channel-list callback. It re-enables the button, and only after a channel was
    /// chosen here does it relabel the button and take the received uri as the target.
    /// </summary>
    private void HandleMyChannelsData(string userId, string channelUri)
    {
        hasMyChannelsList = true;
        this.UpdateAddToChannelsButton();

        if (this.mediagraphyPanel != null && string.IsNullOrEmpty(newlyCreatedChannelId) == false)
        {
            this.mediagraphyPanel.SetButtonText("Go To Channel");
            this.newlyCreatedChannelId = channelUri;
        }
    }

    private void HandleEntitiesAddedToChannel(string userId, string channelId)
    {
        // Notifies only while this screen is shown with its data, and only when this entity is a
        // participant.
        if (this.enabled && this.d != null && this.d.category.id == (int)HardCodedEvleniaData.EntityType.Participant)
        {
            // Falls back to the raw id when no summary is cached.
            string channelName = channelId;
            ChannelDataNS.ChannelData channelData = channelModel.GetChannelSummary(userId, channelId);
            if (channelData != null)
            {
                channelName = channelData.name;
            }

            // Refetching the list triggers HandleMyChannelsData, which switches the button to "Go
            // To Channel".
            this.channelModel.FetchChannelsOfUser("me");

            this.SendMessage("CreateNotification", "Mediagraphy was added to " + channelName + ".", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Does nothing before the mediagraphy panel exists; otherwise the button is enabled only while
    /// a channel list is known.
    /// </summary>
    private void UpdateAddToChannelsButton()
    {
        if (this.mediagraphyPanel != null)
            this.mediagraphyPanel.isButtonEnabled = hasMyChannelsList;
    }
    #endregion Channel Handling
} 
