/*
 * Builds the debug settings screen from a prefab and fills it with one editable host field and
 * three read-only notes: user agent, app version and current log output. Edits come back through
 * the screen's onItemChanged event, keyed by item name. A changed host is stored in prefs and
 * followed by a logout broadcast. Back, close and deep links broadcast navigation messages to the
 * "Scene Scripts" object. OnDestroy unhooks the deep-link event and destroys the screen if it
 * still exists.
 */
using UnityEngine;

public class DebugSettingsController : MonoBehaviour {
	private DebugSettingsScreen screen;
	private GameObject sceneScripts;
	private BrowseModel browseModel;

	private void Awake() {
		sceneScripts = GameObject.FindWithTag("Scene Scripts");
		browseModel = sceneScripts.GetComponent<BrowseModel>();
		browseModel.OnDeepLinking += OnDeepLink;

		screen = UICamera.mainCamera.Create<DebugSettingsScreen>(Prefabtory.instance.settings.debugSettingsScreen);

		// These names are what HandleItemChanged matches on, so renaming "Host" here means
		// changing it there too.
		var listItems = new DebugSettingsScreen.DebugListItem[] {
			new DebugSettingsScreen.DebugListItem() { listItemType = DebugSettingsScreen.ListItemType.InputField, name = "Host", initialValue = EvleniaPrefs.instance.apiHostName },
			new DebugSettingsScreen.DebugListItem() { listItemType = DebugSettingsScreen.ListItemType.Note, name = "User Agent: " + EvleniaApiHttpHeader.instance.UserAgent },
			new DebugSettingsScreen.DebugListItem() { listItemType = DebugSettingsScreen.ListItemType.Note, name = "Evlenia version: " + GameObject.FindGameObjectWithTag("Global Scripts").GetComponent<Version>().version },
			new DebugSettingsScreen.DebugListItem() { listItemType = DebugSettingsScreen.ListItemType.Note, name = "Logs:\n" + EvleniaLogger.instance.OutputLogs() },
		};

		screen.Initialize(listItems);
		
		UIEventListener.Get(screen.backButton.gameObject).onClick += HandleBackClick;
		UIEventListener.Get(screen.closeButton.gameObject).onClick += HandleCloseClick;
		
		screen.onItemChanged += HandleItemChanged;
	}

	private void OnDestroy() {
		browseModel.OnDeepLinking -= OnDeepLink;
		if(screen != null) {
			Destroy(screen.gameObject);
		}
	}

	private void OnDeepLink() {
		sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
	}

	private void HandleBackClick(GameObject go) {
		sceneScripts.BroadcastMessage("IntentWindowNavBack");
	}
	
	private void HandleCloseClick(GameObject go) {
		sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
	}

	private void HandleItemChanged(string itemName, object itemValue) {
		if(itemName == "Host") {
			// The as cast yields null if the value is not a string, and that null is then stored
			// as the host.
			string hostName = itemValue as string;
			EvleniaPrefs.instance.apiHostName = hostName;
			sceneScripts.BroadcastMessage(Messages.Logout);
		}

		
		if(itemName == "Test Checkbox") {
			bool checkboxValue = (bool)itemValue;
			Debug.Log("test checkbox is " + checkboxValue);
		}
	}
}
