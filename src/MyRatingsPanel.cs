/*
 * Shows rating tabs, filter buttons and a pooled, scrollable list of entities, each with a name
 * and a poster. SetTabs selects the last tab and SetFilters selects the first filter. Clicks
 * update the selection visuals and raise events that the owner answers by passing a new array to
 * SetEntities. SetEntities cancels this panel's pending image requests, reuses existing rows and
 * hides any surplus. It also counts non-null populations, so that every fifth one triggers an
 * unload of unused resources.
 */
using UnityEngine;
using System;

public class MyRatingsPanel : PanelContent
{
    public GameObject tabPrefab;
    public GameObject filterButtonPrefab;
    public GameObject entityItemPrefab;

    public LayoutList tabList;
    public LayoutList filterButtonList;
    public LayoutList entityItemList;

    public Color filterLabelSelectedColor;
    public Color filterLabelNotSelectedColor;

    public LoadingSpinner loadingSpinner;

    public UIDraggablePanel entitiesPanel;
    public UILabel noEntitiesLabel;

    /// <summary>
    /// This is public, so its starting value can come from serialized data instead of 0. It is
    /// raised only by non-null SetEntities calls.
    /// </summary>
    public int numEntityPopulations;
    
    public class Tab
    {
        public string id;
        public string label;
        public string spriteName;
    }

    public class Entity
    {
        public HardCodedEvleniaData.DetailsScreenType type;
        public string id;
        public string imageUrl;
        public string name;
    }

    public event Action OnTabClicked;
    public event Action OnFilterClicked;
    public event Action<GameObject, int> OnEntityClicked;

    public int selectedTabIndex { get; private set; }

    public int selectedFilterIndex { get; private set; }

    public void SetTabs(Tab[] tabs)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            Transform tab = tabList.Create<Transform>(tabPrefab);
            tabList.AddToList(tab);

            UIEventListener.Get(tab.gameObject).onClick += HandleTabClick;
            // Each tab shows its sprite by name.
            tab.FindChild("Rating Image").GetComponent<UISprite>().spriteName = tabs[i].spriteName;
        }

        // The last tab starts selected. An empty array gives -1, so no tab is marked.
        selectedTabIndex = tabs.Length - 1;

        UpdateTabsSelectedState();
    }

    public void SetFilters(string[] filters)
    {

        for (int i = 0; i < filters.Length; i++)
        {
            Transform filterButton = filterButtonList.Create<Transform>(filterButtonPrefab);
            filterButtonList.AddToList(filterButton);

            UIEventListener.Get(filterButton.gameObject).onClick += HandleFilterButtonClick;
            filterButton.FindChild("Label").GetComponent<UILabel>().text = filters[i];
        }

        selectedFilterIndex = 0;

        UpdateFilterSelectedState();
    }

    public void SetEntities(Entity[] entities)
    {
        entityItemList.gameObject.SetActive(entities != null);

        // Pending requests owned by this panel are cancelled before rows are reassigned to the new
        // entities.
        ImageManager.instance.CancelRequestsOf(this);

        if (entities != null) {
            this.numEntityPopulations ++;
        }

        // An empty array shows the no-entities label. A null array hides the list and the label.
        noEntitiesLabel.gameObject.SetActive(entities != null && entities.Length == 0);

        if (entities != null)
        {
            for (int i = 0; i < entities.Length; i++)
            {
                Entity entityData = entities[i];

                Transform entityItem;
                // New rows are created and given a click handler only when the index passes the
                // current child count, which keeps handlers from stacking on reused rows.
                if (i >= entityItemList.childCount)
                {
                    entityItem = entityItemList.Create<Transform>(entityItemPrefab);
                    UIEventListener.Get(entityItem.gameObject).onClick += HandleEntityClick;
                    entityItemList.AddToList(entityItem);
                }
                else
                {
                    entityItem = entityItemList.GetChildAt(i);
                    entityItem.gameObject.SetActive(true);
                }

                entityItem.GetComponentInChildren<UILabel>().text = entityData.name;

                UITexture posterUITexture = entityItem.GetComponentInChildren<UITexture>();
                // The poster is cleared, so a reused row does not keep the previous image while
                // the request is pending.
                posterUITexture.mainTexture = null;
                ImageManager.instance.RequestImage(this, entityData.imageUrl, delegate(Texture2D texture) {
                    if (texture == null)
                    {
                        // A missing texture falls back to the default poster for the entity's
                        // type.
                        texture = CylaNexAssets.instance.GetDefaultPosterForType(entityData.type);
                    }

                    posterUITexture.mainTexture = texture;
                }, true);
            }

            // For example, 4 entities after 7 rows deactivates rows 4, 5 and 6, which keeps them
            // for later reuse.
            for (int i = entities.Length; i < entityItemList.childCount; i++)
            {
                entityItemList.GetChildAt(i).gameObject.SetActive(false);
            }
        }

        entitiesPanel.ResetPosition();

        // The modulo check runs on every call. A null call leaves the counter unchanged, so it
        // unloads again if the counter is already a multiple of five.
        if (this.numEntityPopulations % 5 == 0) {
            GlobalInitalizer.UnloadUnusedResources();
        }
    }

    private void ActivateLoadingSpinner()
    {
        // Only turns the spinner on.
        this.loadingSpinner.gameObject.SetActive(true);
    }

    private void HandleTabClick(GameObject tab)
    {
        // The tab's index in tabList becomes the selection that OnTabClicked handlers read.
        selectedTabIndex = tabList.IndexOf(tab.transform);

        UpdateTabsSelectedState();

        if (OnTabClicked != null)
        {
            OnTabClicked();
        }
    }

    private void HandleFilterButtonClick(GameObject filterButton)
    {
        selectedFilterIndex = filterButtonList.IndexOf(filterButton.transform);

        UpdateFilterSelectedState();

        if (OnFilterClicked != null)
        {
            OnFilterClicked();
        }
    }

    private void HandleEntityClick(GameObject entityButton)
    {
        if (OnEntityClicked != null)
        {
            // Rows are assigned in array order, so this index also points into the last entities
            // array.
            OnEntityClicked(entityButton, entityItemList.IndexOf(entityButton.transform));
        }
    }

    private void UpdateTabsSelectedState()
    {
        for (int i = 0; i < tabList.childCount; i++)
        {
            bool isSelected = i == selectedTabIndex;
            // Selection is shown by the tab background's alpha, which is 1 for the selected tab
            // and 0 for the others.
            tabList.GetChildAt(i).FindChild("Tab Background").GetComponent<UISprite>().alpha = (isSelected) ? 1 : 0;
        }
    }

    private void UpdateFilterSelectedState()
    {
        for (int i = 0; i < filterButtonList.childCount; i++)
        {
            bool isSelected = i == selectedFilterIndex;
            Transform button = filterButtonList.GetChildAt(i);
            button.FindChild("Checkmark").GetComponent<UISprite>().alpha = (isSelected) ? 1 : 0;
            button.FindChild("Background").gameObject.SetActive(!isSelected);
            button.FindChild("Label").GetComponent<UILabel>().color = (isSelected) ? filterLabelSelectedColor : filterLabelNotSelectedColor;
        }
    }
}
