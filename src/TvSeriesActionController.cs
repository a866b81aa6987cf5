/*
 * Awake creates the shared TvServiceActionScreen with the selected service's banner and an empty
 * header. It builds the season list once the model has season data, either at once or on the
 * model's season event. Choosing a season asks the model for that season's episodes and broadcasts
 * to the scene scripts to open the season screen. Back and close broadcast navigation intents.
 * OnDestroy removes the screen and the pending handler.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the seasons of the TV show that the selected service offers; a season opens its episodes.
/// </summary>
public class TvSeriesActionController : MonoBehaviour {

	MiddlewareStatusModel	middlewareStatusModel;
	EntityActionModel		entityActionModel;

	TvServiceActionScreen	screen;
	/// <summary>
	/// Kept so a button index can be mapped back to its season's sequence number.
	/// </summary>
	List<EntityActionTvData.TvSeason> seasons;

	void Awake() {

		entityActionModel = GameObject.FindWithTag("Scene Scripts").GetComponent<EntityActionModel>();
		middlewareStatusModel = GameObject.FindWithTag("Global Scripts").GetComponent<MiddlewareStatusModel>();

		screen = UICamera.mainCamera.Create<TvServiceActionScreen>(Prefabtory.instance.entityDetail.tvActionScreen);
		screen.SetBanner(middlewareStatusModel.GetPathToServiceImage(entityActionModel.selectedService, ServiceFilterModel.SERVICE_IMAGE_BANNER_TV));

		UIEventListener.Get(screen.backButton).onClick += HandleBackButtonClick;
		UIEventListener.Get(screen.closeButton).onClick += HandleCloseButtonClick;

		screen.screenTitleLabel.text = "TV Series";

		// No header labels are added on this screen.
		screen.InitializeHeaderFragment(new List<string>());

		// If seasons are still loading, the list is built when the model's event fires; the
		// handler unsubscribes itself.
		if(!entityActionModel.hasSeasonData) {
			entityActionModel.OnEntityActionTvSeasonData += HandleSeasonDataReceived;
		} else {
			InitializeSeasonData();
		}
	}

	void HandleSeasonDataReceived() {
		entityActionModel.OnEntityActionTvSeasonData -= HandleSeasonDataReceived;
		InitializeSeasonData();
	}

	void HandleBackButtonClick(GameObject backButton) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavBack");
	}

	void HandleCloseButtonClick(GameObject closeButton) {
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage("IntentWindowNavTerminate");
	}

	void OnDestroy() {
		if(screen!=null) Destroy(screen.gameObject);
		// This handles the case where the screen closes before season data ever arrives.
		entityActionModel.OnEntityActionTvSeasonData -= HandleSeasonDataReceived;
	}

	void InitializeSeasonData() {
		seasons = entityActionModel.GetTvSeasonsForService();
		List<string> seasonNames = new List<string>();
		foreach(EntityActionTvData.TvSeason season in seasons) {
			seasonNames.Add(season.name);
		}

		// Names follow the order of seasons, so button index i is seasons[i].
		if(seasonNames.Count>0) {
			screen.SetStatusText("Select Season: ");
			screen.InitializeListContainerFragment(seasonNames, null);
			screen.onListItemButtonClick += HandleSeasonButtonClick;
		} else {
			screen.SetStatusText("No Seasons Available: ");
		}
	}

	void HandleSeasonButtonClick(int buttonIndex) {
		// The index is mapped to the season's sequence, which need not equal it: the second button
		// passes seasons[1].sequence. The episode request is only started here, which is why the
		// season screen waits on hasEpisodeData.
		entityActionModel.FetchTvEpisodeActionDetail(entityActionModel.seasonGroup.entityUri, seasons[buttonIndex].sequence);
		GameObject.FindWithTag("Scene Scripts").BroadcastMessage(Messages.OpenTvSeasonActionScreen);
	}
}
