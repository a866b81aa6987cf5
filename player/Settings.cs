/*
 * Sets up the settings models on the scene scripts object and builds every settings screen prefab
 * in code, storing them in prefabtory.settings. BuildSettings registers the section list, sets the
 * message paths, builds each prefab while the EngineHost.Assets() scope is open, and then moves
 * all of them to NguiLayer. Each builder makes a root object, adds its screen component, and fills
 * that component's fields with children from the shared helpers such as Label, Button,
 * ToggleButton, Input and List. Most screens end with a Back and a Close button.
 */
using System.Linq;
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>
	/// The settings of "CylaNex": the sections screen, in the order of SettingsSectionIndex, and the
	/// section screens built so far (general, about).
	/// </summary>
	public static partial class Scenes
	{
		static void BuildSettings(GameObject sceneScripts, Prefabtory prefabtory)
		{
			// The array's order becomes the order of the section buttons, and each name is used as
			// its localizedString.
			SettingsSectionsModel model = sceneScripts.AddComponent<SettingsSectionsModel>();
			// Only the "Debug" section is marked admin-only.
			model.sections = new[] { "General", "Debug", "Profile", "My Services", "Link Services", "Sharing", "About" }
				.Select(name => new SettingsSectionsModel.SettingsSection { localizedString = name, isAdminOnly = name == "Debug" }).ToArray();
			sceneScripts.AddComponent<ScreenNameValidatorModel>();
			sceneScripts.AddComponent<GeneralNotificationsController>();
			// MessageProcessor must already be on sceneScripts; otherwise GetComponent returns
			// null and the next assignment throws.
			MessageProcessor messages = sceneScripts.GetComponent<MessageProcessor>();
			// Each path is a format string with a {0} slot.
			messages.feedbackPath = "http://{0}/feedback";
			messages.privacyPolicyPath = "http://{0}/privacy";
			messages.termsOfServicePath = "http://{0}/terms";

			// All prefab builders run inside this scope, which is disposed as soon as the last one
			// returns.
			using (EngineHost.Assets())
			{
				// The My Services screen comes from the generic builder, typed by its screen
				// component and root name.
				prefabtory.settings = new Prefabtory.Settings
				{
					settingsSectionsScreen = SectionsPrefab(),
					generalSettingsScreen = GeneralPrefab(),
					aboutSettingsScreen = AboutPrefab(),
					sharingSettingsScreen = SharingPrefab(),
					linkServicesSettingsScreen = LinkServicesPrefab(),
					myServicesSettingsScreen = ServicesPrefab<MyServicesSettingsScreen>("My Services Settings Screen"),
					profileSettingsScreen = ProfileSettingsPrefab(),
					debugSettingsScreen = DebugSettingsPrefab(),
				};
			}
			// SetLayer runs only on the prefabs named in this array. A screen added to the
			// initializer above must also be listed here to get NguiLayer.
			foreach (GameObject prefab in new[] { prefabtory.settings.settingsSectionsScreen, prefabtory.settings.generalSettingsScreen, prefabtory.settings.aboutSettingsScreen,
				prefabtory.settings.sharingSettingsScreen, prefabtory.settings.linkServicesSettingsScreen, prefabtory.settings.myServicesSettingsScreen, prefabtory.settings.profileSettingsScreen,
				prefabtory.settings.debugSettingsScreen })
				SetLayer(prefab, NguiLayer);
		}

		static GameObject SectionsPrefab()
		{
			GameObject go = new GameObject("Settings Screen");
			SettingsSectionsScreen screen = go.AddComponent<SettingsSectionsScreen>();
			Label(go, "Settings Title", "Settings");
			// The section list stacks vertically. RoundedList2 and RadioList on it pair with the
			// RoundedList2Item and RadioListItem on each section button.
			screen.sectionButtonListParent = List(go, "Sections");
			screen.sectionButtonListParent.axis = LayoutList.Axis.Vertical;
			screen.sectionButtonListParent.gameObject.AddComponent<RoundedList2>();
			screen.sectionButtonListParent.gameObject.AddComponent<RadioList>();
			// This is the template for the section buttons.
			screen.settingsSectionButtonPrefab = SectionButtonPrefab();
			screen.logoutButton = Button(go, "Log Out Button", "Log Out");
			// closeButton holds the button's GameObject, while logoutButton holds the component
			// that Button returns.
			screen.closeButton = Button(go, "Close Settings Button", "Close").gameObject;
			return go;
		}

		/// <summary>A section's button: the group's rounded background for its place in the list, a collider of its size, and the chosen one's tint.</summary>
		static GameObject SectionButtonPrefab()
		{
			// Button needs a parent, so a new object named "Sections" is made to hold it. The
			// returned button stays a child of that object.
			GameObject go = Button(new GameObject("Sections"), "Section", "").gameObject;
			RoundedList2Item rounded = go.AddComponent<RoundedList2Item>();
			// Each call adds another "Background" sprite child, so every button carries all four
			// variants.
			rounded.topSprite = SectionBackground(go, "top");
			rounded.middleSprite = SectionBackground(go, "middle");
			rounded.bottomSprite = SectionBackground(go, "bottom");
			rounded.singleSprite = SectionBackground(go, "single");
			// Each item leaves 2 units of padding after itself in the list.
			go.AddComponent<ListItemPadding>().paddingAfter = 2;
			go.AddComponent<FluidLayoutScaleCollider>();
			RadioListItem radio = go.AddComponent<RadioListItem>();
			// The text is the first UILabel found, which is the empty label that Button created.
			radio.text = go.GetComponentInChildren<UILabel>();
			radio.text.pivot = UIWidget.Pivot.TopLeft;
			// The chosen section's text turns yellow, and the others stay white.
			radio.selectedTextColor = Color.yellow;
			radio.deselectedTextColor = Color.white;
			return go;
		}

		static UISprite SectionBackground(GameObject button, string place)
		{
			UISprite sprite = Sprite(button, "Background", place);
			sprite.pivot = UIWidget.Pivot.TopLeft;
			// The background's size comes from its scale: 320 by 44.
			sprite.transform.localScale = new Vector3(320f, 44f, 1f);
			return sprite;
		}

		static GameObject GeneralPrefab()
		{
			GameObject go = new GameObject("General Settings Screen");
			GeneralSettingsScreen screen = go.AddComponent<GeneralSettingsScreen>();
			// Both display options are toggles, while the other four are plain buttons.
			screen.showTitlesButton = ToggleButton(go, "Show Titles Button", "Show Titles In Rotors");
			screen.rotateRotorsButton = ToggleButton(go, "Rotate Rotors Button", "Carousel Rotation");
			screen.feedbackButton = Button(go, "Feedback Button", "Send Feedback");
			screen.refreshSceneButton = Button(go, "Refresh Button", "Refresh");
			screen.backButton = Button(go, "Back Settings Button", "Back");
			screen.closeButton = Button(go, "Close Settings Button", "Close");
			return go;
		}

		static GameObject ProfileSettingsPrefab()
		{
			GameObject go = new GameObject("Profile Settings Screen");
			ProfileSettingsScreen screen = go.AddComponent<ProfileSettingsScreen>();
			screen.updateProfileContent = Child(go, "Profile Fields");
			// The profile fields are all parented to updateProfileContent and stacked by the
			// LayoutList on it.
			screen.updateProfileLayout = screen.updateProfileContent.AddComponent<LayoutList>();
			// Screen name, new password and confirm password use StatusInput. Current password and
			// bio use a plain Input. The last argument is true only for the three password fields.
			screen.screenNameInput = StatusInput(screen.updateProfileContent, "Screen Name Input", "Screen Name", "OnSubmit", false);
			screen.screenNameInfoLabel = Label(screen.updateProfileContent, "Screen Name Status", "");
			screen.passwordTitleLabel = Label(screen.updateProfileContent, "Password Title", "Change Password");
			screen.oldPasswordInput = Input(screen.updateProfileContent, "Old Password Input", "Current Password", "OnSubmit", true);
			screen.newPasswordInput = StatusInput(screen.updateProfileContent, "New Password Input", "New Password", "OnSubmit", true);
			screen.confirmPasswordInput = StatusInput(screen.updateProfileContent, "Confirm Password Input", "Confirm Password", "OnSubmit", true);
			screen.passwordInfoLabel = Label(screen.updateProfileContent, "Password Status", "");
			screen.bioInput = Input(screen.updateProfileContent, "Bio Input", "About Me", "OnSubmit", false);
			// Sets the delay used for input validation to 0.5.
			screen.validateInputDelay = 0.5f;
			screen.backButton = Button(go, "Back Settings Button", "Back");
			screen.closeButton = Button(go, "Close Settings Button", "Close");
			return go;
		}

		/// <summary>The debug section: its list and one prefab for each kind of item (the host is an input).</summary>
		static GameObject DebugSettingsPrefab()
		{
			GameObject go = new GameObject("Debug Settings Screen");
			DebugSettingsScreen screen = go.AddComponent<DebugSettingsScreen>();
			// The list lives under the screen, but the item prefabs are built under a separate new
			// "Debug Items" object, so they are not part of the screen prefab.
			screen.listItemParent = List(go, "Debug Items");
			GameObject items = new GameObject("Debug Items");
			// The DebugSettingsInput sits on the input's own object and points back to that
			// object's UIInput.
			DebugSettingsInput input = Input(items, "Debug Input", "", "OnSubmit", false).gameObject.AddComponent<DebugSettingsInput>();
			input.input = input.GetComponent<UIInput>();
			input.titleLabel = Label(input.gameObject, "Debug Title", "");
			DebugSettingsNote note = Child(items, "Debug Note").AddComponent<DebugSettingsNote>();
			note.label = Label(note.gameObject, "Note", "");
			// Maps each of the two item types to the prefab the screen uses for it.
			screen.listItemTypes = new[]
			{
				new DebugSettingsScreen.ListItemPrefab { type = DebugSettingsScreen.ListItemType.InputField, prefab = input.gameObject },
				new DebugSettingsScreen.ListItemPrefab { type = DebugSettingsScreen.ListItemType.Note, prefab = note.gameObject },
			};
			screen.backButton = Button(go, "Back Settings Button", "Back");
			screen.closeButton = Button(go, "Close Settings Button", "Close");
			return go;
		}

		static GameObject SharingPrefab()
		{
			GameObject go = new GameObject("Sharing Settings Screen");
			SharingSettingsScreen screen = go.AddComponent<SharingSettingsScreen>();
			// Both sharing toggles are parented to the "Options" child, which the screen keeps as
			// optionList.
			screen.optionList = Child(go, "Options");
			screen.publicButton = ToggleButton(screen.optionList, "Public Profile Button", "Public Profile");
			screen.facebookPermissionButton = ToggleButton(screen.optionList, "Share On Facebook Button", "Share On Facebook");
			screen.backButton = Button(go, "Back Settings Button", "Back");
			screen.closeButton = Button(go, "Close Settings Button", "Close");
			return go;
		}

		static GameObject LinkServicesPrefab()
		{
			GameObject go = new GameObject("Link Services Settings Screen");
			LinkServicesSettingsScreen screen = go.AddComponent<LinkServicesSettingsScreen>();
			// Each linked service gets its own container, holding its link toggle and, for the
			// first service, a sharing toggle.
			screen.facebookContentContainer = Child(go, "Facebook");
			screen.facebookButton = ToggleButton(screen.facebookContentContainer, "Facebook Link Button", "Facebook");
			screen.facebookPermissionButton = ToggleButton(screen.facebookContentContainer, "Facebook Sharing Button", "Share On Facebook");
			screen.netflixContentContainer = Child(go, "Netflix");
			screen.netflixButton = ToggleButton(screen.netflixContentContainer, "Netflix Link Button", "Netflix");
			screen.backButton = Button(go, "Back Settings Button", "Back");
			screen.closeButton = Button(go, "Close Settings Button", "Close");
			return go;
		}

		static GameObject AboutPrefab()
		{
			GameObject go = new GameObject("About Settings Screen");
			AboutSettingsScreen screen = go.AddComponent<AboutSettingsScreen>();
			screen.aboutEvleniaLabel = Label(go, "About Evlenia", "");
			screen.privacyPolicyButton = Button(go, "Privacy Policy Button", "Privacy Policy");
			screen.termsOfServiceButton = Button(go, "Terms Button", "Terms of Service");
			screen.backButton = Button(go, "Back Settings Button", "Back");
			screen.closeButton = Button(go, "Close Settings Button", "Close");
			return go;
		}
	}
}
