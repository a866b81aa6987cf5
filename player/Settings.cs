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
			SettingsSectionsModel model = sceneScripts.AddComponent<SettingsSectionsModel>();
			model.sections = new[] { "General", "Debug", "Profile", "My Services", "Link Services", "Sharing", "About" }
				.Select(name => new SettingsSectionsModel.SettingsSection { localizedString = name, isAdminOnly = name == "Debug" }).ToArray();
			MessageProcessor messages = sceneScripts.GetComponent<MessageProcessor>();
			messages.feedbackPath = "http://{0}/feedback";
			messages.privacyPolicyPath = "http://{0}/privacy";
			messages.termsOfServicePath = "http://{0}/terms";

			using (EngineHost.Assets())
			{
				prefabtory.settings = new Prefabtory.Settings
				{
					settingsSectionsScreen = SectionsPrefab(),
					generalSettingsScreen = GeneralPrefab(),
					aboutSettingsScreen = AboutPrefab(),
				};
			}
			foreach (GameObject prefab in new[] { prefabtory.settings.settingsSectionsScreen, prefabtory.settings.generalSettingsScreen, prefabtory.settings.aboutSettingsScreen })
				SetLayer(prefab, NguiLayer);
		}

		static GameObject SectionsPrefab()
		{
			GameObject go = new GameObject("Settings Screen");
			SettingsSectionsScreen screen = go.AddComponent<SettingsSectionsScreen>();
			Label(go, "Settings Title", "Settings");
			screen.sectionButtonListParent = List(go, "Sections");
			screen.settingsSectionButtonPrefab = Button(new GameObject("Sections"), "Section", "").gameObject;
			screen.logoutButton = Button(go, "Log Out Button", "Log Out");
			screen.closeButton = Button(go, "Close Settings Button", "Close").gameObject;
			return go;
		}

		static GameObject GeneralPrefab()
		{
			GameObject go = new GameObject("General Settings Screen");
			GeneralSettingsScreen screen = go.AddComponent<GeneralSettingsScreen>();
			screen.showTitlesButton = ToggleButton(go, "Show Titles Button", "Show Titles In Rotors");
			screen.rotateRotorsButton = ToggleButton(go, "Rotate Rotors Button", "Carousel Rotation");
			screen.feedbackButton = Button(go, "Feedback Button", "Send Feedback");
			screen.refreshSceneButton = Button(go, "Refresh Button", "Refresh");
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
