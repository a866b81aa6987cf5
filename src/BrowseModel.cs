using UnityEngine;
using System;
using System.Collections.Generic;
using RotorData;


/**
 * The model represents all the presets, filters, and preset groups
 * data we need to display. It also manages all the async calls back
 * to the server to get these data.
 */
public class BrowseModel : MonoBehaviour {
    /// <summary>
    /// Parsed group lists keyed by GetMasterLookupKey(presetIndex, filterIndex). A new entry for a
    /// key drops that key's cached entities too, so the two maps never disagree about which group
    /// list the entities belong to.
    /// </summary>
    private Dictionary<string, PresetGroupsData> mMasterPresetGroupsData;
    /// <summary>
    /// Per lookup key, a map from group index to an array sized to the group's count. A null slot
    /// means that position has not been fetched yet.
    /// </summary>
    private Dictionary<string, Dictionary<int, EntityDataRoot>> mMasterEntitiesInGroupData;

    // Async API queries
    EvleniaApiFilter mFilterAsync;
    EvleniaApiPresets mPresetAsync;
    EvleniaApiPresetFilterGroups mPresetFilterGroupsAsync;
    EvleniaApiEntitiesInGroup mEntitiesInGroupAsync;
    EvleniaApiSearchGroups mSearch;

    // Indicate the completion of GET presets request
    public event Action OnPresetRequestComplete;
    public event Action<EvleniaErrorCodes> OnPresetRequestFail;
    // Indicate the completion of GET preset groups request
    public event Action OnGroupRequestBegin;
    public event Action<int, int> OnGroupRequestComplete;
    public event Action<EvleniaErrorCodes, int, int> OnGroupRequestFail;
    // Indicate the completion of GET entities in preset group request
    public event Action<int, int, int> OnEntitiesRequestBegin;
    public event Action<int, int, int> OnEntitiesRequestComplete;
    public event Action<EvleniaErrorCodes, int, int, int> OnEntitiesRequestFail;
    // Indicate the completion of GET search entities request
    public event Action OnSearchRequestBegin;
    public event Action OnSearchRequestComplete;
    public event Action<EvleniaErrorCodes> OnSearchRequestFail;
    // Notify whenever the preset/filter selection has updated
    public event Action OnSelectedPresetChanged;
    public event Action OnSelectedFilterChanged;
    public event Action OnDeepLinking;

    /// <summary>
    /// Stays empty until the getter first runs. The getter then loads the saved preset, or the
    /// first preset if the saved one is unknown.
    /// </summary>
    private string mSelectedPreset = string.Empty;
    public string selectedPreset {
        get {
            // Runs only once. If presets have not arrived on the first read, the value stays empty
            // for the rest of the session and is not looked up again.
            if (!selectedPresetInitialized) {
                mSelectedPreset = EvleniaPrefs.instance.lastSelectedPreset;
                if (IndexOfPreset(mSelectedPreset) == -1) {
                    if (presets == null) {
                        mSelectedPreset = string.Empty;
                    } else {
                        // Throws if the first presets block has no items.
                        mSelectedPreset = presets.data[0].items[0].id; // Defaulted to first found preset
                    }
                }
                selectedPresetInitialized = true;
            }
            return mSelectedPreset;
        }

        set {
            if (mSelectedPreset != value) {
                // Stash away the selected filtered item
                lastSelectedFilterItem[mSelectedPreset] = mSelectedFilterItem;

                mSelectedPreset = value;
                // Makes the next selectedFilterItem set raise OnSelectedFilterChanged even if the
                // id is the same, because the same id can mean something else under a new preset.
                presetChanged = true;
                // The "search" preset is never saved as the last selection, so a restart never
                // opens on an empty search.
                if (mSelectedPreset != "search") {
                    EvleniaPrefs.instance.lastSelectedPreset = mSelectedPreset;
                }

                // Have we stashed away an old filtered item? If so, use it.
                if (filters == null) {
                    // init filtered item if preloads_preferences was set to false;
                    // EvleniaApiFilter should have broadcast EvleniaApiFilter.InitFilters();
                    mSelectedFilterItem = string.Empty;
                } else {
                    // An unknown preset id falls back to index 0, so filter data is looked up for
                    // the first preset and not for -1.
                    int presetIndex = Mathf.Max(IndexOfPreset(mSelectedPreset), 0);
                    FilterData filterData = GetFilterDataForPreset(presetIndex);
                    if (lastSelectedFilterItem.ContainsKey(mSelectedPreset)) {
                        mSelectedFilterItem = lastSelectedFilterItem[mSelectedPreset];
                    } else if (filterData != null && filterData.items != null && filterData.items.Length > 0) {
                        mSelectedFilterItem = filterData.items[0].id;
                    } else {
                        mSelectedFilterItem = string.Empty;
                    }
                }
                if (mSelectedPreset != "search") {
                    EvleniaPrefs.instance.lastSelectedFilterItem = mSelectedFilterItem;
                }

                if (OnSelectedPresetChanged != null)
                    OnSelectedPresetChanged();
            }
        }
    }

