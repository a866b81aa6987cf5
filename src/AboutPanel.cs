/*
 * Shows a titled text panel whose long description can be collapsed to a word limit and expanded
 * again with a button, along with a metadata label and a rating sprite. Controllers call
 * SetDescription, which stores the full text and decides whether the button is shown. The
 * isExpanded setter then rewrites the label from that stored text and marks layoutList dirty so
 * the layout reflows.
 */
using UnityEngine;

public class AboutPanel : MonoBehaviour {
	
	public UILabel metadataLabel;
	public UISprite mpaaRatingSprite;
	
	public UILabel descriptionLabel;
	
	public UILabel expandCollapseLabel;
	public UILabel titleLabel;
	public EvleniaButton expandCollapseButton; 
	
	/// <summary>
	/// Number of words kept when collapsed; a description with more words than this gets the
	/// expand/collapse button.
	/// </summary>
	public int collapseMaxWordCount;

	public LayoutList layoutList;
	
	public string nrSprite;
	public string gSprite;
	public string gpSprite;
	public string pgSprite;
	public string pg13Sprite;
	public string rSprite;
	public string nc17Sprite;
	
	[System.NonSerialized]
	public string expandButtonText;
	[System.NonSerialized]
	public string collapseButtonText;
	string descriptionString;
	
	bool _isExpanded = false;
	public bool isExpanded {
		get { return _isExpanded; }
		set { 
			_isExpanded = value;
			
			// A hidden button means SetDescription judged the text short, so the full text stays
			// in the label and no truncation is tried.
			if(!expandCollapseButton.gameObject.activeInHierarchy)
				return;
			
			if(_isExpanded) {
				descriptionLabel.text = descriptionString;
				expandCollapseLabel.text = Localization.instance.Get(collapseButtonText);
			}
			else {
				// Cuts at the Nth space, which keeps N words: with N = 2, "a b c d" has its second
				// space at index 3, giving "a b...".
				descriptionLabel.text = descriptionString.Substring(0, GetNthIndex(descriptionString, ' ', collapseMaxWordCount)) + "..."; 
				expandCollapseLabel.text = Localization.instance.Get(expandButtonText);
			}
			layoutList.MakeDirty();
		}
	}
	
	void Awake() {
		//register an event listener for when the expand/collapse button is clicked
		UIEventListener.Get(expandCollapseButton.gameObject).onClick += HandleExpandCollapseButtonClick;	
	}
	
	public void SetDescription(string description) {
		descriptionString = description;
		descriptionLabel.text = description;
		bool shouldEnableExpandCollapseButton = description.Split(' ').Length > collapseMaxWordCount;
		expandCollapseButton.gameObject.SetActive(shouldEnableExpandCollapseButton);
		
		isExpanded = false;
		descriptionLabel.gameObject.SetActive(!string.IsNullOrEmpty(description));
	}
	
	public void SetMPAARating(string mpaaRating) {
		mpaaRatingSprite.spriteName = GetSpriteForRating(mpaaRating);
		mpaaRatingSprite.MakePixelPerfect();
		mpaaRatingSprite.transform.localScale = mpaaRatingSprite.transform.localScale;
	}
	
	void HandleExpandCollapseButtonClick(GameObject button) {
		isExpanded = !isExpanded;
		layoutList.MakeDirty();
	}

	string GetSpriteForRating(string rating) {
		// Lowercasing lets "PG-13" and "pg-13" match, and a null or unlisted rating falls through
		// to nrSprite.
		if(rating != null)
			rating = rating.ToLower();
		
		if(rating == "g")
			return gSprite;
		if(rating == "gp")
			return gpSprite;
		if(rating == "pg")
			return pgSprite;
		if(rating == "pg13" || rating == "pg-13")
			return pg13Sprite;
		if(rating == "r")
			return rSprite;
		if(rating == "nc17" || rating == "nc-17")
			return nc17Sprite;
		else
			return nrSprite;
	}
	
	int GetNthIndex(string s, char t, int n) {
	    int count = 0;
	    for (int i = 0; i < s.Length; i++) {
	        if (s[i] == t) {
	            count++;
	            if (count == n) {
	                return i;
	            }
	        }
	    }
	    return -1;
	}
}
