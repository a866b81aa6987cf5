/*
 * Records that the scene must refresh when settings close. On the close intent it broadcasts one
 * refresh to the scene scripts object and clears the flag, so later closes don't refresh again.
 */
using UnityEngine;

public class SettingsStateController : MonoBehaviour {
    GameObject sceneScripts;
    bool sceneNeedsRefresh;

    void Awake () {
        sceneScripts = GameObject.FindWithTag("Scene Scripts");
    }

    void IntentRefreshSceneOnSettingsClosed() {
        sceneNeedsRefresh = true;
    }
    
    void IntentCloseSettings() {
        if (sceneNeedsRefresh) {
            sceneNeedsRefresh = false;
            // RequireReceiver logs an error if nothing under the scene scripts object handles the
            // refresh.
            sceneScripts.BroadcastMessage( Messages.RefreshScene, SendMessageOptions.RequireReceiver);
        }
    }
}
