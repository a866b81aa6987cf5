/*
 * Sets up the profile, alerts and phone-app notice parts of a scene in code. BuildPeople puts the
 * models and controllers on the scene-scripts object and links them to each other and to the
 * ScreenController. It then builds their prefabs from the small builders below, each returning a
 * new object tree whose child names and components the panels are given. The prefabs are made
 * inside EngineHost.Assets() and moved to the NGUI layer together once that scope closes.
 */
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>
	/// People in "CylaNex": another user's profile and my own (ratings, genres and the lists of
	/// channels and people), the alerts list, and the one-time phone app notice.
	/// </summary>
	public static partial class Scenes
	{
		static void BuildPeople(GameObject sceneScripts, ScreenController screens, Prefabtory prefabtory)
		{
			// GetComponent, not AddComponent: this channel model must already be on sceneScripts,
			// and both controllers share that one instance; if none is there, both get null.
			ChannelModel channels = sceneScripts.GetComponent<ChannelModel>();
			sceneScripts.AddComponent<AlertScreenModel>();
			// The other user's profile gets a LanreniaProfileModel of its own, while my-profile
			// data comes from the ScreenController.
			LanreniaProfileDetailController other = sceneScripts.AddComponent<LanreniaProfileDetailController>();
			other.screenController = screens;
			other.lanreniaProfileModel = sceneScripts.AddComponent<LanreniaProfileModel>();
			// Both profile controllers and the phone-app notice are given the same myProfileModel
			// object, the one the ScreenController holds.
			other.myProfileModel = screens.myProfileModel;
			other.channelModel = channels;
			MyProfileDetailController me = sceneScripts.AddComponent<MyProfileDetailController>();
			me.screenController = screens;
			me.myProfileModel = screens.myProfileModel;
			me.channelModel = channels;
			// The ScreenController reaches the two profile controllers through these fields, which
			// are set only after each controller's models are in place.
			screens.lanreniaProfileDetailController = other;
			screens.myProfileDetailController = me;
			PhoneAppAlertController phoneApp = sceneScripts.AddComponent<PhoneAppAlertController>();
			phoneApp.myProfileModel = screens.myProfileModel;
			phoneApp.delay = 2f;

			// Only the templates are made inside the Assets() scope; the components added to
			// sceneScripts above are made outside it.
			using (EngineHost.Assets())
			{
				// Chained assignment gives one ratings template and one genres template to both
				// controllers, so the same instances serve the other user's profile and mine.
				other.ratingsPanelPrefab = me.myRatingsPanelPrefab = RatingsTabsPrefab();
				other.genresPanelPrefab = me.myGenresPanelPrefab = GenresTabsPrefab();
				other.facebookRatingsPanelPrefab = FacebookRatingsPrefab();
				// The message panel has no builder of its own: a root object with a
				// GeneralMessagePanel and one label child named "Message".
				GameObject message = new GameObject("Message Panel");
				other.generalMessagePanelPrefab = message.AddComponent<GeneralMessagePanel>();
				other.generalMessagePanelPrefab.messageLabel = Label(message, "Message", "");
				other.followButtonPrefab = FollowButtonPrefab();
				// Button needs a parent, so each of these buttons gets a new "Sidebar" object;
				// only the button under it is stored, and it is that child that SetLayer reaches
				// below.
				other.inviteButtonPrefab = Button(new GameObject("Sidebar"), "Invite Button", "Invite").gameObject.AddComponent<InviteButton>();
				me.editBioButtonPrefab = Button(new GameObject("Sidebar"), "Edit Bio Button", "Fill Out Your Bio").gameObject;
				prefabtory.contentPanels.scrollingListPanelItem2 = SimilarItemPrefab();
				// Replaces prefabtory.alerts with a new Alerts value in which only alertList is
				// set.
				prefabtory.alerts = new Prefabtory.Alerts { alertList = AlertListPrefab() };
			}
			// Every template built above, including those held as components, is listed here. A
			// template added above must also be added to this array, or this loop will not set its
			// layer.
			foreach (GameObject prefab in new[] { other.ratingsPanelPrefab.gameObject, other.genresPanelPrefab.gameObject, other.facebookRatingsPanelPrefab.gameObject,
				other.generalMessagePanelPrefab.gameObject, other.followButtonPrefab.gameObject, other.inviteButtonPrefab.gameObject, me.editBioButtonPrefab, prefabtory.contentPanels.scrollingListPanelItem2, prefabtory.alerts.alertList })
				SetLayer(prefab, NguiLayer);
		}

		/// <summary>A filter button: its label, and a check mark that shows it is the chosen one.</summary>
		static GameObject FilterButtonPrefab()
		{
			// The collider lets the filter take touches, as on the other touchable templates in
			// this file.
			GameObject go = new GameObject("Filter");
			go.AddComponent<BoxCollider>();
			Label(go, "Label", "");
			Sprite(go, "Checkmark", "check");
			Sprite(go, "Background", "filter");
			return go;
		}

		/// <summary>A title in a list: its poster and name.</summary>
		static GameObject EntityItemPrefab(bool withRating)
		{
			// The genres panel asks for the rating sprite and the ratings and Facebook panels do
			// not, so only genre titles get a "Rating Sprite" child.
			GameObject go = new GameObject("Title Item");
			go.AddComponent<BoxCollider>();
			Child(go, "Poster").AddComponent<UITexture>();
			Label(go, "Name", "");
			if (withRating) Sprite(go, "Rating Sprite", "");
			return go;
		}

		/// <summary>
		/// Genre tabs show a texture picture and rating tabs a sprite; both get a collider and a
		/// "Tab Background" sprite.
		/// </summary>
		static GameObject Tab(string name, bool genre)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<BoxCollider>();
			if (genre) Child(go, "Genre Image").AddComponent<UITexture>();
			else Sprite(go, "Rating Image", "");
			Sprite(go, "Tab Background", "tab");
			return go;
		}

		static MyRatingsPanel RatingsTabsPrefab()
		{
			GameObject go;
			// Panel hands back both the component and its root object go, and the lists and label
			// below are attached to go.
			MyRatingsPanel panel = Panel<MyRatingsPanel>("Ratings Tabs Panel", out go);
			panel.tabPrefab = Tab("Rating Tab", false);
			panel.filterButtonPrefab = FilterButtonPrefab();
			panel.entityItemPrefab = EntityItemPrefab(false);
			panel.tabList = List(go, "Tabs");
			panel.filterButtonList = List(go, "Filters");
			panel.entityItemList = List(go, "Titles");
			// The scroll panel is derived from the titles list, so that list has to be made first.
			panel.entitiesPanel = Scrolled(panel.entityItemList.gameObject);
			panel.noEntitiesLabel = Label(go, "No Titles", "");
			return panel;
		}

		static MyGenresPanel GenresTabsPrefab()
		{
			GameObject go;
			MyGenresPanel panel = Panel<MyGenresPanel>("Genres Tabs Panel", out go);
			panel.panelHeaderLabel = Label(go, "Title", "");
			panel.tabPrefab = Tab("Genre Tab", true);
			panel.filterButtonPrefab = FilterButtonPrefab();
			panel.entityItemPrefab = EntityItemPrefab(true);
			panel.tabList = List(go, "Tabs");
			panel.filterButtonList = List(go, "Filters");
			panel.entityItemList = List(go, "Titles");
			panel.entitiesPanel = Scrolled(panel.entityItemList.gameObject);
			panel.noEntitiesLabel = Label(go, "No Titles", "");
			// Only the genres panel sets a tab limit; the ratings panel keeps whatever
			// MyRatingsPanel has by default.
			panel.maximumTabCount = 5;
			return panel;
		}

		/// <summary>
		/// Unlike the two tab panels, this one has no tabs and is not made through Panel; its
		/// "Title" label becomes headerLabel.
		/// </summary>
		static FacebookRatingsPanel FacebookRatingsPrefab()
		{
			GameObject go = new GameObject("Facebook Ratings Panel");
			FacebookRatingsPanel panel = go.AddComponent<FacebookRatingsPanel>();
			panel.headerLabel = Label(go, "Title", "");
			panel.filterButtonPrefab = FilterButtonPrefab();
			panel.entityItemPrefab = EntityItemPrefab(false);
			panel.filterButtonList = List(go, "Filters");
			panel.entityItemList = List(go, "Titles");
			panel.entitiesPanel = Scrolled(panel.entityItemList.gameObject);
			panel.noEntitiesLabel = Label(go, "No Titles", "");
			return panel;
		}

		/// <summary>
		/// Stored as prefabtory.contentPanels.scrollingListPanelItem2; "Similarity" is the label
		/// drawn over the picture.
		/// </summary>
		static GameObject SimilarItemPrefab()
		{
			GameObject go = new GameObject("Item");
			go.AddComponent<BoxCollider>();
			go.AddComponent<DragPanelContents>();
			ScrollingListPanelItem2 item = go.AddComponent<ScrollingListPanelItem2>();
			item.image = Child(go, "Picture").AddComponent<ScrollableTexture>();
			item.label = Label(go, "Name", "");
			item.overlayLabel = Label(go, "Similarity", "");
			return go;
		}

		static GameObject AlertListPrefab()
		{
			GameObject go = new GameObject("Alerts Screen");
			AlertListScreen screen = go.AddComponent<AlertListScreen>();
			Label(go, "Alerts Title", "Alerts");
			screen.closeButton = Button(go, "Close Alerts Button", "Close").gameObject;
			screen.alertListParent = List(go, "Alerts");
			// The alert template is a separate root object, not a child of the screen, so it is
			// not part of the list until something copies it in.
			GameObject alert = screen.alertButtonPrefab = new GameObject("Alert");
			alert.AddComponent<BoxCollider>();
			Sprite(alert, "0 Background", "alert");
			GameObject picture = Child(alert, "1 Picture");
			picture.AddComponent<AlertButton>();
			ScaleToFitContent sizer = picture.AddComponent<ScaleToFitContent>();
			// One transform is both the object scaled and the content measured, so the sizer fits
			// the picture texture to itself.
			sizer.objectToScale = sizer.contentToFit = Child(picture, "Picture Texture").AddComponent<UITexture>().transform;
			Label(alert, "2 Alert Title", "");
			Label(alert, "3 Alert Text", "");
			Label(alert, "4 Alert Timestamp", "");
			return go;
		}
	}
}
