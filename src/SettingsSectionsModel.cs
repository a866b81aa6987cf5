/*
 * Holds the settings section list, the screen prefabs and the index of the chosen section. Setting
 * selectedSectionIndex raises onSelectedSectionChanged so screens can react.
 */
using UnityEngine;
using System;

public class SettingsSectionsModel : MonoBehaviour 
{
	/// <summary>
	/// The sections in the order of the sections screen's buttons and of sections.
	/// </summary>
	public enum SettingsSectionIndex
	{
		/// <summary>
		/// Enum values run from 0 for GENERAL to 6 for ABOUT, and double as indexes.
		/// </summary>
		GENERAL,
		DEBUG,
		PROFILE,
		MY_SERVICES,
		LINK_SERVICES,
		SHARING,
		ABOUT
	}

	[System.Serializable]
	public class SettingsSection
	{
		public string localizedString;
		public bool isAdminOnly;

	}

	[System.Serializable]
	public class Prefabs 
	{
		public SettingsSectionsScreen sectionsScreen;
		public GeneralSettingsScreen generalScreen;
		public ProfileSettingsScreen profileScreen;
		public LinkServicesSettingsScreen linkServicesScreen;
		public SharingSettingsScreen sharingScreen;
		public AboutSettingsScreen aboutScreen;
		public MyServicesSettingsScreen myServicesScreen;
	}

	public SettingsSection[] sections;
	public Prefabs prefabs;

	public event Action onSelectedSectionChanged;

	/// <summary>
	/// Starts at -1, outside the enum's 0 to 6 range, until a section is chosen.
	/// </summary>
	int _selectedSectionIndex = -1;
	public int selectedSectionIndex {
		get {	
			return this._selectedSectionIndex;	
		}
		// The event fires on every set, even when the value does not change.
		set {
			this._selectedSectionIndex = value;
			if (onSelectedSectionChanged != null) {
				onSelectedSectionChanged ();
			}
		}
	}

}