    /// <summary>
    /// Easy accessor to the selected preset index.
    /// Similar to #selectedPreset, except this is an int index.
    /// </summary>
    public int selectedPresetIndex {
        get {
            return Mathf.Max(IndexOfPreset(selectedPreset), 0);
        }

        set {
            if (presets == null) {
                selectedPreset = string.Empty;
            } else {
                // Any out-of-range index clears the selection rather than throwing.
                if (value < 0 || value > presets.data[0].items.Length - 1) {
                    selectedPreset = string.Empty;
                } else {
                    selectedPreset = presets.data[0].items[value].id;
                }
            }
        }
    }

    // Have we initialized the selectedFiltered?
    private bool selectedPresetInitialized = false;

    // Mapping of pressetIds to filteredItemIds;
    // Generated and maintained during game runtime.
    // This is to allow switching between presetItems
    // and being able to select the most recently selected
    // filteredItem prior to the preset switching.
    // <presetId, filterItemId>
    private Dictionary<string, string> lastSelectedFilterItem = new Dictionary<string, string>();


    // Mission Control hack: We don't know the assocaited
    // filterItemId for Mission Control, so we hack it in
    // as a magic number to call the right endpoint for Mission Control
    private int UnknownFilterItemIndexHack = 8675309;


    private string mSelectedFilterItem = string.Empty;
    /// <summary>
    /// Accessor the the selected filtered item (a.k.a channel, type, mediaSubType).
    /// </summary>
    public string selectedFilterItem {
        get {
            if (!selectedFilterItemInitialized) {
                mSelectedFilterItem = EvleniaPrefs.instance.lastSelectedFilterItem;
                if (IndexOfFilterItem(mSelectedFilterItem) == -1) {
                    FilterDataItem firstIndexFilterItem = GetFilterItem(0);
                    if (firstIndexFilterItem != null) {
                        mSelectedFilterItem = firstIndexFilterItem.id;
                    } else {
                        mSelectedFilterItem = string.Empty;
                    }
                }
                selectedFilterItemInitialized = true;
            }
            return mSelectedFilterItem;
        }

        set {
            // presetChanged forces one notification after a preset switch, even when the id is the
            // same. Resetting it here means only the first set after a switch is forced.
            if (mSelectedFilterItem != value || presetChanged == true) {
                mSelectedFilterItem = value;
                presetChanged = false;
                EvleniaPrefs.instance.lastSelectedFilterItem = mSelectedFilterItem;
                if (OnSelectedFilterChanged != null)
                    OnSelectedFilterChanged();
            }
        }
    }

    /// <summary>
    /// Easy accessor to the selected filtered item.
    /// Similar to #selectedFilterItem, except this is an int index.
    /// </summary>
    public int selectedFilterItemIndex {
        get {
            return IndexOfFilterItem(selectedFilterItem);
        }

        set {
            if (filters == null) {
                selectedFilterItem = string.Empty;
            } else {
                // The index is taken in the current preset's filter block, as IndexOfFilterItem gives it.
                FilterDataItem filterItem = GetFilterItem(value);
                selectedFilterItem = filterItem != null ? filterItem.id : string.Empty;
            }
        }
    }

