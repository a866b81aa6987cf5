/*
 * Builds the channel screens of the scene. It fetches the ChannelModel that BuildDetails put on
 * the scene scripts, adds a ChannelDetailController and a PrivacyTransitionController that share
 * that model with the screen controller's profile and breadcrumb models, and builds the prefabs
 * they instantiate. BuildCylaNex calls BuildChannels after BuildDetails, because BuildChannels
 * reads that model and writes into the sidebarElements and entityDetail objects that BuildDetails
 * creates on the prefabtory. The prefabs are built inside an EngineHost.Assets scope, and those
 * listed at the end are then moved, with their children, to the NGUI layer.
 */
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>
	/// The channels of "CylaNex": the channel details controller and its sidebar and grid prefabs,
	/// the owner's sidebar buttons, the add-to-channel screen and the one-time privacy notice.
	/// </summary>
	public static partial class Scenes
	{
		static void BuildChannels(GameObject sceneScripts, ScreenController screens, Prefabtory prefabtory)
		{
			// GetComponent returns null when no ChannelModel is present, so this depends on
			// BuildDetails having added one to the same scene scripts object first.
			ChannelModel channels = sceneScripts.GetComponent<ChannelModel>();
			ChannelDetailController channel = sceneScripts.AddComponent<ChannelDetailController>();
			channel.screenController = screens;
			channel.channelModel = channels;
			channel.breadcrumbModel = screens.breadcrumbModel;
			channel.myProfileModel = screens.myProfileModel;
			// The link runs both ways: the controller points at the screen controller, and the
			// screen controller holds the controller.
			screens.channelDetailController = channel;
			// The privacy controller reads the same profile and channel models as the detail
			// controller, so both see one shared state.
			PrivacyTransitionController privacy = sceneScripts.AddComponent<PrivacyTransitionController>();
			privacy.myProfileModel = screens.myProfileModel;
			privacy.channelModel = channels;
			privacy.delay = 1f;

			using (EngineHost.Assets())
			{
				channel.prefabs = new ChannelDetailController.Prefabs
				{
					followButtonPrefab = FollowButtonPrefab(),
					channelAuthor = ChannelAuthorPrefab(),
					channelEntitiesGrid = ChannelGridPrefab(),
					channelPosterOverlay = new GameObject("Channel Poster Overlay"),
				};
				// Each sidebar button is created against its own new "Sidebar" object, not under a
				// shared parent, and only the button's own object is stored in the prefabtory.
				prefabtory.sidebarElements.sidebarTextButton = Button(new GameObject("Sidebar"), "Edit Button", "").gameObject;
				prefabtory.sidebarElements.publicPrivateButton = ToggleButton(new GameObject("Sidebar"), "Public Button", "Public").gameObject;
				prefabtory.sidebarElements.deleteButton = Button(new GameObject("Sidebar"), "Delete Channel Button", "Delete Channel").gameObject;
				// This adds a field to the entityDetail object that BuildDetails assigns whole; if
				// BuildDetails ran after this call, its new object would drop the channel screen.
				prefabtory.entityDetail.channelScreen = AddToChannelPrefab();
			}
			// SetLayer recurses through children, so each listed root carries its whole widget
			// tree onto NguiLayer; objects not in this array keep their layer.
			foreach (GameObject prefab in new[] { channel.prefabs.followButtonPrefab.gameObject, channel.prefabs.channelAuthor.gameObject, channel.prefabs.channelEntitiesGrid.gameObject,
				prefabtory.sidebarElements.sidebarTextButton, prefabtory.sidebarElements.publicPrivateButton, prefabtory.sidebarElements.deleteButton, prefabtory.entityDetail.channelScreen })
				SetLayer(prefab, NguiLayer);
		}

		/// <summary>
		/// A tappable label: the box collider on the root receives the touch, and the empty label
		/// text is filled in later.
		/// </summary>
		static FollowButton FollowButtonPrefab()
		{
			GameObject go = new GameObject("Follow Button");
			go.AddComponent<BoxCollider>();
			FollowButton follow = go.AddComponent<FollowButton>();
			follow.label = Label(go, "Label", "");
			return follow;
		}

		/// <summary>
		/// The author picture and name hang under a child button object, so the collider and
		/// UIButton cover both.
		/// </summary>
		static ChannelAuthorSidebar ChannelAuthorPrefab()
		{
			GameObject go = new GameObject("Channel Author");
			ChannelAuthorSidebar author = go.AddComponent<ChannelAuthorSidebar>();
			GameObject button = Child(go, "Author Button");
			button.AddComponent<BoxCollider>();
			button.AddComponent<UIButton>();
			author.authorImage = Child(button, "Author Picture").AddComponent<UITexture>();
			author.authorNameLabel = Label(button, "Author Name", "");
			return author;
		}

		/// <summary>
		/// Builds the grid of titles in a channel, with an edit header for removal and a prefab for
		/// each title cell.
		/// </summary>
		static ChannelEntitiesGrid ChannelGridPrefab()
		{
			GameObject go = new GameObject("Channel Titles");
			ChannelEntitiesGrid grid = go.AddComponent<ChannelEntitiesGrid>();
			grid.layoutList = go.AddComponent<LayoutList>();
			// The background sprite is sized by its scale, 800 by 400 units.
			Sprite(go, "Grid Background", "panel").transform.localScale = new Vector3(800f, 400f, 1f);
			grid.layoutChannelEntities = Child(go, "Titles").AddComponent<LayoutChannelEntities>();
			// The layout measures against the grid's root transform rather than the "Titles" child
			// it sits on.
			grid.layoutChannelEntities.container = go.transform;
			// Element widths are bounded to the range 75 to 150.
			grid.layoutChannelEntities.minElementWidth = 75;
			grid.layoutChannelEntities.maxElementWidth = 150;
			grid.editHeader = Child(go, "Edit Header").transform;
			Label(grid.editHeader.gameObject, "Label", "Select the titles to remove");
			// A UIButton is added to the object the Button helper returns, and that component is
			// what the grid stores.
			grid.deleteSelectedButton = Button(grid.editHeader.gameObject, "Delete Selected Button", "Delete Selected").gameObject.AddComponent<UIButton>();
			grid.defaultMovieImage = Blank("default-movie");
			grid.defaultTVImage = Blank("default-tv");
			grid.selectButtonOn = Blank("selected");
			grid.selectButtonOff = Blank("unselected");

			// The cell prefab is a separate root, not a child of the grid, and carries its own
			// collider for taps.
			grid.entityListItemPrefab = new GameObject("Channel Title");
			grid.entityListItemPrefab.AddComponent<BoxCollider>();
			ChannelDetailsEntity item = grid.entityListItemPrefab.AddComponent<ChannelDetailsEntity>();
			item.poster = Child(grid.entityListItemPrefab, "Poster").AddComponent<UITexture>();
			item.label = Label(grid.entityListItemPrefab, "Name", "");
			item.topPadding = Sprite(grid.entityListItemPrefab, "Padding", "padding");
			item.selectButton = Child(grid.entityListItemPrefab, "Select").AddComponent<UITexture>();
			item.selectionBorder = Sprite(grid.entityListItemPrefab, "Border", "border");
			return grid;
		}

		/// <summary>
		/// Builds the screen that adds a title to a channel: a field to name a new channel, recent
		/// and all channel lists, and a button prefab for each list entry.
		/// </summary>
		static GameObject AddToChannelPrefab()
		{
			GameObject go = new GameObject("Add To Channel Screen");
			AddToChannelScreen screen = go.AddComponent<AddToChannelScreen>();
			UIInput name = Input(go, "New Channel Input", "", "HandleAddToChannelSubmit", false);
			// The input's eventReceiver is the screen root, the object that carries
			// AddToChannelScreen.
			name.eventReceiver = go;
			screen.createNewChannelInput = name.gameObject;
			screen.createNewChannelButton = Button(go, "Create Channel Button", "Create").gameObject;
			screen.recentChannelLabel = Label(go, "Recent Channels", "Recent Channels").gameObject;
			screen.recentChannelButtonListParent = List(go, "Recent");
			screen.allChannelLabel = Label(go, "All Channels", "All Channels").gameObject;
			screen.allChannelButtonListParent = List(go, "All");
			// The list-entry prefab is built on its own "Channels" root, away from the screen it
			// is listed in.
			screen.channelButtonListPrefab = Button(new GameObject("Channels"), "Channel", "").gameObject;
			screen.closeButton = Button(go, "Close Add Button", "Cancel").gameObject;
			return go;
		}
	}
}
