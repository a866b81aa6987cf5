/*
 * Debug panel that tracks rotor group loading in the scene's BrowseModel through four events. A
 * group request resets the tracking. Its completion records the elapsed time and loads the group
 * list. Entity requests mark each group first as requested and then as completed. Render lists
 * every group, coloured by that state.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class RotorDebugInfo : DebugInfoAbstract
{
	private long mRotorGroupRequested;
	private long mTimeElapsed;
	private List<long> mRequestedRotors;
	private List<long> mCompletedRotors;

	private BrowseModel mBrowseModel;
	private RotorData.PresetGroupsData mGroupData;

	public RotorDebugInfo()
		: base()
	{
		mRequestedRotors = new List<long>();
		mCompletedRotors = new List<long>();
	}

	public override void Setup()
	{
		// Attaches only once; if no BrowseModel is found, isReady stays false and a later Setup
		// tries again.
		if(mBrowseModel == null)
		{
			GameObject sceneScripts = GameObject.Find("Scene Scripts");
			mBrowseModel = sceneScripts != null ? sceneScripts.GetComponent<BrowseModel>() : null;
			if(mBrowseModel != null)
			{
				mBrowseModel.OnGroupRequestBegin += HandleGroupRequestBegin;
				mBrowseModel.OnGroupRequestComplete += HandleGroupRequestComplete;
				mBrowseModel.OnEntitiesRequestBegin += HandleEntitiesRequestBegin;
				mBrowseModel.OnEntitiesRequestComplete += HandleEntitiesRequestComplete;
								
				isReady = true;
			}
		}
	}
	
	public override void Reset()
	{
		base.Reset();
		
		// Detaching and nulling the model lets the next Setup find it and attach again.
		if(mBrowseModel != null)
		{
			mBrowseModel.OnGroupRequestBegin -= HandleGroupRequestBegin;
			mBrowseModel.OnGroupRequestComplete -= HandleGroupRequestComplete;
			mBrowseModel.OnEntitiesRequestBegin -= HandleEntitiesRequestBegin;
			mBrowseModel.OnEntitiesRequestComplete -= HandleEntitiesRequestComplete;

			mBrowseModel = null;
		}
		
		mGroupData = null;
	}

	public override void Render()
	{
		string title = string.Format("\nRotor Debug Info: ");
		
		// Only a BrowseModel event sets mGroupData, and Reset clears it along with the model, so
		// mBrowseModel is set whenever this branch runs.
		if(mGroupData != null)
		{
			GUILayout.Label(string.Format("{0} {1} groups ({2} secs)", title, mGroupData.groups.Length, mTimeElapsed), mTitleStyle);
			for(int i = 0; i < mGroupData.groups.Length; i++)
			{
				bool isComplete = false;
				GUIStyle style = mFalseStyle;
				// Uses the model's current preset and filter selection and the same sum as the
				// event handlers. An int's GetHashCode is its own value, so preset 1, filter 2,
				// group 3 give ID 6, and any triples with the same sum share an ID.
				long groupID = mBrowseModel.selectedPresetIndex.GetHashCode() + mBrowseModel.selectedFilterItemIndex.GetHashCode() + i.GetHashCode();
				if(mCompletedRotors.Contains(groupID))
				{
					isComplete = true;
					style = mTrueStyle;
					
					// A completed group shows green and leaves the requested list. A group that is
					// only requested shows yellow, and the rest show red.
					if(mRequestedRotors.Contains(groupID))
					{
						mRequestedRotors.Remove(groupID);
					}
				}
				else if (mRequestedRotors.Contains(groupID))
				{
					style = mInProgressStyle;
				}
				
				GUILayout.Label(string.Format("  ({0}) Group #{1}: {2}", isComplete ? "✓" : "X", i + 1, mGroupData.groups[i].name), style);
			}
		}
		else
		{
			GUILayout.Label(string.Format("{0}", title), mTitleStyle);
			GUILayout.Label(string.Format("  Please wait..."));
		}
	}

	private void HandleGroupRequestBegin()
	{
		mRotorGroupRequested = DateTime.Now.toEpochTime();
		// Clearing the group data makes Render show the waiting text until the request completes.
		mGroupData = null;
		mRequestedRotors.Clear();
		mCompletedRotors.Clear();
	}

	private void HandleGroupRequestComplete (int presetIndex, int filterIndex)
	{
		mTimeElapsed = DateTime.Now.toEpochTime() - mRotorGroupRequested;
		mGroupData = mBrowseModel.GetGroupData(presetIndex, filterIndex);
	}
	
	private void HandleEntitiesRequestBegin (int presetIndex, int filterIndex, int groupIndex)
	{
		long groupID = presetIndex.GetHashCode() + filterIndex.GetHashCode() + groupIndex.GetHashCode();
		// Clearing earlier state makes a repeated request show as in progress again rather than
		// completed.
		if(mRequestedRotors.Contains(groupID))
		{
			mRequestedRotors.Remove(groupID);
		}
		if(mCompletedRotors.Contains(groupID))
		{
			mCompletedRotors.Remove(groupID);
		}
		
		mRequestedRotors.Add(groupID);
	}
	
	private void HandleEntitiesRequestComplete (int presetIndex, int filterIndex, int groupIndex)
	{
		mCompletedRotors.Add(presetIndex.GetHashCode() + filterIndex.GetHashCode() + groupIndex.GetHashCode());
	}
}