    /// <summary>
    /// Returns -1 when presets are missing or have no "search" item. Callers that index with it
    /// must check for -1.
    /// </summary>
    public int searchPresetIndex {
        get {
            if (presets != null && presets.data != null) {
                for (int i = 0; i < presets.data[0].items.Length; i++) {
                    if (presets.data[0].items[i].id == "search") {
                        return i;
                    }
                }
            }
            // Return bad index
            return -1;
        }
    }

    public PresetDataRoot presets { get; private set; }
    public FilterDataRoot filters { get; private set; }
    private bool selectedFilterItemInitialized = false;
    private bool presetChanged = false;
    /// <summary>
    /// -1 means no response has been seen yet. The first response's string hash becomes the
    /// baseline, and a later response with a different hash reloads the scene.
    /// </summary>
    private int mPresetHash = -1;
    private int mFilterHash = -1;

    public PresetDataItem selectedPresetData {
        get { 
            return GetPresetData(selectedPreset);
        }
    }

    public List<EntityData> suggestedEntitiesToRate {
        get {
            const int SuggestedToRateCount = 5;
            List<EntityData> suggestedSlides = new List<EntityData>();
            // Reads the cache only and never requests. Preset 0, filter -1, group 1 must already
            // be loaded.
            EntityDataRoot entityRoot = GetEntityData(0, -1, 1); // First suggested entities in the second group.
            if (entityRoot != null) {
                // Up to five slots. Slots not yet fetched are added as null.
                for (int i = 0; i < SuggestedToRateCount && i < entityRoot.data.Length; i++) {
                    suggestedSlides.Add(entityRoot.data[i]);
                }
            }
            return suggestedSlides;
        }
    }


    // --------------------------- LIFECYCLE METHODS --------------------------- //

    private void Awake() {
        // Init data
        mMasterPresetGroupsData = new Dictionary<string, PresetGroupsData>();
        mMasterEntitiesInGroupData = new Dictionary<string, Dictionary<int, EntityDataRoot>>();
        mFilterAsync = new EvleniaApiFilter();
        mPresetAsync = new EvleniaApiPresets();
        mPresetFilterGroupsAsync = new EvleniaApiPresetFilterGroups();
        mEntitiesInGroupAsync = new EvleniaApiEntitiesInGroup();
        mSearch = new EvleniaApiSearchGroups();
    }

