/*
 * Builds the main scene from code. It creates the scene scripts object, a main camera over the
 * rotor stack, and a UI root far to the side with its own orthographic camera, then adds the
 * models and controllers to the scene scripts and sets each controller's references to the others
 * and its tuning values. Prefabs for rotors, slides, labels, titles and the HUD are built inside
 * an EngineHost.Assets scope. BuildDetails, BuildChannels, BuildPeople and BuildSettings then add
 * the remaining screens in that order, and finally the listed prefabs are moved to the NGUI layer.
 * The shared helpers below it (Blank, SetLayer, Rotor and the prefab builders) are used across the
 * other files of this class.
 */
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>
	/// The main scene "CylaNex": the scene scripts, the rotor stack under the main camera, the HUD
	/// under the NGUI camera, and the prefabs they instantiate. The UI lies far to the side of the
	/// rotors, as on its own layer, so a touch aimed at a slide meets no widget.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// Layer 2 is Unity's built-in Ignore Raycast layer; NguiLayer is the layer every UI prefab
		/// is moved to with SetLayer.
		/// </summary>
		const int NguiLayer = 9, IgnoreRaycastLayer = 2;

		static void BuildCylaNex()
		{
			GameObject sceneScripts = new GameObject("Scene Scripts") { tag = ComponentTags.SceneScripts };
			Child(sceneScripts, "Controllers").tag = "Controllers";
			GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			// The camera's z of -10 equals the portraitZoom and landscapeZoom of the only camera
			// profile set below.
			camera.transform.position = new Vector3(0f, -1.7f, -10f);

			GameObject uiRoot = new GameObject("UI Root");
			// Placing the UI root at x = 1000 keeps its widgets well away from the rotors, which
			// sit around the origin.
			uiRoot.transform.position = new Vector3(1000f, 0f, 0f);
			// Screen.height is read once here, so one screen height of pixel units spans 2 world
			// units; for a height of 768 the scale is 2/768 ≈ 0.0026.
			uiRoot.transform.localScale = Vector3.one * (2f / Screen.height);
			Camera uiCamera = Child(uiRoot, "Camera").AddComponent<Camera>();
			uiCamera.orthographic = true;
			uiCamera.gameObject.AddComponent<UICamera>();
			GameObject hud = Child(uiRoot, "HUD");
			GameObject titles = Child(uiRoot, "Rotor Titles");
			// SetLayer runs after the camera, HUD and titles children exist, so all three move to
			// NguiLayer; children added to uiRoot later keep their own layer.
			SetLayer(uiRoot, NguiLayer);

			LayoutManager layout = new GameObject("Layout Manager").AddComponent<LayoutManager>();
			layout.uiRoot = uiRoot.AddComponent<UIRoot>();
			layout.layoutUpdateRoot = uiRoot.AddComponent<ResizeEventHandler>();
			// An empty array, not null, is given to the layout manager.
			layout.backwardsKindleModels = new string[0];

			GameObject stack = new GameObject("Rotor Stack");
			GameObject labels = Child(stack, "Rotor Labels");
			GameObject header = Child(stack, "Marquee Header");
			// MeshFilter.mesh creates a mesh on first access; the two points give it an extent 4
			// units wide and 0.4 high and no triangles.
			header.AddComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-2f, 0.2f, 0f), new Vector3(2f, 0.6f, 0f) };
			GameObject stackCollider = Child(stack, "Rotor Stack Collider");
			// On the Ignore Raycast layer, the capsule is skipped by raycasts that use Unity's
			// default layer mask.
			stackCollider.layer = IgnoreRaycastLayer;
			CapsuleCollider capsule = stackCollider.AddComponent<CapsuleCollider>();
			// The capsule shares RotorRadius with every rotor built by Rotor; its height of 1000
			// covers the stack vertically.
			capsule.radius = RotorRadius;
			capsule.height = 1000f;

			// All models and controllers live on the one scene scripts object, so the references
			// set below link components on the same GameObject.
			BrowseModel browse = sceneScripts.AddComponent<BrowseModel>();
			MyProfileModel myProfile = sceneScripts.AddComponent<MyProfileModel>();
			ScreenController screens = sceneScripts.AddComponent<ScreenController>();
			screens.breadcrumbModel = sceneScripts.AddComponent<BreadcrumbModel>();
			screens.myProfileModel = myProfile;
			RotorStackController rotors = sceneScripts.AddComponent<RotorStackController>();
			RotorHudController hudController = sceneScripts.AddComponent<RotorHudController>();
			RotorCameraManager cameraManager = sceneScripts.AddComponent<RotorCameraManager>();
			sceneScripts.AddComponent<RotaryInput>().fingerDragThreshold = 10;
			sceneScripts.AddComponent<NativeInputListener>();
			sceneScripts.AddComponent<ModalDialogController>();
			sceneScripts.AddComponent<WindowNavController>();
			sceneScripts.AddComponent<MessageProcessor>();
			sceneScripts.AddComponent<SettingsStateController>();

			rotors.browseModel = browse;
			rotors.rotorStack = stack;
			// The marquee rotor is built in place under the stack, while film, genre, friend and
			// ticket rotors are prefabs set further down.
			rotors.marqueeRotor = Marquee(Child(stack, "Marquee Rotor"));
			rotors.numFilmRotorsToPreallocate = 10;
			rotors.marqueeRotorToFilmRotorGap = 1.1f;
			rotors.gapBetweenFilmRotors = 2.3f;
			rotors.filmRotorYGap = 0.3f;
			rotors.cameraManager = cameraManager;
			rotors.rotorStackCollider = capsule;
			rotors.rotorHudController = hudController;
			rotors.screenController = screens;

			// A single profile with maxScreenWidth 4000 is the only one the camera manager can
			// pick from.
			cameraManager.cameraProfiles = new[]
			{
				new RotorCameraManager.CameraSettingsProfile
				{
					maxScreenWidth = 4000, portraitFOV = 60f, landscapeFOV = 60f, portraitZoom = -10f, landscapeZoom = -10f,
					nearPlane = 0.3f, farPlane = 100f, verticalScrollPaddingTop = 0.2f
				}
			};
			cameraManager.marqueeRotor = rotors.marqueeRotor;
			cameraManager.rotorStackController = rotors;
			cameraManager.rotorHudController = hudController;
			cameraManager.verticalFriction = 0.9f;
			cameraManager.verticalScrollPadding = 0.3f;
			cameraManager.overdragSlip = 0.5f;
			cameraManager.overscrollFriction = 5f;
			cameraManager.snapBackDuration = 0.3f;
			cameraManager.shortSwipeThreshold = 10f;
			cameraManager.longSwipeThreshold = 40f;
			cameraManager.flickVelocityMultiplier = 1f;

			hudController.screenController = screens;
			hudController.myProfileModel = myProfile;
			hudController.browseModel = browse;
			hudController.cameraManager = cameraManager;
			hudController.rotorStackController = rotors;
			hudController.rotorHudParent = hud.transform;
			hudController.marqueeHeader = header;
			hudController.showReturnToTopButtonThreshold = -0.5f;
			hudController.returnToTopSpeed = 0.3f;

			RotorLabelController labelController = sceneScripts.AddComponent<RotorLabelController>();
			labelController.rotorLabelsContainer = labels.transform;
			labelController.browseModel = browse;
			labelController.screenController = screens;
			RotorTitleController titleController = sceneScripts.AddComponent<RotorTitleController>();
			titleController.rotorTitlesContainer = titles.transform;
			titleController.browseModel = browse;
			titleController.screenController = screens;

			// Prefabtory and CylaNexAssets sit on their own root objects, apart from the scene
			// scripts.
			Prefabtory prefabtory = new GameObject("Prefabtory").AddComponent<Prefabtory>();
			CylaNexAssets assets = new GameObject("CylaNex Assets").AddComponent<CylaNexAssets>();
			// Each default poster is a blank 16 by 16 texture that only carries a name.
			assets.defaultChannelPoster = Blank("default-channel");
			assets.defaultLanreniaPoster = Blank("default-lanrenia");
			assets.defaultMePoster = Blank("default-me");
			assets.defaultMoviePoster = Blank("default-movie");
			assets.defaultParticipantPoster = Blank("default-participant");
			assets.defaultTVPoster = Blank("default-tv");
			assets.whiteFill = Blank("white");

			using (EngineHost.Assets())
			{
				rotors.filmRotorPrefab = FilmRotorPrefab();
				rotors.simpleEntitySlidePrefab = EntitySlidePrefab<SimpleEntitySlide>();
				// EntitySlidePrefab returns the base type, so a cast is needed; with T set to
				// AwardEntitySlide the component really is one, so the cast succeeds.
				rotors.awardEntitySlidePrefab = (AwardEntitySlide)EntitySlidePrefab<AwardEntitySlide>();
				rotors.genreRotorPrefab = FilterRotor("Genre Rotor", GenreSlidePrefab());
				rotors.friendRotorPrefab = FilterRotor("Friend Rotor", FriendSlidePrefab());
				rotors.ticketRotorPrefab = FilterRotor("Ticket Rotor", TicketSlidePrefab());
				labelController.rotorLabelPrefab = RotorLabelPrefab();
				titleController.rotorTitlePrefab = RotorTitlePrefab();
				hudController.prefabs = new RotorHudController.Prefabs
				{
					rotorHudPrefab = RotorHudPrefab(),
					noContentGenericTextPrefab = NoContent<NoContentGenericText>("No Content Message"),
					noContentLinkFacebookPrefab = NoContent<NoContentLinkFacebook>("No Content Link Facebook"),
					noContentChannelsMarqueePrefab = NoContent<NoContentChannels>("No Content Channels"),
				};
				// The prefabtory's cylaNex object is created here with only the filter setting
				// screen set.
				prefabtory.cylaNex = new Prefabtory.CylaNex { filterSettingScreen = FilterSettingPrefab() };
			}
			// The order matters: BuildDetails adds the ChannelModel that BuildChannels fetches,
			// and it creates the prefabtory's entityDetail and sidebarElements objects that
			// BuildChannels adds fields to.
			BuildDetails(sceneScripts, screens, prefabtory);
			BuildChannels(sceneScripts, screens, prefabtory);
			BuildPeople(sceneScripts, screens, prefabtory);
			BuildSettings(sceneScripts, prefabtory);
			// Map indexes 1 and 6 must hold the movie and participant controllers that
			// BuildDetails stores by entity type, or the casts in this array fail.
			foreach (GameObject prefab in new[] { prefabtory.entityDetail.detailsScreenTablet, prefabtory.sidebarElements.addToWishlistButton, prefabtory.sidebarElements.addToChannelButton,
				prefabtory.detailsHeaderElements.headerShareButton, prefabtory.contentPanels.availabilityPanel, prefabtory.contentPanels.aboutPanel,
				prefabtory.contentPanels.scrollingListPanel, prefabtory.contentPanels.scrollingListPanelWithButton, prefabtory.contentPanels.scrollingListPanelItem1,
				prefabtory.contentPanels.scrollingListPanelTrailerItem, prefabtory.contentPanels.popularityPanel, prefabtory.contentPanels.ratingsPanel,
				prefabtory.contentPanels.castPanel, ((MovieDetailController)screens.entityTypeDetailsControllerMap[1]).movieDetailsScreenStuff.ratingSliderPrefab.gameObject,
				prefabtory.entityDetail.movieActionScreen, prefabtory.entityDetail.tvActionScreen, prefabtory.entityDetail.entityTitleEditor,
				((ParticipantDetailController)screens.entityTypeDetailsControllerMap[6]).photoViewerPrefab.gameObject, labelController.rotorLabelPrefab.gameObject, titleController.rotorTitlePrefab.gameObject, hudController.prefabs.rotorHudPrefab.gameObject,
				hudController.prefabs.noContentGenericTextPrefab.gameObject, hudController.prefabs.noContentLinkFacebookPrefab.gameObject,
				hudController.prefabs.noContentChannelsMarqueePrefab.gameObject, prefabtory.cylaNex.filterSettingScreen })
				SetLayer(prefab, NguiLayer);
		}

		/// <summary>Every rotor turns on the same radius, the radius of the stack's touch collider.</summary>
		const float RotorRadius = 1.2f;

		/// <summary>
		/// Creates a 16 by 16 texture whose only set property is its name.
		/// </summary>
		static Texture2D Blank(string name) { return new Texture2D(16, 16) { name = name }; }

		/// <summary>
		/// Sets the layer on the object and then, depth first, on every descendant, since the
		/// transform enumerates its direct children.
		/// </summary>
		static void SetLayer(GameObject go, int layer)
		{
			go.layer = layer;
			foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
		}

		/// <summary>
		/// Adds a rotor of type T with the settings shared by all rotors: the common radius, one
		/// aspect ratio for both orientations, and throw and zoom values that callers may override.
		/// </summary>
		static T Rotor<T>(GameObject go, int slideCount, float aspect, GameObject slidePrefab) where T : RotorBase
		{
			T rotor = go.AddComponent<T>();
			rotor.slideCount = slideCount;
			rotor.rotaryInradius = RotorRadius;
			// The chained assignment gives landscape and portrait the same height aspect ratio.
			rotor.slideHeightAspectRatioLandscape = rotor.slideHeightAspectRatioPortrait = aspect;
			rotor.slideGameObjectPrefab = slidePrefab;
			rotor.throwFriction = 0.85f;
			rotor.throwVelocityMultiplier = 1f;
			rotor.amountToZoom = 1.1f;
			rotor.inputEnabled = true;
			return rotor;
		}

		/// <summary>
		/// Must run after Rotor, since it overrides the zoom of 1.1 set there with 1 and adds the
		/// snap and rubber band values.
		/// </summary>
		static void Snapping(MarqueeRotor rotor)
		{
			rotor.amountToZoom = 1f;
			rotor.snapToCenterSpeed = 8f;
			rotor.snapSpeedThreshold = 30f;
			rotor.rubberBandStrength = 0.2f;
			rotor.rubberBandThreshold = 20f;
			rotor.rubberBandReturnSpeed = 6f;
		}

		/// <summary>
		/// Builds the marquee rotor on the given object with a slide prefab of its own; only the
		/// slide is created inside the assets scope.
		/// </summary>
		static MarqueeRotor Marquee(GameObject go)
		{
			GameObject slide;
			using (EngineHost.Assets())
			{
				slide = new GameObject("Marquee Slide");
				MarqueeSlideNGUI marqueeSlide = slide.AddComponent<MarqueeSlideNGUI>();
				marqueeSlide.background = Sprite(slide, "Background", "");
				marqueeSlide.label = Label(slide, "Name", "");
				// The three background states are given as sprite names, not textures.
				marqueeSlide.backgroundSpriteOn = "marquee-on";
				marqueeSlide.backgroundSpriteOff = "marquee-off";
				marqueeSlide.backgroundSpriteDisabled = "marquee-disabled";
			}
			// 12 slides, each with a height aspect ratio of 0.35.
			MarqueeRotor rotor = Rotor<MarqueeRotor>(go, 12, 0.35f, slide);
			Snapping(rotor);
			return rotor;
		}

		/// <summary>
		/// Builds a rotor prefab for the genre, friend and ticket filters: 10 slides at aspect 0.5,
		/// lowered 0.5 units from the origin, with marquee snapping.
		/// </summary>
		static MarqueeRotor FilterRotor(string name, GameObject slide)
		{
			GameObject go = new GameObject(name);
			go.transform.position = new Vector3(0f, -0.5f, 0f);
			MarqueeRotor rotor = Rotor<MarqueeRotor>(go, 10, 0.5f, slide);
			Snapping(rotor);
			return rotor;
		}

		static FilmRotor FilmRotorPrefab()
		{
			// The slide prefab is null here, unlike the other rotors, which are given one.
			FilmRotor rotor = Rotor<FilmRotor>(new GameObject("Film Rotor"), 6, 1.45f, null);
			// Slides are created in a coroutine, two per frame by this setting.
			rotor.createSlidesInCoroutine = true;
			rotor.slidesToCreatePerFrame = 2;
			rotor.autospinDelay = 3f;
			rotor.minAutospinSpeed = 5f;
			rotor.maxAutospinSpeed = 10f;
			rotor.autospinSpeed = 4f;
			rotor.proximityToCameraForTextureLoading = 0.5f;
			return rotor;
		}

		/// <summary>A poster slide: widgets are sized in pixels, a hundred to the world unit.</summary>
		static SimpleEntitySlide EntitySlidePrefab<T>() where T : SimpleEntitySlide
		{
			GameObject go = new GameObject("Entity Slide");
			// A scale of 0.01 makes one widget unit a hundredth of a world unit.
			go.transform.localScale = Vector3.one * 0.01f;
			T slide = go.AddComponent<T>();
			slide.background = Child(go, "Background").AddComponent<UITexture>();
			slide.poster = Child(go, "Poster").AddComponent<UITexture>();
			// Poster and title scales are fractions of the slide: 90% by 90% for the poster and
			// 90% by 15% for the title.
			slide.posterScale = new Vector2(0.9f, 0.9f);
			slide.titleLabelScale = new Vector2(0.9f, 0.15f);
			slide.theEndTexture = Blank("the-end");
			slide.titleBackground = Sprite(go, "Title Background", "title-background");
			slide.titleLabel = Label(go, "Title", "");
			// The as-cast is non-null only when T is AwardEntitySlide or derives from it, so only
			// award slides get a flag.
			AwardEntitySlide award = slide as AwardEntitySlide;
			if (award != null)
			{
				award.flagBackground = Sprite(go, "Flag", "flag");
				award.flagLabel = Label(go, "Flag Label", "");
				award.flagLabelScale = new Vector2(0.3f, 0.1f);
			}
			return slide;
		}

		/// <summary>
		/// Adds an empty child with a mesh filter and renderer, for slides that draw a mesh rather
		/// than NGUI widgets.
		/// </summary>
		static GameObject MeshChild(GameObject parent, string name)
		{
			GameObject go = Child(parent, name);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			return go;
		}

		static GameObject GenreSlidePrefab()
		{
			GameObject go = new GameObject("Genre Slide");
			GenreRotarySlide slide = go.AddComponent<GenreRotarySlide>();
			slide.graphicGameObject = MeshChild(go, "Graphic");
			slide.meshScale = 0.9f;
			// Gray marks a dimmed genre and white a highlighted one.
			slide.dimmedMaterialColor = Color.gray;
			slide.highlightedMaterialColor = Color.white;
			slide.defaultGenreTexture = Blank("default-genre");
			return go;
		}

		/// <summary>
		/// The friend slide stacks a background, a default image and a photo texture, with the
		/// photo set to 0.6 of the background width.
		/// </summary>
		static GameObject FriendSlidePrefab()
		{
			GameObject go = new GameObject("Friend Slide");
			FriendSlideNGUI slide = go.AddComponent<FriendSlideNGUI>();
			slide.background = Sprite(go, "Background", "friend-background");
			slide.defaultImage = Sprite(go, "Default Image", "friend-default");
			slide.image = Child(go, "Photo").AddComponent<UITexture>();
			slide.nameLabel = Label(go, "Name", "");
			slide.meshScale = 0.9f;
			slide.photoToBackgroundScaleWidth = 0.6f;
			return go;
		}

		/// <summary>
		/// The ticket slide draws its background as a mesh and its text with a TextMesh, with lines
		/// of at most 12 characters by its setting.
		/// </summary>
		static GameObject TicketSlidePrefab()
		{
			GameObject go = new GameObject("Ticket Slide");
			TicketRotarySlide slide = go.AddComponent<TicketRotarySlide>();
			slide.backgroundGameObject = MeshChild(go, "Background");
			slide.textGameObject = Child(go, "Text");
			slide.textGameObject.AddComponent<TextMesh>();
			slide.maxTextLineLength = 12;
			slide.dimmedBackgroundTexture = Blank("ticket-dimmed");
			slide.highlightedBackgroundTexture = Blank("ticket-highlighted");
			return go;
		}

		static RotorLabel RotorLabelPrefab()
		{
			GameObject go = new GameObject("Rotor Label");
			RotorLabel label = go.AddComponent<RotorLabel>();
			label.label = Label(go, "Name", "");
			label.descriptionLabel = Label(go, "Description", "");
			// A UIImageButton is added to the object the Button helper returns, and that component
			// is stored on the label.
			label.viewChannelDetailButton = Button(go, "View Channel Button", "View Channel").gameObject.AddComponent<UIImageButton>();
			label.anchorOffset = new Vector3(0f, 1.1f, -1.3f);
			label.grabAnimZOffset = 0.3f;
			label.grabAnimDuration = 0.25f;
			// Normal and channel titles share one line width of 400.
			label.normalTitleLineWidth = label.channelTitleLineWidth = 400;
			// The scale is set after the children are built; at 0.01 it matches the poster slides'
			// unit.
			go.transform.localScale = Vector3.one * 0.01f;
			return label;
		}

		static RotorTitle RotorTitlePrefab()
		{
			GameObject go = new GameObject("Rotor Title");
			AnchorTo3DObject anchor = go.AddComponent<AnchorTo3DObject>();
			// The anchor's object name is left empty on the prefab, with an offset of 1.1 units
			// up.
			anchor.objectName = "";
			anchor.objectOffset = new Vector3(0f, 1.1f, 0f);
			RotorTitle title = go.AddComponent<RotorTitle>();
			title.titleLabel = Label(go, "Title", "");
			// Each of the two labels gets its own fluid anchor and fluid label layout on the
			// label's object.
			title.titleLabelAnchor = title.titleLabel.gameObject.AddComponent<FluidLayoutAnchor>();
			title.titleLabelLayout = title.titleLabel.gameObject.AddComponent<FluidLayoutLabel>();
			title.descriptionLabel = Label(go, "Description", "");
			title.descriptionLabelAnchor = title.descriptionLabel.gameObject.AddComponent<FluidLayoutAnchor>();
			title.descriptionLabelLayout = title.descriptionLabel.gameObject.AddComponent<FluidLayoutLabel>();
			title.button = Button(go, "Channel Button", "").gameObject;
			// GetComponentInChildren searches the button's own object and its descendants, so this
			// finds the label the Button helper made; the background sprite added after it is not
			// a UILabel.
			title.buttonLabel = title.button.GetComponentInChildren<UILabel>();
			title.buttonBackground = Sprite(title.button, "Background", "button");
			title.labelWithOffset = -40;
			return title;
		}

		/// <summary>
		/// Builds the HUD prefab: a return-to-top button, a hidden search field, the search,
		/// settings, profile, alerts and filter buttons, and a loading spinner.
		/// </summary>
		static RotorHud RotorHudPrefab()
		{
			GameObject go = new GameObject("Rotor HUD");
			RotorHud hud = go.AddComponent<RotorHud>();

			GameObject top = Child(go, "Return To Top Button");
			hud.returnToTopButton = top.AddComponent<ReturnToTopButton>();
			hud.returnToTopButton.buttonBackground = Child(top, "Background").AddComponent<UITexture>();
			// The background is sized by its scale to 200 by 40 units.
			hud.returnToTopButton.buttonBackground.transform.localScale = new Vector3(200f, 40f, 1f);
			hud.returnToTopButton.anchor = top.AddComponent<FluidLayoutAnchor>();
			hud.returnToTopButton.anchor.side = FluidLayoutAnchor.Side.Top;
			hud.returnToTopButton.animationSpeed = 0.3f;
			hud.returnToTopButton.offsetScale = 1f;
			Label(top, "Label", "Back to top");

			GameObject search = Child(go, "Search Field");
			search.AddComponent<BoxCollider>();
			hud.searchField = search.AddComponent<SearchField>();
			hud.searchField.input = search.AddComponent<UIInput>();
			// The chained assignment makes the input and the search field share one UILabel.
			hud.searchField.input.label = hud.searchField.label = Label(search, "Label", "Search");
			// The search field is stored inactive on the prefab.
			search.SetActive(false);

			hud.searchButton = Button(go, "Search Button", "Search");
			hud.settingsButton = Button(go, "Settings Button", "Settings");
			hud.profileButton = Button(go, "Profile Button", "Profile");
			hud.profileImage = Child(hud.profileButton.gameObject, "Picture").AddComponent<UITexture>();
			hud.defaultProfileImage = Blank("default-profile");
			hud.alertsButton = Button(go, "Alerts Button", "");

			hud.filterButton = Button(go, "Filter Button", "");
			FilterButton filter = hud.filterButton.gameObject.AddComponent<FilterButton>();
			// The filter label hangs under an "Offset" child, the transform the filter button
			// moves; its hiding offset is -100 with a cubic ease-out over 0.2.
			filter.buttonOffset = Child(hud.filterButton.gameObject, "Offset").transform;
			Label(filter.buttonOffset.gameObject, "Label", "Filter");
			filter.animationDuration = 0.2f;
			filter.hidingOffset = -100f;
			filter.easeType = iTween.EaseType.easeOutCubic;

			GameObject spinner = Child(go, "Loading Spinner");
			hud.loadingSpinner = spinner.AddComponent<LoadingSpinner>();
			hud.loadingSpinner.loadingReel = Sprite(spinner, "Reel", "spinner").transform;
			hud.loadingSpinner.rotationSpeed = 360f;
			// The name matches the one given to the marquee rotor's object in BuildCylaNex, so the
			// two strings must stay equal.
			spinner.AddComponent<AnchorTo3DObject>().objectName = "Marquee Rotor";
			return hud;
		}

		/// <summary>
		/// Builds a no-content message of type T; each as-cast adds the widgets of one subtype, and
		/// a type matching none gets only the anchor.
		/// </summary>
		static T NoContent<T>(string name) where T : NoContentMessage
		{
			GameObject go = new GameObject(name);
			go.AddComponent<AnchorTo3DObject>().objectName = "";
			T message = go.AddComponent<T>();
			NoContentGenericText text = message as NoContentGenericText;
			if (text != null) text.label = Label(go, "Message", "");
			NoContentLinkFacebook link = message as NoContentLinkFacebook;
			if (link != null)
			{
				// The Facebook message's label is created with fixed text and not stored on the
				// component.
				Label(go, "Message", "Link Facebook to see what your friends like.");
				link.linkFacebookButton = Button(go, "Link Facebook Button", "Link Facebook").gameObject.AddComponent<UIButton>();
				GameObject share = Button(go, "Share Checkbox", "Share my ratings on Facebook").gameObject;
				// The checkbox is added to the share button's own object, and its check sprite
				// hangs under it.
				link.facebookShareCheckbox = share.AddComponent<UICheckbox>();
				link.facebookShareCheckbox.checkSprite = Sprite(share, "Check", "check");
			}
			NoContentChannels channels = message as NoContentChannels;
			if (channels != null)
			{
				// The channels message names its image by a resource string and shows it in a
				// child texture.
				channels.imageResource = "NoContentChannels";
				channels.texture = Child(go, "Image").AddComponent<UITexture>();
			}
			return message;
		}

		/// <summary>
		/// Builds the filter screen: toggles for the media type and for what is shown, a button
		/// that leads to settings, and a close button.
		/// </summary>
		static GameObject FilterSettingPrefab()
		{
			GameObject go = new GameObject("Filter Setting Screen");
			FilterSettingScreen screen = go.AddComponent<FilterSettingScreen>();
			Label(go, "Title", "Show");
			screen.bothButton = ToggleButton(go, "Both Button", "Movies & TV");
			screen.movieButton = ToggleButton(go, "Movies Button", "Movies");
			screen.tvButton = ToggleButton(go, "TV Button", "TV");
			screen.showEverythingButton = ToggleButton(go, "Everything Button", "Everything");
			screen.showMyServicesButton = ToggleButton(go, "My Services Button", "My Services");
			screen.goToSettingsButton = Button(go, "Go To Settings Button", "Edit My Services");
			screen.closeButton = Button(go, "Close Button", "Done").gameObject;
			return go;
		}
	}
}
