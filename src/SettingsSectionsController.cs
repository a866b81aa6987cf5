/*
 * Builds the settings menu and routes each section button to its settings window. Awake copies
 * each model section's localization key and visibility into screen data, then subscribes to button
 * clicks. A click records the index in the model and broadcasts IntentWindowNavForward with the
 * target controller's type name. Close and deep links terminate the window, and logout broadcasts
 * Messages.Logout.
 */
using UnityEngine;

public class SettingsSectionsController : MonoBehaviour
{
	private SettingsSectionsModel settingsSectionsModel;
	private SettingsSectionsScreen screen;
	private GameObject sceneScripts;
	private BrowseModel browseModel;

	private void Awake()
	{
		sceneScripts = GameObject.FindWithTag("Scene Scripts");
		settingsSectionsModel = sceneScripts.GetComponentInChildren<SettingsSectionsModel>();
		browseModel = sceneScripts.GetComponent<BrowseModel>();

		browseModel.OnDeepLinking += OnDeepLink;

		screen = UICamera.mainCamera
			.Create<SettingsSectionsScreen>(Prefabtory.instance.settings.settingsSectionsScreen);

		var screenData = new SettingsSectionsScreen.Data();
		screenData.sections = new System.Collections.Generic.List<SettingsSectionsScreen.SettingsSection>();

		for(int settingsSectionsIndex = 0; settingsSectionsIndex < settingsSectionsModel.sections.Length; ++settingsSectionsIndex)
		{
			var screenSection = new SettingsSectionsScreen.SettingsSection();
			screenSection.localizedString = settingsSectionsModel.sections[settingsSectionsIndex].localizedString;
			// Admin-only sections are hidden in PROD builds and shown in every other build type;
			// sections that are not admin-only are always shown.
			screenSection.isShown = !settingsSectionsModel.sections[settingsSectionsIndex].isAdminOnly || 
				(Build.Instance.type == Build.BuildTypes.PROD ? false : true);

			screenData.sections.Add(screenSection);
		}
		screen.Initialize(screenData);

		screen.onSectionButtonClicked += HandleSectionButtonClicked;

		//buttons
		UIEventListener.Get(screen.closeButton).onClick += HandleCloseButtonClick;
		UIEventListener.Get(screen.logoutButton.gameObject).onClick += HandleLogoutButtonClick;
	}

	private void OnDestroy()
	{
		browseModel.OnDeepLinking -= OnDeepLink;

		if (screen != null)
			Destroy(screen.gameObject);
	}

	private void HandleSectionButtonClicked(int sectionIndex)
	{
		// The index is stored in the model even when it matches none of the cases below.
		settingsSectionsModel.selectedSectionIndex = sectionIndex;

		// The click index is the button's position in the list, which follows the model's section
		// order; the enum values must follow that same order for this cast to pick the right
		// window.
		switch ((SettingsSectionsModel.SettingsSectionIndex)sectionIndex)
		{
		case (SettingsSectionsModel.SettingsSectionIndex.GENERAL):
			{
				// The controller's type name is sent as the window id, so renaming a controller
				// class changes what is requested.
				sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(GeneralSettingsController).Name);
				break;
			}
		case (SettingsSectionsModel.SettingsSectionIndex.DEBUG):
			{
				sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(DebugSettingsController).Name);
				break;
			}
		case (SettingsSectionsModel.SettingsSectionIndex.PROFILE):
			{
				sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(ProfileSettingsController2).Name);
				break;
			}
		case (SettingsSectionsModel.SettingsSectionIndex.MY_SERVICES):
			{
				sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(MyServicesSettingsController2).Name);
				break;
			}
		case (SettingsSectionsModel.SettingsSectionIndex.LINK_SERVICES):
			{
				sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(LinkServicesSettingsController2).Name);
				break;
			}
		case (SettingsSectionsModel.SettingsSectionIndex.SHARING):
			{
				sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(SharingSettingsController2).Name);
				break;
			}
		case(SettingsSectionsModel.SettingsSectionIndex.ABOUT):
			{
				sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(AboutSettingsController2).Name);
				break;
			}

		default:
			{
				// An unmatched index is only logged, and no navigation happens.
				EvleniaLogger.instance.Log("Invalid Settings Screen Index: " + sectionIndex, false);
				break;
			}
		}
	}

	private void OnDeepLink()
	{
		HandleCloseButtonClick(null);
	}

	private void HandleCloseButtonClick(GameObject closeButton)
	{
		sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
	}

	private void HandleLogoutButtonClick(GameObject go)
	{
		sceneScripts.BroadcastMessage(Messages.Logout);
	}
}
