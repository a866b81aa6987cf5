/*
 * Creates the filter settings screen, seeds its highlighted buttons from ServiceFilterModel, and
 * keeps the user's choices in local fields while they click. The choices are written back to the
 * model only when the user leaves, by the close button, Android back or go-to-settings, and only
 * if something changed. Navigation is requested with BroadcastMessage on the object tagged Scene
 * Scripts.
 */
using UnityEngine;

public class FilterSettingController : MonoBehaviour {

    private GameObject sceneScripts;
    private GameObject globalScripts;
    private FilterSettingScreen screen;

    private ServiceFilterModel serviceFilterModel;
    
    private int lastFilterTypeSelected;
    private bool showOnlyMyServices;
    private bool settingsChanged;

    // Use this for initialization
    void Awake () 
    {
        // Objects tagged Global Scripts and Scene Scripts must exist when Awake runs; both are
        // used later without a null check.
        globalScripts = GameObject.FindWithTag("Global Scripts");
        sceneScripts = GameObject.FindWithTag("Scene Scripts");
        serviceFilterModel = globalScripts.GetComponent<ServiceFilterModel>();
        
        screen = UICamera.mainCamera.Create<FilterSettingScreen>(Prefabtory.instance.cylaNex.filterSettingScreen);

        UIEventListener.Get(screen.closeButton).onClick += HandleCloseButtonClick;
        
        screen.OnFilterTypeButtonClicked += HandleOnFilterTypeButtonClicked;
        screen.OnFilterServiceButtonClicked += HandleOnFilterServiceButtonClicked;
        screen.OnGoToSettingsClicked += HandleOnGoToSettingsClicked;
        
        // The media type enum is stored as an int because the screen identifies its type buttons
        // by these same int values.
        lastFilterTypeSelected = (int)serviceFilterModel.visibleMediaType;
        showOnlyMyServices = serviceFilterModel.showOnlyMyServices;
        settingsChanged = false;

        SelectFilterType(lastFilterTypeSelected);
        SelectFilterService(showOnlyMyServices);
    }

    public void SelectFilterType(int index) {
        screen.SelectFilterType(index);
    }

    public void SelectFilterService(bool showOnlyMyServices) {
        screen.SelectFilterService(showOnlyMyServices? 1 : 0);
    }

    private void HandleOnFilterTypeButtonClicked(int buttonClicked)
    {
        // Clicking the button that is already selected changes nothing, so it does not mark the
        // settings as changed.
        if (lastFilterTypeSelected != buttonClicked)
        {
            lastFilterTypeSelected = buttonClicked;
            settingsChanged = true;
            SelectFilterType(buttonClicked);
        }
    }
        
    private void HandleOnFilterServiceButtonClicked(int buttonClicked)
    {
        // Service button index MyServices becomes true; any other index, such as All, becomes
        // false.
        bool showOnlyMyServices = buttonClicked == (int)ServiceFilterModel.ServiceFilter.MyServices ? true : false;
        if (this.showOnlyMyServices != showOnlyMyServices)
        {
            this.showOnlyMyServices = showOnlyMyServices;
            settingsChanged = true;
            SelectFilterService(showOnlyMyServices);
        }
    }

    private void HandleOnGoToSettingsClicked() 
    {
        // Settings are applied before navigating away, so the next screen reads the updated model.
        ApplySettings();
        sceneScripts.BroadcastMessage("IntentWindowNavForward", typeof(MyServicesSettingsController2).Name);
    }

    private void OnDestroy() 
    {
        if (screen != null)
        {
            screen.OnFilterTypeButtonClicked -= HandleOnFilterTypeButtonClicked;
            screen.OnFilterServiceButtonClicked -= HandleOnFilterServiceButtonClicked;
            // The screen was created by this controller in Awake, so it is destroyed along with
            // it.
            Destroy(screen.gameObject);
        }
    }

    public void HandleAndroidBack() 
    {
        ApplySettings();
        sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
    }

    private void HandleCloseButtonClick(GameObject closeButton) 
    {
        ApplySettings();
        sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
    }
    
    /// <summary>
    /// This is the only place that writes to the model; clearing the flag keeps a second exit from
    /// writing the same values again.
    /// </summary>
    private void ApplySettings() 
    {
        if (settingsChanged)
        {
            serviceFilterModel.SetFilterAndServiceTypes(lastFilterTypeSelected, showOnlyMyServices);
            settingsChanged = false;
        }
    }

}
