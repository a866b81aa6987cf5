/*
 * Awake creates the shared TvServiceActionScreen, loads the selected service's banner and puts the
 * selected season's name in the header. It then fills the episode list at once when the model
 * already has episode data. Otherwise it waits for the model's episode event. Choosing an episode
 * stores its index in the model and broadcasts to the scene scripts. Back and close broadcast
 * navigation intents to the same object. OnDestroy removes the screen and any pending event
 * handler.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the episodes of the selected season that the selected service offers; an episode opens
/// its actions.
/// </summary>
public class TvSeasonActionController : MonoBehaviour {

	MiddlewareStatusModel	middlewareStatusModel;
	EntityActionModel		entityActionModel;

	TvServiceActionScreen	screen;

	void Awake() {

		// Both tagged objects must be active and carry these models, or Awake throws below.
		entityActionModel = GameObject.FindWithTag("Scene Scripts").GetComponent<EntityActionModel>();
		middlewareStatusModel = GameObject.FindWithTag("Global Scripts").GetComponent<MiddlewareStatusModel>();

		screen = UICamera.mainCamera.Create<TvServiceActionScreen>(Prefabtory.instance.entityDetail.tvActionScreen);
		screen.SetBanner(middlewareStatusModel.GetPathToServiceImage(entityActionModel.selectedService, ServiceFilterModel.SERVICE_IMAGE_BANNER_TV));

		UIEventListener.Get(screen.backButton).onClick += HandleBackButtonClick;
		UIEventListener.Get(screen.closeButton).onClick += HandleCloseButtonClick;

		screen.screenTitleLabel.text = "TV Season";

		EntityActionTvData.TvSeason season = entityActionModel.GetSelectedSeasonData();
		// With no selected season the header still gets one empty label rather than none.
		screen.InitializeHeaderFragment(new List<string> { season != null ? season.name : string.Empty });

		// Episode data may still be loading after the series screen requested it, so the list is
		// built when the event arrives.
		if(!entityActionModel.hasEpisodeData) {
			entityActionModel.OnEntityActionTvEpisodeData += HandleEpisodeDataReceived;
		} else {
			InitializeEpisodeData();
		}
	}

	void HandleEpisodeDataReceived() {
		// Unsubscribing first makes the handler run once even if the model raises the event again.
		entityActionModel.OnEntityActionTvEpisodeData -= HandleEpisodeDataReceived;
		InitializeEpisodeData();
	}

	void HandleBackButtonClick(GameObject backButton) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavBack");
	}

	void HandleCloseButtonClick(GameObject closeButton) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavTerminate");
	}

	void OnDestroy() {
		if(screen!=null) Destroy(screen.gameObject);
		// This covers a controller destroyed before the data arrived.
		entityActionModel.OnEntityActionTvEpisodeData -= HandleEpisodeDataReceived;
	}

	void InitializeEpisodeData() {
		List<string> episodeNames = new List<string>();
		foreach(EntityActionTvData.TvEpisode episode in entityActionModel.episodeGroup) {
			episodeNames.Add(episode.name);
		}

		// Names are added in episodeGroup order, so a button's index is also the episode's
		// position there.
		if(episodeNames.Count>0) {
			screen.SetStatusText("Select Episode: ");
			screen.InitializeListContainerFragment(episodeNames, null);
			// Subscribed only when there are buttons; the empty case just shows the status text.
			screen.onListItemButtonClick += HandleEpisodeButtonClick;
		} else {
			screen.SetStatusText("No Episodes Available: ");
		}
	}

	void HandleEpisodeButtonClick(int buttonIndex) {
		// For example, the third button stores 2.
		entityActionModel.selectedEpisode = buttonIndex;
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage(Messages.OpenTvEpisodeActionScreen);
	}
}