    private void Update() {
        //#Filter
        List<string> qFilter = mFilterAsync.Dequeue();
        if (qFilter != null) {
            // The change check uses string.GetHashCode of the raw body. Equal text always gives
            // the same hash, so an unchanged body never triggers a reload.
            int filterHash = qFilter[0].GetHashCode();
            if (mFilterHash == -1) {
                mFilterHash = filterHash;
            } else if (filterHash != mFilterHash) {
                EvleniaLogger.instance.Log("Filter changed... reload Marquee.", true);
                // Reload the Rotor
                EvleniaApiHttpHeader.instance.Reset();
                // Reloading the scene destroys this model and every cache. The return stops the
                // rest of this frame from working on a discarded instance.
                Application.LoadLevel("CylaNex");
                return;
            } else {
                EvleniaLogger.instance.Log("No change in Filter.", false);
            }

            try {
                filters = SafeJson.SafeJson<FilterDataRoot>.Deserialize(qFilter[0]);
                // The preset request starts only after filters deserialize, so presets are never
                // handled before filters exist. If parsing throws, presets are never requested.
                mPresetAsync.run();
            } catch (Exception e) {
                EvleniaLogger.instance.Log(e.ToString(), false);
            }
        }
        if (mFilterAsync.errorCode != EvleniaErrorCodes.NoError) {
            if (OnPresetRequestFail != null) {
                OnPresetRequestFail(mFilterAsync.errorCode);
            }
            // The error is cleared after it is reported, so each failure is raised once and not
            // every frame. Both filter and preset failures go through OnPresetRequestFail.
            mFilterAsync.errorCode = EvleniaErrorCodes.NoError;
        }

        //#Preset
        qFilter = mPresetAsync.Dequeue();
        if (qFilter != null) {
            int presetHash = qFilter[0].GetHashCode();
            // Presets are parsed only on the first response. Later responses are only compared by
            // hash, so a second response never replaces presets in place.
            if (mPresetHash == -1) {
                mPresetHash = presetHash;
                try {
                    presets = SafeJson.SafeJson<PresetDataRoot>.Deserialize(qFilter[0]);
                    if (OnPresetRequestComplete != null) {
                        OnPresetRequestComplete();
                    }
                } catch (Exception e) {
                    EvleniaLogger.instance.Log(e.ToString(), false);
                }
            } else if (presetHash != mPresetHash) {
                EvleniaLogger.instance.Log("Preset changed... reload Marquee.", true);
                // Reload the Rotor
                EvleniaApiHttpHeader.instance.Reset();
                Application.LoadLevel("CylaNex");
            } else {
                EvleniaLogger.instance.Log("No change in Preset.", false);
            }
        }
        if (mPresetAsync.errorCode != EvleniaErrorCodes.NoError) {
            if (OnPresetRequestFail != null) {
                OnPresetRequestFail(mPresetAsync.errorCode);
            }
            mPresetAsync.errorCode = EvleniaErrorCodes.NoError;
        }

        //#PresetFilterGroups
        List<object> qPresetGroup = mPresetFilterGroupsAsync.DequeueObject();
        if (qPresetGroup != null) {
            PresetGroupsData newGroupData = null;
            try {
                newGroupData = (PresetGroupsData)qPresetGroup[0];
                // Prune any groups that have no data, I.E. where count == 0
                List<Groups> groupsWithData = new List<Groups>();
                foreach (Groups groupData in newGroupData.groups) {
                    // Groups with count 0 are dropped. Each array built in RequestEntitiesInGroup
                    // is then sized from a count above zero.
                    if (groupData.count > 0) {
                        groupsWithData.Add(groupData);
                    }
                }
                newGroupData.groups = groupsWithData.ToArray();
            } catch (Exception e) {
                // Tell the user if there's a problem
                SytarixUtils vutil = new SytarixUtils();
                vutil.showMessage(Localization.instance.Get("Mission Control Title"), Localization.instance.Get("Mission Control Message"));
                EvleniaLogger.instance.Log(e.ToString(), false);
                newGroupData = null;
            } finally {
                int presetIndex = (int)qPresetGroup[1];
                int filterItemIndex = (int)qPresetGroup[2];
                // Changes the sentinel back to -1 so the cache key matches the one callers build
                // with filterItemIndex -1.
                if (filterItemIndex == UnknownFilterItemIndexHack) {
                    // Mission Control hack -- No filter index was found, so reset the index to -1
                    filterItemIndex = -1;
                }
                UpsertMasterData(presetIndex, filterItemIndex, newGroupData);
                if (OnGroupRequestComplete != null) {
                    OnGroupRequestComplete(presetIndex, filterItemIndex);
                }
            }
        }
        if (mPresetFilterGroupsAsync.errorCode != EvleniaErrorCodes.NoError) {
            if (OnGroupRequestFail != null) {
                OnGroupRequestFail(mPresetFilterGroupsAsync.errorCode, mPresetFilterGroupsAsync.presetIndex, mPresetFilterGroupsAsync.filterItemIndex);
            }
            mPresetFilterGroupsAsync.errorCode = EvleniaErrorCodes.NoError;
        }

        //#EntitiesInGroup
        qPresetGroup = mEntitiesInGroupAsync.DequeueObject();
        if (qPresetGroup != null) {
            EntityDataRoot entityData = (EntityDataRoot)qPresetGroup[0];
            int presetIndex = (int)qPresetGroup[1];
            int filterIndex = (int)qPresetGroup[2];
            int groupIndex = (int)qPresetGroup[3];
            int offset = (int)qPresetGroup[4];
            // The entity slot array must already exist. RequestEntitiesInGroup creates it before
            // sending; if UpsertMasterData removed the key in the meantime, the late reply is
            // dropped.
            if (mMasterEntitiesInGroupData.ContainsKey(GetMasterLookupKey(presetIndex, filterIndex))) {
                ProcessEntitiesInGroupData(entityData, presetIndex, filterIndex, groupIndex, offset);
                if (OnEntitiesRequestComplete != null) {
                    OnEntitiesRequestComplete(presetIndex, filterIndex, groupIndex);
                }
            }
        }
        if (mEntitiesInGroupAsync.errorCode != EvleniaErrorCodes.NoError) {
            if (OnEntitiesRequestFail != null) {
                OnEntitiesRequestFail(mEntitiesInGroupAsync.errorCode, mEntitiesInGroupAsync.presetIndex, mEntitiesInGroupAsync.filterIndex, mEntitiesInGroupAsync.groupIndex);
            }
            mEntitiesInGroupAsync.errorCode = EvleniaErrorCodes.NoError;
        }

        //#PresetFilterSearch
        qFilter = mSearch.Dequeue();
        if (qFilter != null) {
            try {
                PresetGroupsData searchEntities = SafeJson.SafeJson<PresetGroupsData>.Deserialize(qFilter[0]);
                string presetIndex = qFilter[1];
                string filterItemIndex = qFilter[2];
                // Indexes travel as strings in the search queue. Convert.ToInt32 throws on text
                // that is not a number, and the catch below logs that.
                UpsertMasterData(StringToInt(presetIndex), StringToInt(filterItemIndex), searchEntities);
                if (OnSearchRequestComplete != null) {
                    OnSearchRequestComplete();
                }
            } catch (Exception e) {
                EvleniaLogger.instance.Log(e.ToString(), false);
            }
        }
        if (mSearch.errorCode != EvleniaErrorCodes.NoError) {
            if (OnSearchRequestFail != null) {
                OnSearchRequestFail(mSearch.errorCode);
            }
            mSearch.errorCode = EvleniaErrorCodes.NoError;
        }

        // Checked every frame. It fires again until something clears deepLinking.
        if (!string.IsNullOrEmpty(EvleniaPrefs.instance.deepLinking)) {
            if (OnDeepLinking != null) {
                OnDeepLinking();
            }
            GameObject NativeRequestMenu = GameObject.FindWithTag("Global Scripts");
            NativeRequestManager nativeRequestManager = NativeRequestMenu.GetComponentInChildren<NativeRequestManager>();
            nativeRequestManager.DeepLinkingProxy();
        }
    }


