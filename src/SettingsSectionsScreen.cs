/*
 * Creates one button per settings section in a LayoutList and reports clicks by index. Hidden
 * sections still get a button, so each button's list position equals its section's index in Data.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsSectionsScreen : MonoBehaviour
{
	public GameObject settingsSectionButtonPrefab;
	public GameObject closeButton;
	public LayoutList sectionButtonListParent;
	public EvleniaButton logoutButton;

	public event System.Action<int> onSectionButtonClicked;

	public void Initialize(Data data)
	{
		for (int sectionIndex = 0; sectionIndex < data.sections.Count; ++sectionIndex)
		{
			var section = data.sections[sectionIndex];

			var sectionButton = sectionButtonListParent.Create<Transform>(settingsSectionButtonPrefab);
			sectionButtonListParent.AddToList(sectionButton);
			UIEventListener.Get(sectionButton.gameObject).onClick += HandleSectionButtonClick;

			var localizedSectionName = Localization.instance.Get(section.localizedString);

			sectionButton.GetComponentInChildren<UILabel>().text = localizedSectionName;
			sectionButton.gameObject.name = localizedSectionName;
			// Deactivating hidden buttons rather than skipping them keeps IndexOf aligned with
			// data.sections.
			sectionButton.gameObject.SetActive(section.isShown);
		}
	}

	private void HandleSectionButtonClick(GameObject button)
	{
		if (onSectionButtonClicked != null)
		{
			// The index comes from the button's position in the list, so the controller's switch
			// depends on the add order used in Initialize.
			int buttonIndex = sectionButtonListParent.IndexOf(button.transform);
			onSectionButtonClicked(buttonIndex);
		}
	}

	public class Data
	{
		public List<SettingsSection> sections;
	}

	public class SettingsSection
	{
		public string localizedString;
		public bool isShown;
	}
}
