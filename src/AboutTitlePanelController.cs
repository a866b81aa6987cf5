/*
 * Fills an AboutPanel for a movie or show from entity detail data. It sets the title by category
 * and the synopsis button keys, builds a metadata text from genres, release year and runtime, and
 * passes on the description and rating.
 */
using UnityEngine;

public class AboutTitlePanelController : MonoBehaviour {
	
	ScreenController screenController;
	
	void Awake() {
		screenController = GameObject.FindWithTag("Scene Scripts").GetComponentInChildren<ScreenController>(); 
	}
	
	public void SetData(EntityDetailData.Data d) {
		AboutPanel panel = screenController.detailsScreen.CreateContentPanel<AboutPanel>(Prefabtory.instance.contentPanels.aboutPanel, 1);
		panel.gameObject.name = "1 About This Title Panel";

		// Every category but a movie is labelled as a show.
		panel.titleLabel.text = Localization.instance.Get(  (d.category.id==(int)HardCodedEvleniaData.EntityType.Movie) ? "About This Movie" : "About This Show");
		panel.expandButtonText = "Read Full Synopsis";
		panel.collapseButtonText = "Hide Full Synopsis";

		//genres
		string outString = FormatGenre(d.genre, 0);
		string secondGenre = FormatGenre(d.genre, 1);
		if(!string.IsNullOrEmpty(outString) && !string.IsNullOrEmpty(secondGenre)) {
			outString = outString + ", " + secondGenre;
		}
		
		//release year
		if(!string.IsNullOrEmpty(d.release_year)) {
			if(!string.IsNullOrEmpty(outString)) {
				outString = outString + "\n";
			}
			outString = outString + d.release_year;
		}
		
		//runtime
		if(!string.IsNullOrEmpty(d.runtime)) {
			if(!string.IsNullOrEmpty(outString)) {
				outString = outString + " | ";
			}
			outString = outString + d.runtime;
		}
		
		panel.metadataLabel.text = outString;
		panel.SetDescription(d.description == null ? string.Empty : d.description);
		panel.SetMPAARating(d.mpaarating);
	}
	
	string FormatGenre(string genresString, int index) {
    	if(string.IsNullOrEmpty(genresString)) {
    		return string.Empty;
    	}
		// Spaced and unspaced bars both act as separators, so "Drama | Comedy|Crime" splits into
		// three; an index past the end gives an empty string.
		string delimited = genresString.Replace(" | ", "|");
		string[] genres = delimited.Split('|');	
		if(genres.Length > index) {
			return genres[index];
		}
		return string.Empty;
	}
	
}