    // --------------------------- PUBLIC METHODS --------------------------- //

    /// <summary>
    /// Kicks off a web request for a list of preset categories, which comprises
    /// its child filtered items (a.k.a channels) and any metadata needed
    /// to display and maintain the state/selection of the buttons.
    /// </summary>
    public void RequestPresets(bool useCache = false) {
        // Chain: qFilter() -> qPreset()
        mFilterAsync.run();
    }

    /// <summary>
    /// Requests a list of groups with the specified preset and filtered item.
    /// </summary>
    /// <param name="presetIndex">The preset index of the data you want retrieved.</param>
    /// <param name="filterItemIndex">The filter item index.</param>
    /// <param name="mediaTypeFilter">The media type filter.</param>
    public void RequestGroupsInPreset(int presetIndex, int filterItemIndex, int mediaTypeFilter, bool showOnlyMyServices) {
        if (presets == null || presets.data == null || filters == null) {
            return;
        }
        PresetDataItem presetItem = presets.data[0].items[presetIndex];
        string filterBaseId = string.Empty;
        string filterItemId = string.Empty;
        if (presetItem.children != null && presetItem.children.Length > 0) {
            filterBaseId = presets.data[0].items[presetIndex].children[0].id;
            FilterData filterData = GetFilterDataForPreset(presetIndex);
            // -1 means the preset has filter children but no chosen item. The sentinel goes to the
            // request and comes back in the response, where it becomes -1 again.
            if (filterItemIndex != -1) {
                filterItemId = filterData.items[filterItemIndex].id;
            } else { // Hack for MissionControl
                filterItemIndex = UnknownFilterItemIndexHack;
            }
        }

        mPresetFilterGroupsAsync.init(presetItem.id, filterBaseId, filterItemId, presetItem.allow_filtering,
            presetIndex, filterItemIndex, mediaTypeFilter, showOnlyMyServices);
        mPresetFilterGroupsAsync.run();

        if (OnGroupRequestBegin != null) {
            OnGroupRequestBegin();
        }
    }

