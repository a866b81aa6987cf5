/*
 * Shows a service banner, a title and a button per action name, and reports a click as that
 * action's index through onButtonClick.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MovieServiceActionScreen : MonoBehaviour {
	
	public GameObject actionButtonPrefab;
	public event Action<int> onButtonClick;
	public LayoutList actionButtonListParent;
	
	public UILabel screenTitleLabel;
	public UITexture serviceBanner;
	
	public UILabel noActionLabel;
	public GameObject closeButton;
	
	List<string> availableActions;
	
	public void Initialize(List<string> serviceActions) {
		// An empty list creates no buttons, leaves the stored action list unset, and shows a
		// message pointing the user to the provider instead.
		if(serviceActions.Count > 0) {
			availableActions = serviceActions;
			noActionLabel.gameObject.SetActive(false);
			
			for(int i=0; i<availableActions.Count; i++) {
				EvleniaButton newActionButton = actionButtonListParent.Create<EvleniaButton>(actionButtonPrefab);
				actionButtonListParent.AddToList(newActionButton.transform);
				UIEventListener.Get(newActionButton.gameObject).onClick += HandleActionButtonClick;	
				
				string actionButtonName = availableActions[i];
				newActionButton.GetComponentInChildren<UILabel>().text = actionButtonName;
				newActionButton.name = actionButtonName;		
			}
		} else {
			noActionLabel.text = "Please visit the provider to watch this movie.";
		}
	}
	
	public void SetBanner(string serviceBannerPath) {
		ImageManager.instance.RequestImage(
			this,
			serviceBannerPath,
			delegate(Texture2D texture) {
				// The banner texture is set in the image request's callback.
				serviceBanner.mainTexture = texture;
			},
			true);
	}
	
	void HandleActionButtonClick(GameObject clickedButton) {
		int buttonIndex = GetClickedButtonIndex(clickedButton);
		if(onButtonClick!=null) onButtonClick(buttonIndex);
	}
	
	/// <summary>
	/// Matches by button name, so duplicate action names resolve to the first index, and no match
	/// gives -1.
	/// </summary>
	int GetClickedButtonIndex(GameObject clickedButton) {
		for(int i = 0; i<availableActions.Count; i++) {
			if(availableActions[i].Equals(clickedButton.name)){
				return i;
			}
		}
		return -1;
	}
}
