/*
 * Opens a TvServiceActionScreen listing the selected episode's actions that belong to the selected
 * service, and performs the one the user picks. The back button broadcasts IntentWindowNavBack and
 * the close button broadcasts IntentWindowNavTerminate. Destroying this component destroys the
 * screen.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class TvEpisodeActionController : MonoBehaviour {
	
	MiddlewareStatusModel	middlewareStatusModel;
	EntityActionModel		entityActionModel;
	
	TvServiceActionScreen	screen;
	
	void Awake() {
		
		entityActionModel = GameObject.FindWithTag("Scene Scripts").GetComponent<EntityActionModel>();
		middlewareStatusModel = GameObject.FindWithTag("Global Scripts").GetComponent<MiddlewareStatusModel>();		
		
		screen = UICamera.mainCamera.Create<TvServiceActionScreen>(Prefabtory.instance.entityDetail.tvActionScreen);
		screen.SetBanner(middlewareStatusModel.GetPathToServiceImage(entityActionModel.selectedService, ServiceFilterModel.SERVICE_IMAGE_BANNER_TV));
		screen.screenTitleLabel.text = string.Empty;
		
		UIEventListener.Get(screen.backButton).onClick += HandleBackButtonClick;
		UIEventListener.Get(screen.closeButton).onClick += HandleCloseButtonClick;
		
		// Overwrites the empty title set just above.
		screen.screenTitleLabel.text = "TV Episode";

		screen.InitializeHeaderFragment(new List<string>());

		InitializeEpisodeActionData();
	}
	
	void HandleBackButtonClick(GameObject backButton) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavBack");
	}
	
	void HandleCloseButtonClick(GameObject closeButton) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavTerminate");
	}

	void OnDestroy() {
		if(screen!=null) Destroy(screen.gameObject);
	}
	
	void InitializeEpisodeActionData() {
		List<string> availableActionStrings = new List<string>();
		EntityActionTvData.TvEpisode episode = entityActionModel.episodeGroup[entityActionModel.selectedEpisode];
		
		for(int j=0; j<episode.action.Length; j++) {
			// Actions of other services are skipped, so buttons appear only for the selected
			// service, in array order.
			if(episode.action[j].service_filter_id != entityActionModel.selectedService)continue;
			availableActionStrings.Add(episode.action[j].action_name);
		}
		
		// With no matching actions, no list is built and no click handler is added, and only the
		// status text changes.
		if(availableActionStrings.Count>0) {
			screen.SetStatusText("Select Action: ");
			screen.InitializeListContainerFragment(availableActionStrings, null);
			screen.onListItemButtonClick += HandleEpisodeActionButtonClick;
		} else {
			screen.SetStatusText("No Actions Available: ");
		}
	}
	
	void HandleEpisodeActionButtonClick(int buttonIndex) {
		
		EntityActionData.ServiceAction[] availableActions = entityActionModel.episodeGroup[entityActionModel.selectedEpisode].action;
		// Counts only the actions that pass the same service filter used to build the buttons,
		// which turns a button index back into an array position. For example, with actions from
		// services 1, 2 and 1 and service 1 selected, button 1 maps to array index 2.
		int listedIndex = 0;
		for(int i=0; i<availableActions.Length; i++) {
			if(availableActions[i].service_filter_id != entityActionModel.selectedService)continue;
			if(listedIndex == buttonIndex) {
				bool actionSuccessful = ServiceActionManager.PerformServiceAction(availableActions[i]);
				if(actionSuccessful) {
					HandleCloseButtonClick(null);
				}
				// Stops after the matched action whether or not it succeeded, so the window stays
				// open on failure.
				break;
			}
			listedIndex++;
		}
	}
}