    /// <summary>
    /// Requests all entities in the specified group index. This is the batch of data you need to draw
    /// a rotor on the screen.
    /// </summary>
    public void RequestEntitiesInGroup(int presetIndex, int filterIndex, int groupIndex, bool useCache = false) {
        string lookupKey = GetMasterLookupKey(presetIndex, filterIndex);
        // Asks for the whole group from offset 0. Throws KeyNotFoundException if this
        // preset/filter has no cached group list.
        int count = mMasterPresetGroupsData[lookupKey].groups[groupIndex].count;
        RequestEntitiesInGroup(presetIndex, filterIndex, groupIndex, count, 0, useCache);
    }

    public void RequestEntitiesInGroup(int presetIndex, int filterIndex, int groupIndex, int count, int offset, bool useCache = false) {
        Dictionary<int, EntityDataRoot> masterGroupedData;
        bool needsToRetrieve = false;

        // Check to see if the data already exists
        string lookupKey = GetMasterLookupKey(presetIndex, filterIndex);
        PresetGroupsData masterGroupData = mMasterPresetGroupsData[lookupKey];
        if (!mMasterEntitiesInGroupData.ContainsKey(lookupKey)) {
            masterGroupedData = new Dictionary<int, EntityDataRoot>();
            mMasterEntitiesInGroupData.Add(lookupKey, masterGroupedData);
        }
        masterGroupedData = mMasterEntitiesInGroupData[lookupKey];

        if (!masterGroupedData.ContainsKey(groupIndex)) {
            int groupItemCount = masterGroupData.groups[groupIndex].count;
            EntityDataRoot emptyEntityDataRoot = new EntityDataRoot();
            emptyEntityDataRoot.data = new EntityData[groupItemCount];
            masterGroupedData.Add(groupIndex, emptyEntityDataRoot);
        }
        // Checks slots offset to offset+count-1, up to the group's last slot. A single null slot
        // causes the whole range to be fetched again.
        for (int i = Math.Min(offset + count, masterGroupedData[groupIndex].data.Length), j = offset; j < i; j++) {
            if (masterGroupedData[groupIndex].data[j] == null) {
                needsToRetrieve = true;
                break;
            }
        }

        // When everything is cached, completion fires at once, before this method returns and not
        // in Update. Listeners must handle being called during their own request.
        if (needsToRetrieve == false) {
            // Found the data that we were looking for, no need to retrieve. Serve the cached data.
            if (OnEntitiesRequestComplete != null) {
                OnEntitiesRequestComplete(presetIndex, filterIndex, groupIndex);
            }
        } else {
            try {
                Groups groups = masterGroupData.groups[groupIndex];
                mEntitiesInGroupAsync.init(groups.href, presetIndex, filterIndex, groupIndex, count, offset);
                mEntitiesInGroupAsync.run();
                if (OnEntitiesRequestBegin != null) {
                    OnEntitiesRequestBegin(presetIndex, filterIndex, groupIndex);
                }
            } catch {
                EvleniaLogger.instance.Log("Could not find lookupKey for preset " + presetIndex + ", filter " + filterIndex + ".", false);
            }
        }
    }

