/*
 * Keeps one RotorTitle per rotor index, created on first use and reused afterward, and fills each
 * from group data fetched by BrowseModel. Group data is stored only when a request completes for
 * the currently selected preset and filter. IntentCreateRotor needs that data and otherwise logs
 * an error and returns, and IntentClearRotors hides every title and drops the data. A click on a
 * title's button opens the channel of the group at that title's index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotorTitleController : MonoBehaviour
{
    // Component references
    public RotorTitle rotorTitlePrefab;
    public Transform rotorTitlesContainer;
    public BrowseModel browseModel;
    public ScreenController screenController;

    /// <summary>
    /// Null until a matching request completes, and again after IntentClearRotors.
    /// </summary>
    private RotorData.PresetGroupsData groupData;

    private List<RotorTitle> rotorTitles = new List<RotorTitle>();

    void Awake()
    {
        browseModel.OnGroupRequestComplete += HandleGroupRequestComplete;
        // Search results reuse the group handler with filter index -1, so they are stored only
        // while selectedFilterItemIndex is -1.
        browseModel.OnSearchRequestComplete += () => HandleGroupRequestComplete(browseModel.searchPresetIndex, -1);
    }

    private RotorTitle UpsertRotorTitle(int rotorIndex)
    {
        // If the rotor title representations dont exist create them
        RotorTitle title;
        // A title is appended only when rotorIndex is past the end of the list, so indices must
        // arrive in order for the new title to land at rotorIndex; with 2 titles, index 2 creates
        // "Rotor Title 2".
        if (rotorIndex > rotorTitles.Count - 1)
        {
            // Create new instance
            int count = rotorTitles.Count;
            GameObject instance = NGUITools.AddChild(rotorTitlesContainer.gameObject, rotorTitlePrefab.gameObject);
            // The new child's local position is copied from the prefab, so every title starts
            // where the prefab sits.
            instance.transform.localPosition = rotorTitlePrefab.transform.localPosition;
            title = instance.GetComponent<RotorTitle>();
            
            rotorTitles.Add(title);
            
            title.name = "Rotor Title " + count;
            
            // The click handler is attached once, at creation; reused titles keep it.
            UIEventListener.Get(title.button).onClick += HandleTitleButtonClick;
        }
        else
        {
            title = rotorTitles[rotorIndex];
        }
        
        return title;
    }

    private void IntentShowDetailsScreen()
    {
        rotorTitlesContainer.gameObject.SetActive(false);
    }
    
    private void IntentHideDetailsScreen()
    {
        rotorTitlesContainer.gameObject.SetActive(true);
    }

    private void HandleTitleButtonClick(GameObject button)
    {
        // The clicked button is traced to its RotorTitle, and that title's list index is the group
        // index, the same index used when the title was filled.
        RotorTitle clickedTitle = NGUITools.FindInParents<RotorTitle>(button);

        for (int i = 0; i < rotorTitles.Count; i++)
        {
            RotorTitle title = rotorTitles[i];
            if (title == clickedTitle)
            {
                ScreenController.ScreenSetupData data = new ScreenController.ScreenSetupData();
                data.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
                data.detailControllerData = this.groupData.groups[i].channel_uri;
                data.title = groupData.groups[i].name;
                screenController.GoToEntity(data);
            } 
        }
    }

    private void IntentCreateRotor(Hashtable messageData)
    {
        RotorBase rotorBehavior = messageData["rotor"] as RotorBase;
        int rotorIndex = (int)messageData["index"];

        if (groupData == null) 
        {
            Debug.LogError("Cannot create rotor title " + rotorIndex + " because the rotor title controller never received group data.");
            return;
        }
        
        RotorTitle title = UpsertRotorTitle(rotorIndex);

        RotorData.Groups group = groupData.groups[rotorIndex];
        // Groups without a channel URI get empty button text, which makes RotorTitle hide the
        // button.
        string buttonText = String.IsNullOrEmpty(group.channel_uri) ? string.Empty : Localization.instance.Get("Channel Details Button");
        title.gameObject.SetActive(true);
        title.SetText(group.name, group.description, buttonText);
        // Attaches the title to the rotor's object so it follows the rotor.
        title.GetComponent<AnchorTo3DObject>().SetAnchor(rotorBehavior.gameObject);
    }

    // Remove all rotors
    private void IntentClearRotors()
    {
        // Titles are hidden, not destroyed, so later rotors can reuse them.
        for (int i = 0; i < rotorTitles.Count; i++)
        {
            RotorTitle title = rotorTitles[i];
            title.gameObject.SetActive(false);
        }

        groupData = null;
    }

    // Fires when new group data has finished fetching
    private void HandleGroupRequestComplete(int presetIndex, int filterIndex)
    {
        // Responses for a preset or filter that is no longer selected are ignored.
        if (presetIndex != browseModel.selectedPresetIndex || filterIndex != browseModel.selectedFilterItemIndex) 
        {
            return;
        }

        groupData = browseModel.GetGroupData(presetIndex, filterIndex);
    }
}
