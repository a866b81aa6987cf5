/*
 * Loads the user's channel listing and splits it into recent and all lists for an
 * AddToChannelScreen that it creates. It reports the chosen or newly typed channel name through
 * OnChannelSelected, with an AddToChannelAction saying which kind of choice it was. Channels are
 * stored in listing order, so the screen's indexes map back into that list. After any choice it
 * broadcasts IntentWindowNavTerminate to close the window, and destroying this component destroys
 * the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AddtoChannelController : MonoBehaviour {
	private AddToChannelScreen screen;
	
	ChannelModel channelModel;
	
	Data channelData;
	
	/// <summary>
	/// The first this many channels in the listing count as recent, and the rest go to the
	/// all-channels list.
	/// </summary>
	int maxRecentChannelList = 3;
	
	public Action<String, AddToChannelAction> OnChannelSelected;
	
	void Awake() {
		
		channelData = new Data();
		channelData.channels = new List<Channel>();
		
		channelModel = GameObject.FindWithTag("Scene Scripts").GetComponent<ChannelModel>();	
		
		screen = UICamera.mainCamera.Create<AddToChannelScreen>(Prefabtory.instance.entityDetail.channelScreen);
		
		UIEventListener.Get(screen.closeButton).onClick += HandleCloseButtonClick;
		screen.OnCreateNewChannelButtonClicked += HandleOnCreateNewChannelButtonClicked;
		
		InitializeChannelList();
	}
	
	void OnDestroy() {
		if(screen!=null) {
			screen.OnCreateNewChannelButtonClicked -= HandleOnCreateNewChannelButtonClicked;
			Destroy(screen.gameObject);
		}	
	}	
	
	void HandleCloseButtonClick(GameObject closeButton) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavTerminate");
	}
	
	void HandleOnCreateNewChannelButtonClicked(string newChannelTitle) {
		EvleniaLogger.instance.Log("Create New Channel Button", false);
		if(OnChannelSelected!=null) OnChannelSelected(newChannelTitle, AddToChannelAction.NewChannel);
		// Passes null because the close handler ignores its argument.
		HandleCloseButtonClick(null);
	}
	
	void InitializeChannelList() {	
		List<string> recentChannelTitles = new List<string>();
		List<string> allChannelTitles = new List<string>();
		
		// A null data array leaves both title lists empty, so the screen hides both section
		// labels.
		ChannelDataNS.ChannelData[] channels = channelModel.GetChannelListing("me").data;
		if(channels != null) {	

			for(int i=0; i<channels.Length; i++) {
				
				Channel newChannel = new Channel();
				
				newChannel.channelId = channels[i].channel_uri;
				newChannel.channelName = channels[i].name;
				// For example, with five channels, indexes 0 to 2 are recent and indexes 3 and 4
				// go to the all list.
				newChannel.isRecentlyUsed = (i < maxRecentChannelList)? true : false;

				channelData.channels.Add(newChannel);
				
				if(newChannel.isRecentlyUsed) recentChannelTitles.Add(newChannel.channelName);
				else allChannelTitles.Add(newChannel.channelName);
			}
		}
		
		screen.InitializeRecentChannelList(recentChannelTitles);
		screen.onListItemRecentChannelButtonClick += HandleOnListItemRecentChannelButtonClick;
		
		screen.InitializeAllChannelList(allChannelTitles);
		screen.onListItemAllChannelButtonClick += HandleOnListItemAllChannelButtonClick;		
	}
		
	void HandleOnListItemRecentChannelButtonClick(int buttonIndex) {
		EvleniaLogger.instance.Log("Recent Channel Button index: " + buttonIndex, false);
		if(OnChannelSelected!=null) OnChannelSelected(channelData.channels[buttonIndex].channelName, AddToChannelAction.RecentChannel);
		HandleCloseButtonClick(null);
	}
	
	void HandleOnListItemAllChannelButtonClick(int buttonIndex) {
		EvleniaLogger.instance.Log("All Channel Button index: " + buttonIndex, false);
		// All-list indexes start after the recent ones, so with five channels, all-list button 1
		// maps to channels[3 + 1], the fifth channel.
		if(OnChannelSelected!=null) OnChannelSelected(channelData.channels[maxRecentChannelList + buttonIndex].channelName, AddToChannelAction.OtherChannel);
		HandleCloseButtonClick(null);
	}
	
	public enum AddToChannelAction {
		NewChannel,
		RecentChannel,
		OtherChannel
	}
	
	public class Data {
		public List<Channel> channels;
	}
	
	public class Channel {
		public string	channelName;
		public bool		isRecentlyUsed;
		public string	channelId;
	}
}
