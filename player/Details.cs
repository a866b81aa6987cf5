/*
 * Builds the details screens of the scene. BuildDetails adds the detail, channel and action
 * models, a movie and a participant detail controller that share them, and a map from entity type
 * to controller; it then builds, inside an EngineHost.Assets scope, the details screen, action
 * screens, title editor, photo viewer and content panel prefabs and stores them in new prefabtory
 * objects. Because those objects are replaced whole here, BuildChannels, which adds fields to
 * them, has to run afterwards. The helpers Panel, List and Scrolled give every panel its root and
 * title, its layout list and its clipped, draggable area.
 */
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>
	/// The details screen of "CylaNex" (the tablet layout, as the player's screen is a tablet's), its
	/// content panels, sidebar and header elements, and the detail controllers on the scene scripts.
	/// </summary>
	public static partial class Scenes
	{
		static void BuildDetails(GameObject sceneScripts, ScreenController screens, Prefabtory prefabtory)
		{
			sceneScripts.AddComponent<NotificationProcessor>();
			sceneScripts.AddComponent<ServiceActionStateController>();
			EntityDetailModel details = sceneScripts.AddComponent<EntityDetailModel>();
			// This is the ChannelModel that BuildChannels later fetches with GetComponent.
			ChannelModel channels = sceneScripts.AddComponent<ChannelModel>();
			EntityActionModel actions = sceneScripts.AddComponent<EntityActionModel>();

			MovieDetailController movie = sceneScripts.AddComponent<MovieDetailController>();
			movie.screenController = screens;
			movie.entityDetailModel = details;
			movie.breadcrumbModel = screens.breadcrumbModel;
			movie.channelModel = channels;
			movie.entityActionModel = actions;
			ParticipantDetailController participant = sceneScripts.AddComponent<ParticipantDetailController>();
			participant.screenController = screens;
			participant.entityDetailModel = details;
			participant.breadcrumbModel = screens.breadcrumbModel;
			participant.channelModel = channels;
			// Seven slots, so each entity type used as an index must be between 0 and 6; slots not
			// set here stay null.
			screens.entityTypeDetailsControllerMap = new AbstractDetailsScreenController[7];
			screens.entityTypeDetailsControllerMap[(int)HardCodedEvleniaData.EntityType.Movie] = movie;
			// Movies and TV share one controller: both indexes hold the same
			// MovieDetailController.
			screens.entityTypeDetailsControllerMap[(int)HardCodedEvleniaData.EntityType.TV] = movie;
			screens.entityTypeDetailsControllerMap[(int)HardCodedEvleniaData.EntityType.Participant] = participant;

			using (EngineHost.Assets())
			{
				// One slider prefab is stored in both controllers' screen settings, so both
				// instantiate the same object.
				SlideToRateElement slider = RatingSliderPrefab();
				movie.movieDetailsScreenStuff = new MovieDetailController.MovieDetailsScreenStuff { ratingSliderPrefab = slider };
				participant.participantDetailsScreenStuff = new ParticipantDetailController.ParticipantDetailsScreenStuff { slideToRatePrefab = slider };
				// A new entityDetail object replaces any earlier one; BuildChannels adds
				// channelScreen to it afterwards.
				prefabtory.entityDetail = new Prefabtory.EntityDetail
				{
					detailsScreenTablet = DetailsScreenPrefab(),
					movieActionScreen = MovieActionScreenPrefab(),
					tvActionScreen = TvActionScreenPrefab(),
					entityTitleEditor = TitleEditorPrefab(),
				};
				participant.photoViewerPrefab = PhotoViewerPrefab();
				// Only the wishlist and add-to-channel buttons are set here; BuildChannels adds
				// the edit, public and delete buttons to this same object.
				prefabtory.sidebarElements = new Prefabtory.SidebarElements
				{
					addToWishlistButton = ToggleButton(new GameObject("Sidebar"), "Wishlist Button", "Wishlist").gameObject,
					addToChannelButton = Button(new GameObject("Sidebar"), "Add To Channel Button", "Add To Channel").gameObject,
				};
				prefabtory.detailsHeaderElements = new Prefabtory.DetailsHeaderElements { headerShareButton = Button(new GameObject("Header"), "Share Button", "Share").gameObject };
				prefabtory.contentPanels = new Prefabtory.ContentPanels
				{
					availabilityPanel = AvailabilityPanelPrefab(),
					aboutPanel = AboutPanelPrefab(),
					scrollingListPanel = ListPanel<ScrollingListPanel>("List Panel"),
					scrollingListPanelWithButton = ListPanel<ScrollingListPanelWithButton>("List Panel With Button"),
					scrollingListPanelItem1 = ListItem<ScrollingListPanelItem1>(),
					scrollingListPanelTrailerItem = ListItem<ScrollingListPanelTrailerItem>(),
					popularityPanel = PopularityPanelPrefab(),
					ratingsPanel = RatingsPanelPrefab(),
					castPanel = CastPanelPrefab(),
				};
			}
		}

		/// <summary>A content panel: a root every panel's widgets hang from, and its title where it has one.</summary>
		static T Panel<T>(string name, out GameObject go) where T : Component
		{
			go = new GameObject(name);
			T panel = go.AddComponent<T>();
			// GetField with no binding flags finds only a public field, inherited ones included;
			// when T has a public titleLabel, the new label is stored in it, and the field's type
			// must accept what Label returns or SetValue throws.
			System.Reflection.FieldInfo title = typeof(T).GetField("titleLabel");
			if (title != null) title.SetValue(panel, Label(go, "Title", ""));
			return panel;
		}

		/// <summary>
		/// Adds a LayoutList on a new child, so list contents sit one level below the caller's
		/// object.
		/// </summary>
		static LayoutList List(GameObject parent, string name)
		{
			return Child(parent, name).AddComponent<LayoutList>();
		}

		/// <summary>A scrolled area: NGUI's panel with its clip range and a draggable panel over it.</summary>
		static UIDraggablePanel Scrolled(GameObject go)
		{
			UIDraggablePanel drag = go.AddComponent<UIDraggablePanel>();
			// The clip range is centred on 0,0 with a size of 2000 by 2000.
			drag.panel.clipRange = new Vector4(0f, 0f, 2000f, 2000f);
			return drag;
		}

		static GameObject DetailsScreenPrefab()
		{
			GameObject go = new GameObject("Details Screen");
			DetailsScreenTablet screen = go.AddComponent<DetailsScreenTablet>();
			screen.headerContainer = Child(go, "Header").transform;
			screen.headerLabel = Label(screen.headerContainer.gameObject, "Header Title", "");
			screen.leftHeaderElementContainer = Child(go, "Left Header").transform;
			screen.rightHeaderElementContainer = Child(go, "Right Header").transform;
			screen.backButton = Button(go, "Back Button", "Back");
			screen.closeButton = Button(go, "Close Button", "Close");

			// The sidebar list is also scrolled, and the poster and bottom padding are its
			// children.
			screen.sidebarElementContainer = List(go, "Sidebar");
			Scrolled(screen.sidebarElementContainer.gameObject);
			screen.posterElement = Child(screen.sidebarElementContainer.gameObject, "Poster").AddComponent<PosterElement>();
			screen.posterElement.posterTexture = Child(screen.posterElement.gameObject, "Poster Image").AddComponent<UITexture>();
			screen.posterElement.posterTexture.gameObject.AddComponent<BoxCollider>();
			screen.posterElement.posterTexture.gameObject.AddComponent<AspectRatioSetting>();
			screen.sidebarBottomPadding = Child(screen.sidebarElementContainer.gameObject, "Sidebar Padding").transform;

			screen.contentPanelContainer = List(go, "Content");
			// DoubleScroll takes the content list's draggable panel as its primary panel.
			screen.doubleScroll = go.AddComponent<DoubleScroll>();
			screen.doubleScroll.primaryDragPanel = Scrolled(screen.contentPanelContainer.gameObject);
			screen.doubleScroll.background = Child(go, "Background");

			GameObject crumbs = Child(go, "Breadcrumbs");
			screen.breadcrumbList = crumbs.AddComponent<BreadcrumbList>();
			screen.breadcrumbList.breadcrumbList = List(crumbs, "Crumbs");
			screen.breadcrumbList.breadcrumbPanel = Scrolled(screen.breadcrumbList.breadcrumbList.gameObject);
			screen.breadcrumbList.breadcrumbPrefab = new GameObject("Breadcrumb");
			screen.breadcrumbList.breadcrumbPrefab.AddComponent<BoxCollider>();
			// The breadcrumb item's image is a UITexture on the same object as the item.
			screen.breadcrumbList.breadcrumbPrefab.AddComponent<BreadcrumbListItem>().image = screen.breadcrumbList.breadcrumbPrefab.AddComponent<UITexture>();

			GameObject spinner = Child(go, "Details Spinner");
			screen.loadingSpinner = spinner.AddComponent<LoadingSpinner>();
			screen.loadingSpinner.loadingReel = Sprite(spinner, "Reel", "spinner").transform;
			// The details spinner is stored inactive on the prefab.
			spinner.SetActive(false);
			return go;
		}

		static GameObject MovieActionScreenPrefab()
		{
			GameObject go = new GameObject("Movie Action Screen");
			MovieServiceActionScreen screen = go.AddComponent<MovieServiceActionScreen>();
			screen.serviceBanner = Child(go, "Banner").AddComponent<UITexture>();
			screen.screenTitleLabel = Label(go, "Action Title", "");
			screen.noActionLabel = Label(go, "No Actions", "");
			screen.actionButtonListParent = List(go, "Actions");
			// The action button prefab is built on its own "Actions" root, apart from the list it
			// fills.
			screen.actionButtonPrefab = Button(new GameObject("Actions"), "Action", "").gameObject;
			screen.closeButton = Button(go, "Close Actions Button", "Close").gameObject;
			return go;
		}

		static GameObject TvActionScreenPrefab()
		{
			GameObject go = new GameObject("TV Action Screen");
			TvServiceActionScreen screen = go.AddComponent<TvServiceActionScreen>();
			screen.serviceBanner = Child(go, "Banner").AddComponent<UITexture>();
			screen.screenTitleLabel = Label(go, "Action Title", "");
			screen.statusLabel = Label(go, "Status", "");
			screen.headerList = List(go, "Headers");
			// The header label and choice button prefabs each get their own roots, named after the
			// lists they go into.
			screen.headerLabelPrefab = Label(new GameObject("Headers"), "Header", "").gameObject;
			screen.listContainer = List(go, "Choices");
			screen.listItemButtonPrefab = Button(new GameObject("Choices"), "Choice", "").gameObject;
			screen.backButton = Button(go, "Back Actions Button", "Back").gameObject;
			screen.closeButton = Button(go, "Close Actions Button", "Close").gameObject;
			return go;
		}

		static GameObject TitleEditorPrefab()
		{
			GameObject go = new GameObject("Title Editor");
			EntityTitleEditor editor = go.AddComponent<EntityTitleEditor>();
			editor.titleInput = Input(go, "Title Input", "", "onTitleInputSubmit", false);
			// The input's eventReceiver is the editor root, the object that carries
			// EntityTitleEditor.
			editor.titleInput.eventReceiver = go;
			editor.editFieldBackground = Sprite(go, "Edit Background", "field");
			return go;
		}

		static PhotoViewer PhotoViewerPrefab()
		{
			GameObject go = new GameObject("Photo Viewer");
			PhotoViewer viewer = go.AddComponent<PhotoViewer>();
			viewer.background = Child(go, "Photo Background");
			viewer.background.AddComponent<BoxCollider>();
			GameObject photos = Child(go, "Photos");
			// The photo strip sits under a scrolled "Photos" object, and UICenterOnChild on the
			// strip centres on a photo.
			viewer.draggablePanel = Scrolled(photos);
			viewer.centerOnChild = Child(photos, "Strip").AddComponent<UICenterOnChild>();
			viewer.photoPrefab = new GameObject("Photo");
			viewer.photoPrefab.AddComponent<BoxCollider>();
			viewer.photoPrefab.AddComponent<UIDragPanelContents>();
			// Each photo has a texture child that also carries PhotoFluidScale.
			Child(viewer.photoPrefab, "Texture").AddComponent<UITexture>().gameObject.AddComponent<PhotoFluidScale>();
			viewer.closeButton = Button(go, "Close Photos Button", "Close").gameObject.AddComponent<UIButton>();
			viewer.headerContainer = Child(go, "Photo Header");
			viewer.headerLabel = Label(viewer.headerContainer, "Photo Number", "");
			viewer.footerContainer = Child(go, "Photo Footer");
			viewer.footerLabel = Label(viewer.footerContainer, "Caption", "");
			viewer.footerDescripition = Label(viewer.footerContainer, "Copyright", "");
			viewer.loadingSpinner = Sprite(go, "Photo Spinner", "spinner");
			viewer.relatedEntityButton = Button(viewer.footerContainer, "Related Button", "").gameObject;
			viewer.relatedEntityImage = Child(viewer.relatedEntityButton, "Related Picture").AddComponent<UITexture>();
			// Only the button's label is a UILabel in its hierarchy, as the related picture is a
			// UITexture.
			viewer.relatedEntityLabel = viewer.relatedEntityButton.GetComponentInChildren<UILabel>();
			viewer.imageNotAvailableTexture = Blank("image-not-available");
			return viewer;
		}

		static SlideToRateElement RatingSliderPrefab()
		{
			GameObject go = new GameObject("Rating Slider");
			go.AddComponent<BoxCollider>();
			SlideToRateElement slider = go.AddComponent<SlideToRateElement>();
			slider.thumb = Sprite(go, "Thumb", "thumb").transform;
			slider.ratingLabel = Label(go, "Rating", "");
			return slider;
		}

		static GameObject AvailabilityPanelPrefab()
		{
			GameObject go;
			// Panel creates the root and fills the title; the out parameter gives back the root
			// the widgets hang from.
			AvailabilityPanel panel = Panel<AvailabilityPanel>("Availability Panel", out go);
			panel.contentPanelBackground = Sprite(go, "Panel Background", "panel");
			panel.contentsTransform = Child(go, "Services").transform;
			// A service section is a label over a UIGrid of service items, and each item has a
			// play sprite and an icon.
			panel.serviceSectionPrefab = new GameObject("Service Section");
			Label(panel.serviceSectionPrefab, "Service Section Label", "");
			Child(panel.serviceSectionPrefab, "Service List").AddComponent<UIGrid>();
			panel.serviceListItemPrefab = new GameObject("Service");
			panel.serviceListItemPrefab.AddComponent<BoxCollider>();
			Sprite(panel.serviceListItemPrefab, "Play Button", "play");
			Child(panel.serviceListItemPrefab, "Service Icon").AddComponent<UITexture>();
			// The divider prefab is an empty object.
			panel.serviceSectionDividerPrefab = new GameObject("Divider");
			return go;
		}

		static GameObject AboutPanelPrefab()
		{
			GameObject go;
			AboutPanel panel = Panel<AboutPanel>("About Panel", out go);
			panel.layoutList = go.AddComponent<LayoutList>();
			panel.metadataLabel = Label(go, "Metadata", "");
			panel.mpaaRatingSprite = Sprite(go, "MPAA Rating", "");
			panel.descriptionLabel = Label(go, "Description", "");
			panel.expandCollapseButton = Button(go, "Read More Button", "");
			panel.expandCollapseLabel = panel.expandCollapseButton.GetComponentInChildren<UILabel>();
			// The collapsed description is limited to 8 words by this setting.
			panel.collapseMaxWordCount = 8;
			// Each MPAA rating is given as a sprite name.
			panel.nrSprite = "nr"; panel.gSprite = "g"; panel.gpSprite = "gp"; panel.pgSprite = "pg";
			panel.pg13Sprite = "pg-13"; panel.rSprite = "r"; panel.nc17Sprite = "nc-17";
			return go;
		}

		static GameObject ListPanel<T>(string name) where T : ScrollingListPanel
		{
			GameObject go;
			T panel = Panel<T>(name, out go);
			panel.list = List(go, "Items");
			// The items run along the horizontal axis of the list.
			panel.list.axis = LayoutList.Axis.Horizontal;
			// A row that DoubleScroll turns sideways, by the items that DragPanelContents registers.
			UIDraggablePanel row = Scrolled(panel.list.gameObject);
			// A scale of (1, 0, 0) lets the draggable panel move only along x.
			row.scale = new Vector3(1f, 0f, 0f);
			go.AddComponent<DoubleScrollChildPanel>().draggablePanel = row;
			ScrollingListPanelWithButton withButton = panel as ScrollingListPanelWithButton;
			// Only the with-button variant gets its button; for the plain panel the cast is null.
			if (withButton != null) withButton.button = Button(go, "List Button", "");
			return go;
		}

		/// <summary>A list entry: a picture and, for titles and people, the name under it.</summary>
		static GameObject ListItem<T>() where T : ScrollingListPanelItem
		{
			GameObject go = new GameObject("Item");
			go.AddComponent<BoxCollider>();
			// Each item carries DragPanelContents, which ties it to the row it scrolls in.
			go.AddComponent<DragPanelContents>();
			T item = go.AddComponent<T>();
			// Named items get a scrollable picture and a name label; trailer items get a plain
			// texture; a type matching neither gets only the collider and drag components.
			ScrollingListPanelItem1 named = item as ScrollingListPanelItem1;
			if (named != null)
			{
				named.image = Child(go, "Picture").AddComponent<ScrollableTexture>();
				named.label = Label(go, "Name", "");
			}
			ScrollingListPanelTrailerItem trailer = item as ScrollingListPanelTrailerItem;
			if (trailer != null) trailer.image = Child(go, "Trailer").AddComponent<UITexture>();
			return go;
		}

		static GameObject PopularityPanelPrefab()
		{
			GameObject go;
			PopularityPanel panel = Panel<PopularityPanel>("Popularity Panel", out go);
			panel.filterList = List(go, "Filters");
			// The filter list lays out its children, where the filter buttons go.
			panel.filterList.useChildren = true;
			panel.genreList = List(go, "Genres");
			// The genre list is centred within the panel root.
			panel.genreList.gameObject.AddComponent<CenterFrameContent>().container = go.transform;

			panel.filterButtonPrefab = new GameObject("Popularity Filter");
			PopularityFilterButton filter = panel.filterButtonPrefab.AddComponent<PopularityFilterButton>();
			filter.boxCollider = panel.filterButtonPrefab.AddComponent<BoxCollider>();
			filter.label = Label(panel.filterButtonPrefab, "Label", "");
			filter.checkmark = Sprite(panel.filterButtonPrefab, "Check", "check");
			filter.background = Sprite(panel.filterButtonPrefab, "Unchecked", "unchecked");

			// Both rank prefabs share one name; the one without a change uses the base item, while
			// the delta item adds a change label, an arrow and a colour box.
			panel.deltalessPopularityBoxPrefab = new GameObject("Rank");
			PopularityBox(panel.deltalessPopularityBoxPrefab.AddComponent<PopularityBoxListItem>());
			panel.popularityBoxPrefab = new GameObject("Rank");
			DeltaPopularityBoxListItem delta = panel.popularityBoxPrefab.AddComponent<DeltaPopularityBoxListItem>();
			PopularityBox(delta);
			delta.rankDeltaLabel = Label(panel.popularityBoxPrefab, "Change", "");
			delta.arrow = Sprite(panel.popularityBoxPrefab, "Arrow", "arrow");
			delta.colorBox = Sprite(panel.popularityBoxPrefab, "Box", "box");
			return go;
		}

		/// <summary>
		/// Fills the genre and rank labels that both rank item types have, which is why the delta
		/// item can be passed here.
		/// </summary>
		static void PopularityBox(PopularityBoxListItem box)
		{
			box.genreLabel = Label(box.gameObject, "Genre", "");
			box.rankLabel = Label(box.gameObject, "Rank Label", "");
		}

		static GameObject RatingsPanelPrefab()
		{
			GameObject go;
			RatingsPanel panel = Panel<RatingsPanel>("Ratings Panel", out go);
			panel.contentList = List(go, "Ratings");
			panel.rottenTomatoRatingPrefab = new GameObject("Critics");
			CriticRatingSection critic = panel.rottenTomatoRatingPrefab.AddComponent<CriticRatingSection>();
			critic.icon = Sprite(panel.rottenTomatoRatingPrefab, "Icon", "");
			critic.ratingLabel = Label(panel.rottenTomatoRatingPrefab, "Critics Score", "");
			panel.consensusRatingPrefab = new GameObject("Consensus");
			EvleniaConsensusSection consensus = panel.consensusRatingPrefab.AddComponent<EvleniaConsensusSection>();
			consensus.icon = Sprite(panel.consensusRatingPrefab, "Icon", "");
			consensus.ratingLabel = Label(panel.consensusRatingPrefab, "Consensus Rating", "");
			panel.publicRatingSectionPrefab = new GameObject("Raters");
			PublicRatingSection raters = panel.publicRatingSectionPrefab.AddComponent<PublicRatingSection>();
			raters.label = Label(panel.publicRatingSectionPrefab, "Label", "");
			raters.layoutList = List(panel.publicRatingSectionPrefab, "Rater List");
			Scrolled(raters.layoutList.gameObject);
			panel.publicRatingListItemPrefab = new GameObject("Rater");
			panel.publicRatingListItemPrefab.AddComponent<BoxCollider>();
			PublicRatingListItem rater = panel.publicRatingListItemPrefab.AddComponent<PublicRatingListItem>();
			rater.photo = Child(panel.publicRatingListItemPrefab, "Photo").AddComponent<ScrollableTexture>();
			rater.ratingIcon = Sprite(panel.publicRatingListItemPrefab, "Rating Icon", "");
			rater.label = Label(panel.publicRatingListItemPrefab, "Name", "");
			panel.dividerPrefab = new GameObject("Divider");
			// Three critic icons and six user icons.
			panel.rottenTomatoesIcons = new[] { "rotten", "fresh", "certified-fresh" };
			panel.userRatingIcons = new[] { "not-rated", "worst-ever", "blech", "meh", "evlenia", "all-time-fayve" };
			// The consensus icons are the same array instance as the user icons, not a copy.
			panel.consensusRatingIcons = panel.userRatingIcons;
			panel.facebookThumbsUpIcon = "thumbs-up";
			// A blank texture stands in for a rater without a photo.
			panel.publicRatingDefaultPhoto = Blank("default-photo");
			return go;
		}

		static GameObject CastPanelPrefab()
		{
			GameObject go;
			CastPanel panel = Panel<CastPanel>("Cast Panel", out go);
			panel.sectionList = List(go, "Sections");
			panel.castSectionPrefab = new GameObject("Cast Section");
			CastSection section = panel.castSectionPrefab.AddComponent<CastSection>();
			section.label = Label(panel.castSectionPrefab, "Label", "");
			section.itemList = List(panel.castSectionPrefab, "Members");
			// Each cast section scrolls its member list on its own.
			Scrolled(section.itemList.gameObject);
			panel.castMemberListItemPrefab = new GameObject("Cast Member");
			panel.castMemberListItemPrefab.AddComponent<BoxCollider>();
			CastMemberListItem member = panel.castMemberListItemPrefab.AddComponent<CastMemberListItem>();
			member.texture = Child(panel.castMemberListItemPrefab, "Photo").AddComponent<ScrollableTexture>();
			member.label = Label(panel.castMemberListItemPrefab, "Name", "");
			panel.castSectionDividerPrefab = new GameObject("Divider");
			// Cast members without a photo get this blank texture.
			panel.defaultPhoto = Blank("default-photo");
			return go;
		}
	}
}
