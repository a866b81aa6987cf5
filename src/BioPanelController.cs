/*
 * Fills an AboutPanel as a biography. It collects birth date, birth name and professions into a
 * newline-separated metadata label, sets the title and bio button keys, passes the description on
 * and hides the rating sprite. The birth date is formatted by GetPrettyBirthdayFromData before
 * display.
 */
using UnityEngine;

public class BioPanelController : MonoBehaviour {

	ScreenController screenController;
	
	void Awake() {
		screenController = GameObject.FindWithTag("Scene Scripts").GetComponentInChildren<ScreenController>(); 
	}

	public void SetData(EntityDetailData.Data d) {
		AboutPanel panel = screenController.detailsScreen.CreateContentPanel<AboutPanel>(Prefabtory.instance.contentPanels.aboutPanel, 0);
		panel.gameObject.name = "0 Bio Panel";
		
		// set meta data
	    string[] metaData = {
			string.IsNullOrEmpty(d.date_of_birth) ? null : Localization.instance.Get("Born") + ": " + GetPrettyBirthdayFromData(d.date_of_birth),
			string.IsNullOrEmpty(d.birth_name) ? null : Localization.instance.Get("Birthname") + ": " + d.birth_name,
			string.IsNullOrEmpty(d.profession) ? null : d.profession.Replace(";", ", ")
		};
		
		string metaDataString = string.Empty;

		for(int i=0; i<metaData.Length; i++) {
			if(!string.IsNullOrEmpty(metaData[i])) {
				// A newline is added only between entries, so no leading or trailing line break
				// appears.
				if(!string.IsNullOrEmpty(metaDataString)) {
					metaDataString = metaDataString + "\n";
				}
				metaDataString = metaDataString + metaData[i];
			}
		}
				
		panel.metadataLabel.text = metaDataString;
		panel.titleLabel.text = Localization.instance.Get("Biography");
		panel.expandButtonText = "Read Full Bio";
		panel.collapseButtonText = "Hide Full Bio";
		
		panel.SetDescription(d.description == null ? string.Empty : d.description);
		panel.mpaaRatingSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Expects "year-month-day". For example, "1970-05-02" becomes a DateTime shown in the current
	/// culture's short date format. A partial date ("1970", or "1970-00-00") shows its year part.
	/// </summary>
	string GetPrettyBirthdayFromData(string birthDayFromData) {
		string[] birthDateParts = birthDayFromData.Split('-');
		int year;
		int month = 0;
		int day = 0;
		// The || chain short-circuits, so the length check guards the [1] and [2] lookups; a
		// non-numeric year still returns the raw first part.
		if (!int.TryParse(birthDateParts[0], out year) || birthDateParts.Length < 3 || !int.TryParse(birthDateParts[1], out month) || !int.TryParse(birthDateParts[2], out day) || year < 1 || month < 1 || day < 1)
			return birthDateParts[0];
		System.DateTime birthday = new System.DateTime(year, month, day); 
		return (birthday.ToString("d"));
	}

}