    /// <summary>
    /// Check to see if data has been retrieved for the given rotor index.
    /// This method checks for the incremental slices to the left and the right
    /// of the currently attached rotor slide.
    /// </summary>
    public void CheckDataPagination(int presetIndex, int filterIndex, int groupIndex, int frontFacingIndex, int rotorSlideCount) {
        if (frontFacingIndex == -1) {
            return;
        }

        // Check to see if we type and size has more than rotor slides available
        string lookupKey = GetMasterLookupKey(presetIndex, filterIndex);
        if (mMasterPresetGroupsData.ContainsKey(lookupKey)) {
            PresetGroupsData groupData = mMasterPresetGroupsData[lookupKey];
            int totalGroupItemCount = groupData.groups[groupIndex].count;
            if (totalGroupItemCount > rotorSlideCount && mMasterEntitiesInGroupData.ContainsKey(lookupKey)) {
                // Example: with 20 items, 6 slides and front 3, right = 6, endRightLimit = 14 and
                // left = 0.
                int right = (frontFacingIndex + (rotorSlideCount / 2)) % totalGroupItemCount;
                int endRightLimit = totalGroupItemCount - rotorSlideCount;
                int left = (right + endRightLimit) % totalGroupItemCount;

                Dictionary<int, EntityDataRoot> groupedData = mMasterEntitiesInGroupData[lookupKey];
                // Check to the right
                for (int i = 0; i < (rotorSlideCount / 2); i++) {
                    int rightBumper = (i + frontFacingIndex) % totalGroupItemCount;
                    if (groupedData[groupIndex].data[rightBumper] == null) {
                        // Fetches forward only at a page boundary, a multiple of rotorSlideCount
                        // that is at least one page in. A gap elsewhere stops the scan without a
                        // request.
                        if (rightBumper >= rotorSlideCount && rightBumper % rotorSlideCount == 0) {
                            RequestEntitiesInGroup(presetIndex, filterIndex, groupIndex, rotorSlideCount, rightBumper, false);
                        }
                        break;
                    }
                }

                // Check to the left
                for (int i = 0; i < (rotorSlideCount / 2); i++) {
                    int leftBumper = (i + left) % totalGroupItemCount;
                    if (groupedData[groupIndex].data[leftBumper] == null) {
                        // Example: with 20 items, 6 slides and left 16, this gives 16 - (6 - 4) =
                        // 14. Near 0 the page starts at 0 instead of a negative offset.
                        int emptyLeftBumperIndex = Mathf.Max(0, left - (rotorSlideCount - ((totalGroupItemCount - left) % rotorSlideCount)));
                        RequestEntitiesInGroup(presetIndex, filterIndex, groupIndex, rotorSlideCount, emptyLeftBumperIndex, false);
                        break;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Searches the database for entities matching the given search query, then
    /// simulates a "search" preset group for the results.
    /// </summary>
    /// <param name="searchTerm">Search term.</param>
    public void RequestSearch(string searchTerm) {
        if (presets == null || presets.data == null || filters == null) {
            return;
        }

        int presetItemIndex = searchPresetIndex;
        // Without a search preset there is nothing to search with.
        if (presetItemIndex == -1) {
            return;
        }
        PresetDataItem searchPresetItem = presets.data[0].items[presetItemIndex];

        mSearch.init(searchPresetItem.id, searchPresetItem.id, searchTerm, presetItemIndex);
        mSearch.run();

        if (OnSearchRequestBegin != null) {
            OnSearchRequestBegin();
        }
    }

    public FilterData GetFilterDataForPreset(int presetIndex) {
        FilterData currentFilterData = null;
        if (filters != null && filters.data != null) {
            for (int i = 0; i < filters.data.Length; i++) {
                // Filters belong to presets by matching name, whereas IndexOfFilterItem and
                // GetFilterItem match the preset child's id.
                if (filters.data[i].name == presets.data[0].items[presetIndex].name) {
                    currentFilterData = filters.data[i];
                    break;
                }
            }
        }
        return currentFilterData;
    }

    public PresetDataItem GetPresetData(string presetId) {
        if (presets != null) {
            for (int i = 0; i < presets.data[0].items.Length; i++) {
                PresetDataItem presetItem = presets.data[0].items[i];
                // Matches by id or display name. The first item that fits either one is returned.
                if (presetItem.id == presetId || presetItem.name == presetId) {
                    return presetItem;
                }
            }
        }
        return null;
    }

    public PresetGroupsData GetGroupData(int presetIndex, int filterIndex) {
        string lookupKey = GetMasterLookupKey(presetIndex, filterIndex);
        if (mMasterPresetGroupsData.ContainsKey(lookupKey)) {
            return mMasterPresetGroupsData[lookupKey];
        }
        return null;
    }

    public EntityDataRoot GetEntityData(int presetIndex, int filterIndex, int groupIndex) {
        string lookupKey = GetMasterLookupKey(presetIndex, filterIndex);
        if (mMasterEntitiesInGroupData.ContainsKey(lookupKey)) {
            Dictionary<int, EntityDataRoot> groupedData = mMasterEntitiesInGroupData[lookupKey];
            if (groupedData.ContainsKey(groupIndex)) {
                return groupedData[groupIndex];
            }
        }
        return null;
    }

    // --------------------------- PRIVATE METHODS --------------------------- //

    private void ProcessEntitiesInGroupData(EntityDataRoot entities, int presetIndex, int filterIndex, int groupIndex, int offset) {
        string lookupKey = GetMasterLookupKey(presetIndex, filterIndex);
        Dictionary<int, EntityDataRoot> groupedData = mMasterEntitiesInGroupData[lookupKey];
        if (groupedData.ContainsKey(groupIndex)) {
            EntityDataRoot masterData = groupedData[groupIndex];
            // Writes the response from offset. The response must hold no more items than the group
            // count minus offset.
            for (int i = 0; i < entities.data.Length; i++) {
                masterData.data[i + offset] = entities.data[i];
            }
        } else {
            EvleniaLogger.instance.Log("Group Index " + groupIndex + " does not exist!", false);
        }
    }

    private void UpsertMasterData(int presetIndex, int filterIndex, PresetGroupsData groups) {
        string lookupKey = GetMasterLookupKey(presetIndex, filterIndex);
        if (mMasterPresetGroupsData.ContainsKey(lookupKey)) {
            mMasterPresetGroupsData.Remove(lookupKey);
        }
        if (mMasterEntitiesInGroupData.ContainsKey(lookupKey)) {
            mMasterEntitiesInGroupData.Remove(lookupKey);
        }
        mMasterPresetGroupsData.Add(lookupKey, groups);
    }

    private int StringToInt(string id) {
        return Convert.ToInt32(id);
    }

    private string GetMasterLookupKey(int presetId, int filterId) {
        // The two indexes are kept apart, so pairs like (1,12) and (11,2) have entries of their own.
        return presetId.ToString() + "/" + filterId.ToString();
    }

    private int IndexOfPreset(string presetId) {
        if (presets == null) {
            return -1;
        }
        for (int i = 0; i < presets.data[0].items.Length; i++) {
            if (presets.data[0].items[i].id == presetId) {
                return i;
            }
        }
        return -1;
    }

    private int IndexOfFilterItem(string filterItemId) {
        if (this.filters == null || presets == null) {
            return -1;
        }

        // Reading selectedPresetData can start the lazy selectedPreset setup; it is null when no
        // preset matches.
        if (selectedPresetData == null || selectedPresetData.children == null || selectedPresetData.children.Length == 0) {
            return -1;
        }
        string filterId = selectedPresetData.children[0].id;

        for (int i = 0; i < filters.data.Length; i++) {
            // We need to ensure the id's match
            if (filters.data[i].id == filterId) {
                for (int j = 0; j < filters.data[i].items.Length; j++) {
                    if (filters.data[i].items[j].id == filterItemId) {
                        return j;
                    }
                }
            }
        }

        return -1;
    }

    private FilterDataItem GetFilterItem(int index) {
        // Like IndexOfFilterItem, nothing is found before filters and presets have loaded.
        if (this.filters == null || selectedPresetData == null || selectedPresetData.children == null || selectedPresetData.children.Length == 0) {
            return null;
        }
        string filterId = selectedPresetData.children[0].id;

        // NOTE: No 'right' way of getting the filter -- Default is to "0" index
        for (int i = 0; i < filters.data.Length; i++) {
            // I. Ensure the filter_id matches that of the preset item
            if (filters.data[i].id == filterId) {
                // II. Ensure the index is valid
                if (index < 0 || index >= filters.data[i].items.Length) {
                    return null;
                }
                return filters.data[i].items[index];
            }
        }
        return null;
    }
}
