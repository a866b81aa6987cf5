/*
 * Maps each filter button's object to an int taken from the ServiceFilterModel enums, three media
 * type buttons in one dictionary and two service buttons in another. A click looks up its button's
 * int and raises the matching event; the screen does not change its own highlighting. Whoever
 * handles the events calls SelectFilterType or SelectFilterService to light exactly the button
 * whose value matches. The go-to-settings button raises an event with no value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FilterSettingScreen : MonoBehaviour {

    public GameObject closeButton;
    public EvleniaButton bothButton;
    public EvleniaButton movieButton;
    public EvleniaButton tvButton;
    public EvleniaButton showEverythingButton;
    public EvleniaButton showMyServicesButton;
    public EvleniaButton goToSettingsButton;
    
    private Dictionary<GameObject, int> filterTypes = new Dictionary<GameObject, int>();
    private Dictionary<GameObject, int> filterServices = new Dictionary<GameObject, int>();
    
    public event Action<int> OnFilterTypeButtonClicked;
    public event Action<int> OnFilterServiceButtonClicked;
    public event Action OnGoToSettingsClicked;
    
    void Awake () 
    {
        // Dictionary.Add throws on a repeated key, so the button fields must reference distinct
        // objects.
        filterTypes.Add(bothButton.gameObject, (int)ServiceFilterModel.VisibleMediaType.Both);
        UIEventListener.Get(bothButton.gameObject).onClick += HandleFilterTypeClick;
        filterTypes.Add(movieButton.gameObject, (int)ServiceFilterModel.VisibleMediaType.Movies);
        UIEventListener.Get(movieButton.gameObject).onClick += HandleFilterTypeClick;
        filterTypes.Add(tvButton.gameObject, (int)ServiceFilterModel.VisibleMediaType.TV);
        UIEventListener.Get(tvButton.gameObject).onClick += HandleFilterTypeClick;

        filterServices.Add(showEverythingButton.gameObject, (int)ServiceFilterModel.ServiceFilter.All);
        UIEventListener.Get(showEverythingButton.gameObject).onClick += HandleFilterServiceClick;
        filterServices.Add(showMyServicesButton.gameObject, (int)ServiceFilterModel.ServiceFilter.MyServices);
        UIEventListener.Get(showMyServicesButton.gameObject).onClick += HandleFilterServiceClick;

        UIEventListener.Get(goToSettingsButton.gameObject).onClick += HandleGoToSettingsClick;
    }

    private void HandleGoToSettingsClick(GameObject button) 
    {
        if (OnGoToSettingsClicked != null) 
        {
            OnGoToSettingsClicked();
        }
    }

    private void HandleFilterTypeClick(GameObject filterTypeButton) 
    {
        // With no subscriber the click is dropped.
        if (OnFilterTypeButtonClicked != null)
        {
            OnFilterTypeButtonClicked(GetClickedFilterTypeButtonIndex(filterTypeButton));
        }
    }
    
    private int GetClickedFilterTypeButtonIndex(GameObject clickedButton)
    {
        // Only objects registered in Awake get this click handler, so the lookup always finds its
        // key.
        return filterTypes[clickedButton];
    }

    /// <summary>
    /// Marks the button whose value equals index as active and every other type button as inactive;
    /// an index that matches none leaves all three inactive.
    /// </summary>
    public void SelectFilterType(int index)
    {
        foreach(KeyValuePair<GameObject, int> kvp in filterTypes)
        {
            if (kvp.Value == index)
            {
                // Each key is the object of an EvleniaButton field, so GetComponent finds that
                // button.
                kvp.Key.GetComponent<EvleniaButton>().isButtonActive = true;
            }
            else
            {
                kvp.Key.GetComponent<EvleniaButton>().isButtonActive = false;
            }
        }
    }
    
    private void HandleFilterServiceClick(GameObject filterServiceButton) 
    {
        if (OnFilterServiceButtonClicked != null)
        {
            OnFilterServiceButtonClicked(GetClickedFilterServiceButtonIndex(filterServiceButton));
        }
    }
    
    private int GetClickedFilterServiceButtonIndex(GameObject clickedButton)
    {
        return filterServices[clickedButton];
    }

    /// <summary>
    /// FilterSettingController passes 1 for my-services-only and 0 otherwise, so the highlight is
    /// correct only if those numbers equal the ServiceFilter values registered in Awake.
    /// </summary>
    public void SelectFilterService(int index)
    {
        foreach(KeyValuePair<GameObject, int> kvp in filterServices)
        {
            if (kvp.Value == index)
            {
                kvp.Key.GetComponent<EvleniaButton>().isButtonActive = true;
            }
            else
            {
                kvp.Key.GetComponent<EvleniaButton>().isButtonActive = false;
            }
        }
    }
}
