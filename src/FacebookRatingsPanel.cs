/*
 * Fills a panel with filter buttons and a scrollable list of entity rows, each showing a name and
 * a poster loaded from a URL. SetFilters builds the buttons and selects the first one. A filter
 * click updates the button visuals and raises OnFilterClicked, so the owner can respond, for
 * example by passing a new array to SetEntities. SetEntities reuses the rows it already has,
 * creates only the extra ones and hides any leftovers. A row click raises OnEntityClicked with the
 * row's index.
 */
using UnityEngine;
using System;

public class FacebookRatingsPanel : PanelContent
{
    public GameObject filterButtonPrefab;
    public GameObject entityItemPrefab;

    public LayoutList filterButtonList;
    public LayoutList entityItemList;

    public Color filterLabelSelectedColor;
    public Color filterLabelNotSelectedColor;

    public UIDraggablePanel entitiesPanel;
    public UILabel noEntitiesLabel;

    public UILabel headerLabel;
    
    /// <summary>
    /// The type selects the default poster used when the image request returns no texture.
    /// </summary>
    public class Entity {
        public HardCodedEvleniaData.DetailsScreenType type;
        public string id;
        public string imageUrl;
        public string name;
    }
    
    public event Action OnFilterClicked;
    public event Action<GameObject, int> OnEntityClicked;

    public int selectedFilterIndex { get; private set; }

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
        // A null array hides the whole list. An empty array keeps the list active and shows the
        // no-entities label instead.
        entityItemList.gameObject.SetActive(entities != null);
        noEntitiesLabel.gameObject.SetActive(entities != null && entities.Length == 0);

        if (entities != null)
        {
            for (int i = 0; i < entities.Length; i++)
            {
                Entity entityData = entities[i];

                Transform entityItem;
                // A row gets its click handler only when it is created, so a reused row never has
                // the handler attached twice.
                if (i >= entityItemList.childCount)
                {
                    entityItem = entityItemList.Create<Transform>(entityItemPrefab);
                    entityItemList.AddToList(entityItem);

                    UIEventListener.Get(entityItem.gameObject).onClick += HandleEntityClick;
                }
                else
                {
                    entityItem = entityItemList.GetChildAt(i);
                    entityItem.gameObject.SetActive(true);
                }

                entityItem.GetComponentInChildren<UILabel>().text = entityData.name;

                UITexture posterUITexture = entityItem.GetComponentInChildren<UITexture>();
                // Clearing the texture keeps a reused row from showing the previous entity's
                // poster until the new image arrives.
                posterUITexture.mainTexture = null;
                // entityData and posterUITexture are declared inside the loop, so each callback
                // writes to its own row.
                ImageManager.instance.RequestImage(this, entityData.imageUrl, delegate(Texture2D texture) {
                    if (texture == null)
                    {
                        texture = CylaNexAssets.instance.GetDefaultPosterForType(entityData.type);
                    }

                    posterUITexture.mainTexture = texture;
                }, true);
            }

            // Surplus rows stay in the list but are deactivated. For example, 3 entities after 5
            // rows hides rows 3 and 4.
            for (int i = entities.Length; i < entityItemList.childCount; i++)
            {
                entityItemList.GetChildAt(i).gameObject.SetActive(false);
            }
        }

        entitiesPanel.ResetPosition();
    }

    private void HandleFilterButtonClick(GameObject filterButton)
    {
        // The index is the button's position in the list, which matches the order of the filters
        // array.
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
            // Rows are filled in array order, so this index also points into the entities array
            // last given to SetEntities.
            OnEntityClicked(entityButton, entityItemList.IndexOf(entityButton.transform));
        }
    }

    private void UpdateFilterSelectedState()
    {
        for (int i = 0; i < filterButtonList.childCount; i++)
        {
            bool isSelected = i == selectedFilterIndex;
            Transform button = filterButtonList.GetChildAt(i);
            // A selected filter shows its checkmark, hides its background and uses the selected
            // label color.
            button.FindChild("Checkmark").GetComponent<UISprite>().alpha = (isSelected) ? 1 : 0;
            button.FindChild("Background").gameObject.SetActive(!isSelected);
            button.FindChild("Label").GetComponent<UILabel>().color = (isSelected) ? filterLabelSelectedColor : filterLabelNotSelectedColor;
        }
    }
}
