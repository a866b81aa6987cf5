using UnityEngine;

/// <summary>
/// Opens action screens by broadcasting IntentWindowNavForward with a controller class name to
/// every component on the Scene Scripts object and its children. Each Intent method picks the
/// movie, series, season or episode controller. CloseCurrentScreen destroys the tracked controller,
/// if there is one, and clears the reference.
/// </summary>
public class ServiceActionStateController : MonoBehaviour {
	
	GameObject 	sceneScripts;
	GameObject 	controllers;
	
	MonoBehaviour	currentController;
	
	bool	sceneNeedsRefresh;
		
	void Awake () {
		controllers = GameObject.FindWithTag("Controllers");
		sceneScripts = GameObject.FindWithTag("Scene Scripts");
	}
	
	void IntentOpenMovieActionScreen() {
		sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(MovieServiceActionController).Name);
	}
	
	void IntentOpenTvSeriesActionScreen() {
		sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(TvSeriesActionController).Name);
	}
	
	void IntentOpenTvSeasonActionScreen() {
		sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(TvSeasonActionController).Name);
	}
	
	void IntentOpenTvEpisodeActionScreen() {
		sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(TvEpisodeActionController).Name);
	}
	
	void IntentCloseActionScreen() {
		CloseCurrentScreen();
	}
	
	void CloseCurrentScreen() {
		if(currentController != null) {
			Destroy(currentController);
			currentController = null;
		}
	}
}
