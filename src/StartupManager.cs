/*
 * Runs at launch. Awake sets up the rating prompt, and Start switches the API host for one build
 * type and registers the back-button hook.
 */
using UnityEngine;

public class StartupManager : MonoBehaviour {

    void Start () {
        if( Build.Instance.type == Build.BuildTypes.MINION ) {
            // Only this build type changes the host; other builds keep the host already in prefs.
            EvleniaPrefs.instance.apiHostName = "minion.api.example" ;      
        }

        SytarixUtils sytarixUtils = new SytarixUtils();
        sytarixUtils.SetOnBackPressed();
    }
    
    void Update () {
    }

    void OnApplicationPause(bool pause) {
    }

    void Awake()
    {
        askUserForReview();
    }

    void askUserForReview()
    {
        string message = Localization.instance.Get("Rating nag dialog");
        // only for live production build
        if (Build.Instance.type == Build.BuildTypes.PROD)
        {                           
            // Production and other builds differ only in the second argument, 120 against 1.
            EtceteraBinding.askForReview( 5, 120f, "Rate Evlenia", message, "YOUR_APP_STORE_ID" );          
        }
        else
        {
            EtceteraBinding.askForReview(5, 1f, "Rate Evlenia", message, "YOUR_APP_STORE_ID");
        }
    }
}
