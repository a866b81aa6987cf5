/*
 * Opens a MovieServiceActionScreen for the service selected in EntityActionModel, showing that
 * service's banner and one button per available action. If the model has no movie actions yet,
 * setup waits for OnEntityActionData and then unsubscribes. A button click performs the matching
 * action and closes the window only when the action reports success.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovieServiceActionController : MonoBehaviour {
	
	MiddlewareStatusModel	middlewareStatusModel;
	EntityActionModel		entityActionModel;
	MovieServiceActionScreen		screen;
	
	string	serviceId;
	
	void Awake() {
		
		entityActionModel = GameObject.FindWithTag("Scene Scripts").GetComponent<EntityActionModel>();
		middlewareStatusModel = GameObject.FindWithTag("Global Scripts").GetComponent<MiddlewareStatusModel>();

		serviceId = entityActionModel.selectedService;
		
		screen = UICamera.mainCamera.Create<MovieServiceActionScreen>(Prefabtory.instance.entityDetail.movieActionScreen);
		
		string bannerPath = middlewareStatusModel.GetPathToServiceImage(serviceId, ServiceFilterModel.SERVICE_IMAGE_BANNER_TV);
		screen.SetBanner(bannerPath);
		screen.screenTitleLabel.text = string.Empty;
		
		UIEventListener.Get(screen.closeButton).onClick += HandleCloseButtonClick;
	
		if(!entityActionModel.hasMovieActions) {
			entityActionModel.OnEntityActionData += HandleActionDetailsDataReceived;
		} else {
			InitializeServiceActionScreen();
		}
	}
	
	void HandleActionDetailsDataReceived() {
		InitializeServiceActionScreen();
		entityActionModel.OnEntityActionData -= HandleActionDetailsDataReceived;

	}
	
	void InitializeServiceActionScreen() {
		List<EntityActionData.ServiceAction> availableActions = entityActionModel.GetSelectedServiceActions();
		// The first action's provider becomes the title, and with no actions the title falls back
		// to "Available Actions".
		screen.screenTitleLabel.text = availableActions.Count > 0 ? availableActions[0].provider : "Available Actions";
		
		List<string> availableActionStrings = new List<string>();
		foreach (EntityActionData.ServiceAction action in availableActions) {
			availableActionStrings.Add(action.action_name);	
		}
		
		screen.Initialize(availableActionStrings);
		screen.onButtonClick += HandleServiceActionsButtonClick;
	}
	
	void OnDestroy() {
		if(screen!=null) Destroy(screen.gameObject);	
		// Removing the handler again after it has already removed itself has no effect, so this
		// also covers a screen closed before the data arrived.
		entityActionModel.OnEntityActionData -= HandleActionDetailsDataReceived;
	}
	
	void HandleCloseButtonClick(GameObject closeButton) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavTerminate");
	}
	      
    void HandleServiceActionsButtonClick(int buttonIndex) {
		List<EntityActionData.ServiceAction> availableActions = entityActionModel.GetSelectedServiceActions();
		// The screen's buttons were built from this same list in order, so the button index
		// selects the action directly.
		bool actionSuccessful = ServiceActionManager.PerformServiceAction(availableActions[buttonIndex]);
		if(actionSuccessful) {
			HandleCloseButtonClick(null);
		}
	}
}
