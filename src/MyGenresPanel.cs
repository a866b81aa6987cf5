/*
 * Shows genre tabs, filter buttons and a pooled, scrollable list of entities, each with a name, a
 * rating sprite and a poster. SetTabs and SetFilters build their buttons and select a default
 * index given by the caller. A click updates the selection visuals and raises an event, so the
 * owner can respond by passing a new array to SetEntities. SetEntities cancels this panel's
 * outstanding image requests before it issues new ones, and it unloads unused resources on every
 * fifth non-null population.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class MyGenresPanel : PanelContent
{
    public GameObject tabPrefab;
    public GameObject filterButtonPrefab;
    public GameObject entityItemPrefab;

    public LayoutList tabList;
    public LayoutList filterButtonList;
    public LayoutList entityItemList;

    public Color filterLabelSelectedColor;
    public Color filterLabelNotSelectedColor;

    public UIDraggablePanel entitiesPanel;
    public UILabel noEntitiesLabel;
    public int maximumTabCount;
    public UILabel panelHeaderLabel;

    /// <summary>
    /// Counts the SetEntities calls that receive a non-null array, and drives the periodic unload.
    /// </summary>
    private int numEntityPopulations = 0;

    public class Tab
    {
        public string id;
        public string genreImageUrl;
    }

    public class Entity
    {
        public HardCodedEvleniaData.DetailsScreenType type;
        public string id;
        public string imageUrl;
        public string ratingSprite;
        public string name;
    }

    public event Action OnTabClicked;
    public event Action OnFilterClicked;
    public event Action<GameObject, int> OnEntityClicked;

    public int selectedTabIndex { get; private set; }

    public int selectedFilterIndex { get; private set; }

    public void SetTabs(Tab[] tabs, int defaultSelectedTab)
    {
        // Tabs beyond maximumTabCount are dropped. For example, 7 tabs with a maximum of 5 create
        // only the first 5, and a maximum of 0 creates none.
        int tabCount = Mathf.Min(tabs.Length, maximumTabCount);
        for (int i = 0; i < tabCount; i++)
        {
            Transform tab = tabList.Create<Transform>(tabPrefab);
            tabList.AddToList(tab);

            UIEventListener.Get(tab.gameObject).onClick += HandleTabClick;

            UITexture genreTabImageWidget = tab.FindChild("Genre Image").GetComponent<UITexture>();
            // Tab image requests use the tab's widget as their owner, while the entity posters use
            // this panel.
            ImageManager.instance.RequestImage(genreTabImageWidget, tabs[i].genreImageUrl, delegate(Texture2D texture) {
                genreTabImageWidget.mainTexture = texture;
            }, true);
        }

        // The default is stored without a range check. An index outside the created tabs leaves
        // every tab unselected.
        selectedTabIndex = defaultSelectedTab;

        UpdateTabsSelectedState();
    }

    public void SetFilters(string[] filters, int defaultSelectedFilter)
    {

        for (int i = 0; i < filters.Length; i++)
        {
            Transform filterButton = filterButtonList.Create<Transform>(filterButtonPrefab);
            filterButtonList.AddToList(filterButton);

            UIEventListener.Get(filterButton.gameObject).onClick += HandleFilterButtonClick;
            filterButton.FindChild("Label").GetComponent<UILabel>().text = filters[i];
        }

        selectedFilterIndex = defaultSelectedFilter;

        UpdateFilterSelectedState();
    }

    public void SetEntities(Entity[] entities)
    {
        entityItemList.gameObject.SetActive(entities != null);

        // Requests owned by this panel are cancelled before rows are reused, so posters requested
        // for an earlier list are not meant to land on the new rows.
        ImageManager.instance.CancelRequestsOf(this);

        if (entities != null) {
            this.numEntityPopulations ++;
        }

        // A null array hides the list. An empty array shows the no-entities label instead.
        noEntitiesLabel.gameObject.SetActive(entities != null && entities.Length == 0);

        
        if (entities != null)
        {
            for (int i = 0; i < entities.Length; i++)
            {
                var entityData = entities[i];

                Transform entityItem;
                // A row is created and wired for clicks only when the index passes the existing
                // child count, so a reused row keeps its single handler.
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

                UISprite ratingsSprite = entityItem.FindChild("Rating Sprite").GetComponent<UISprite>();
                ratingsSprite.spriteName = entityData.ratingSprite;

                UITexture posterUITexture = entityItem.GetComponentInChildren<UITexture>();
                // Clearing the texture keeps a reused row from showing the previous poster while
                // the new one loads.
                posterUITexture.mainTexture = null;
                ImageManager.instance.RequestImage(this, entityData.imageUrl, delegate(Texture2D texture) {
                    if (texture == null)
                    {
                        // When no texture arrives, a default poster for the entity's type is
                        // shown.
                        texture = CylaNexAssets.instance.GetDefaultPosterForType(entityData.type);
                    }

                    posterUITexture.mainTexture = texture;
                }, true);
            }
          
            // Surplus rows are only deactivated. For example, 2 entities after 6 rows hides rows 2
            // through 5.
            for (int i = entities.Length; i < entityItemList.childCount; i++)
            {
                entityItemList.GetChildAt(i).gameObject.SetActive(false);
            }
        }

        entitiesPanel.ResetPosition();

        // This fires on the 5th, 10th and later non-null populations. A null call does not advance
        // the counter but still reaches this check, so it unloads whenever the counter already
        // sits on a multiple of five, including 0.
        if (this.numEntityPopulations % 5 == 0) {
            GlobalInitalizer.UnloadUnusedResources();
        }    
    }

    private void HandleTabClick(GameObject tab)
    {
        // The tab's position in tabList is the selected index that the OnTabClicked handler reads.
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
            OnEntityClicked(entityButton, entityItemList.IndexOf(entityButton.transform));
        }
    }

    private void UpdateTabsSelectedState()
    {
        for (int i = 0; i < tabList.childCount; i++)
        {
            bool isSelected = i == selectedTabIndex;
            // The selected tab shows its background at full alpha, and every other tab hides it.
            tabList.GetChildAt(i).FindChild("Tab Background").GetComponent<UISprite>().alpha = (isSelected) ? 1 : 0;
        }
    }

    private void UpdateFilterSelectedState()
    {
        for (int i = 0; i < filterButtonList.childCount; i++)
        {
            bool isSelected = i == selectedFilterIndex;
            Transform button = filterButtonList.GetChildAt(i);
            // A selected filter shows its checkmark, hides its background and takes the selected
            // label color.
            button.FindChild("Checkmark").GetComponent<UISprite>().alpha = (isSelected) ? 1 : 0;
            button.FindChild("Background").gameObject.SetActive(!isSelected);
            button.FindChild("Label").GetComponent<UILabel>().color = (isSelected) ? filterLabelSelectedColor : filterLabelNotSelectedColor;
        }
    }
}
