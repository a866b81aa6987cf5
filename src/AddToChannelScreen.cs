/*
 * Builds a channel-picker screen with two button lists, one for recent channels and one for all
 * channels, plus a text field for a new channel name, and turns clicks into events for a
 * controller. Each list method makes one button per title and names the button's GameObject after
 * that title. It keeps the title list so that a click can be mapped back to its position by name.
 * Creating a channel reads the input label's text and raises OnCreateNewChannelButtonClicked only
 * when that text is something the user typed. A list must be initialized before any of its buttons
 * is clicked, because the lookup reads the stored titles.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AddToChannelScreen : MonoBehaviour {
	public GameObject channelButtonListPrefab;
	
	public GameObject closeButton;
	
	public 	GameObject createNewChannelButton;
	
	public GameObject createNewChannelInput;
	
	public Action<string> OnCreateNewChannelButtonClicked;
	
	public GameObject recentChannelLabel;
	public event Action<int> onListItemRecentChannelButtonClick;
	public LayoutList recentChannelButtonListParent;
	List<string> recentChannelTitles;
	
	public GameObject allChannelLabel;
	public event Action<int> onListItemAllChannelButtonClick;
	public LayoutList allChannelButtonListParent;
	List<string> allChannelTitles;
	
	void Awake() {		
		// Seeds the input with the localized placeholder, and the create handler compares against
		// this same string to tell untouched input from typed text.
		createNewChannelInput.GetComponentInChildren<UILabel>().text = Localization.instance.Get("New Channel Input");
		
		UIEventListener.Get(createNewChannelButton).onClick += HandleCreateNewChannelButtonClick;
	}
	
	void HandleCreateNewChannelButtonClick(GameObject clickedButton) {
		string newChannelTitle = createNewChannelInput.GetComponentInChildren<UILabel>().text;
		// Rejects null, empty and the placeholder itself, so clicking create without typing raises
		// nothing.
		if(newChannelTitle != null && !newChannelTitle.Equals(Localization.instance.Get("New Channel Input")) && newChannelTitle.Length > 0) {
			if(OnCreateNewChannelButtonClicked != null) {
				OnCreateNewChannelButtonClicked(newChannelTitle);
			}
		}
	}
	
	void HandleAddToChannelSubmit(string text) {
		if(!string.IsNullOrEmpty(text) && text != Localization.instance.Get("New Channel Input")) {
			if(OnCreateNewChannelButtonClicked != null) {
				OnCreateNewChannelButtonClicked(text);
			}
		}
	}
		
	public void InitializeRecentChannelList(List<string> titles) {
		
		recentChannelTitles = titles;
		
		// An empty list makes no buttons and hides the section heading instead.
		if(recentChannelTitles.Count > 0) {
			for(int i=0; i<recentChannelTitles.Count; i++) {
				EvleniaButton newChannelButton = recentChannelButtonListParent.Create<EvleniaButton>(channelButtonListPrefab);
				recentChannelButtonListParent.AddToList(newChannelButton.transform);
				UIEventListener.Get(newChannelButton.gameObject).onClick += HandleListItemRecentChannelButtonClick;		
				
				string title = recentChannelTitles[i];
				newChannelButton.GetComponentInChildren<UILabel>().text = title;
				// The click lookup matches on this name, so two equal titles both resolve to the
				// first one's index.
				newChannelButton.name = title;
			}
		} else {
			recentChannelLabel.SetActive(false);
		}
	}
		
	void HandleListItemRecentChannelButtonClick(GameObject clickedButton) {
		int recentChannelButtonIndex = GetClickedRecentChannelButtonIndex(clickedButton);
		if(onListItemRecentChannelButtonClick!=null) onListItemRecentChannelButtonClick(recentChannelButtonIndex);
	}
	
	int GetClickedRecentChannelButtonIndex(GameObject clickedButton) {
		for(int i = 0; i<recentChannelTitles.Count; i++) {
			if(recentChannelTitles[i].Equals(clickedButton.name)){
				return i;
			}
		}
		// When no title matches, -1 is returned and passed on to listeners unchanged.
		return -1;
	}
	
	public void InitializeAllChannelList(List<string> titles) {
		
		allChannelTitles = titles;
		
		if(allChannelTitles.Count > 0) {
			for(int i=0; i<allChannelTitles.Count; i++) {
				EvleniaButton newChannelButton = allChannelButtonListParent.Create<EvleniaButton>(channelButtonListPrefab);
				allChannelButtonListParent.AddToList(newChannelButton.transform);
				UIEventListener.Get(newChannelButton.gameObject).onClick += HandleListItemAllChannelButtonClick;
				
				string channelTitle = allChannelTitles[i];
				newChannelButton.GetComponentInChildren<UILabel>().text = channelTitle;
				newChannelButton.name = channelTitle;
			}
		} else {
			allChannelLabel.SetActive(false);
		}
	}
		
	void HandleListItemAllChannelButtonClick(GameObject clickedButton) {
		int allChannelButtonIndex = GetClickedAllChannelButtonIndex(clickedButton);
		if(onListItemAllChannelButtonClick!=null) onListItemAllChannelButtonClick(allChannelButtonIndex);
	}
	
	int GetClickedAllChannelButtonIndex(GameObject clickedButton) {
		for(int i = 0; i<allChannelTitles.Count; i++) {
			if(allChannelTitles[i].Equals(clickedButton.name)){
				return i;
			}
		}
		return -1;
	}
}
