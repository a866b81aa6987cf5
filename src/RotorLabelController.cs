/*
 * Creates and reuses one RotorLabel per rotor index and fills each one from the group data the
 * browse model reports. The two request handlers store groupData only when the result matches the
 * current selection. IntentCreateRotor needs that data before it can label a rotor, and
 * IntentClearRotors hides every label and drops the data. Label i is read against
 * groupData.groups[i], so clicking a label's channel button opens the group at that same index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotorLabelController : MonoBehaviour
{
	public RotorLabel rotorLabelPrefab;
	public Transform rotorLabelsContainer;
	public BrowseModel browseModel;
	public ScreenController screenController;

	private RotorData.PresetGroupsData groupData;
	/// <summary>
	/// Labels are hidden, not destroyed, so UpsertRotorLabel can reuse them by rotor index.
	/// </summary>
	private List<RotorLabel> rotorLabels = new List<RotorLabel>();
	
	void Awake()
	{
		browseModel.OnGroupRequestComplete += HandleGroupRequestComplete;
		browseModel.OnSearchRequestComplete += HandleSearchRequestComplete;
	}

	void OnDestroy()
	{
		browseModel.OnGroupRequestComplete -= HandleGroupRequestComplete;
		browseModel.OnSearchRequestComplete -= HandleSearchRequestComplete;
	}

	private RotorLabel UpsertRotorLabel(int rotorIndex)
	{
		RotorLabel ret;
		
		// An existing index reuses its label. Otherwise a new label is appended to the end of the
		// list.
		if (rotorIndex <= rotorLabels.Count - 1)
		{
			ret = rotorLabels[rotorIndex];
		} else
		{
			int newIndex = rotorLabels.Count;
			GameObject newRotorLabelGO = (GameObject) Instantiate(rotorLabelPrefab.gameObject);
			newRotorLabelGO.transform.parent = rotorLabelsContainer;
			newRotorLabelGO.transform.localScale = rotorLabelPrefab.transform.localScale;

			ret = newRotorLabelGO.GetComponent<RotorLabel>();
			rotorLabels.Add(ret);
			ret.name = "Rotor Label " + newIndex;
			
			// The click handler is attached only when a label is created, so a reused label never
			// gets a second subscription.
			UIEventListener.Get(ret.viewChannelDetailButton.gameObject).onClick += HandleLabelButtonClick;
		}
		
		return ret;
	}

	private void IntentShowDetailsScreen()
	{
		rotorLabelsContainer.gameObject.SetActive(false);
	}

	private void IntentHideDetailsScreen()
	{
		rotorLabelsContainer.gameObject.SetActive(true);
	}
	
	private void HandleLabelButtonClick(GameObject button)
	{
		RotorLabel label = NGUITools.FindInParents<RotorLabel>(button);
		
		// The clicked label's position in rotorLabels picks the group whose channel is opened.
		for (int i =0; i < rotorLabels.Count; i++)
		{
			if (rotorLabels[i] == label)
			{
				ScreenController.ScreenSetupData setupData = new ScreenController.ScreenSetupData();
				setupData.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
				setupData.detailControllerData = groupData.groups[i].channel_uri;
				setupData.title = groupData.groups[i].name;
				screenController.GoToEntity(setupData);
			}
		}
	}
	
	/// <summary>
	/// messageData must hold a RotorBase under "rotor" and an int under "index". Unboxing fails if
	/// "index" is missing or is not an int.
	/// </summary>
	private void IntentCreateRotor(Hashtable messageData)
	{
		RotorBase rotor = messageData["rotor"] as RotorBase;
		int rotorIndex = (int) messageData["index"];
		
		// Do we have state data?
		if (groupData == null)
		{
			Debug.LogError("Cannot create rotor label " + rotorIndex + " because the rotor label controller never received group data.");
			return;
		}
		
		RotorLabel rotorLabel = UpsertRotorLabel(rotorIndex);
		RotorData.Groups group = groupData.groups[rotorIndex];
		
		rotorLabel.gameObject.SetActive(true);
		rotorLabel.SetText(group.name, group.description);
		// Only groups with a non-empty channel_uri show the details button and use the channel
		// layout.
		rotorLabel.SetIsChannel(!string.IsNullOrEmpty(group.channel_uri));
		rotorLabel.SetAnchor(rotor.transform);
	}

	private void IntentClearRotors()
	{
		for (int i = 0; i < rotorLabels.Count; i++)
		{
			rotorLabels[i].gameObject.SetActive(false);
		}

		// With groupData cleared, IntentCreateRotor logs an error and returns until new group data
		// arrives.
		groupData = null;
	}

	private void IntentGrowRotor(int rotorIndex)
	{
		this.rotorLabels[rotorIndex].Grow();
	}

	private void IntentShrinkRotor(int rotorIndex)
	{
		this.rotorLabels[rotorIndex].Shrink();
	}
	
	private void HandleGroupRequestComplete(int presetIndex, int filterIndex)
	{
		// Give them the data if the ids match up
		if (presetIndex != browseModel.selectedPresetIndex || filterIndex != browseModel.selectedFilterItemIndex)
		{
			return;
		}
		
		groupData = browseModel.GetGroupData(presetIndex, filterIndex);
	}

	private void HandleSearchRequestComplete()
	{
		if (browseModel.selectedPresetIndex != browseModel.searchPresetIndex)
		{
			return;
		}
		
		// Search results are stored under filter index -1.
		groupData = browseModel.GetGroupData(browseModel.searchPresetIndex, -1);
	}
}
