/*
 * Shows channel entities in a grid whose child objects are reused across calls, and routes item
 * clicks by editing mode. SetEntities refreshes listItemIdMap, reuses or creates one child per
 * entity through UpsertListItem, and destroys any surplus children. EnableEditing and
 * DisableEditing show or hide each item's select button. HandleEntityListItemClick uses that
 * visibility to choose between OnSelectEntityClick and OnEntityClick. SelectEntity and
 * DeselectEntity look items up by id and change their border and button texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChannelEntitiesGrid : MonoBehaviour {
    public class Data
    {
        public List<Entity> entities;
    }

    public class Entity
    {
        public string imageUrl;
        public string name;
        public string id;
        public HardCodedEvleniaData.DetailsScreenType type;
    }

    public LayoutChannelEntities layoutChannelEntities;
    
    public event Action<GameObject, string> OnEntityClick;
    public event Action<string> OnSelectEntityClick;

    public GameObject entityListItemPrefab;
    
    public Texture2D defaultMovieImage;
    public Texture2D defaultTVImage;
    
    public Texture2D selectButtonOn;
    public Texture2D selectButtonOff;
    
    public Transform editHeader;
    public UIButton deleteSelectedButton;

    public LayoutList layoutList;
    
    /// <summary>
    /// Maps each current list item to its entity id; it is rebuilt on every SetEntities call.
    /// </summary>
    Dictionary<GameObject, string> listItemIdMap = new Dictionary<GameObject, string>();
    
    /// <summary>
    /// The grid starts outside editing mode with deletion unavailable.
    /// </summary>
    void Awake() {
        deleteSelectedButton.isEnabled = false;
        editHeader.gameObject.SetActive(false);
    }
    
    public void SetEntities(Data data) {
        listItemIdMap.Clear();
        
        for (var i = 0; i < data.entities.Count; i++) {
            var entityData = data.entities[i];
            
            // Existing children are reused by index, so item i always shows entity i.
            var entityListItem = UpsertListItem(i).GetComponent<ChannelDetailsEntity>();
            
            entityListItem.name = "Entity List Item - " + entityData.name;
            
            // The name label stays hidden until the image request finishes; it is shown only when
            // no texture arrives.
            entityListItem.label.gameObject.SetActive(false);
            entityListItem.label.text = entityData.name;

            entityListItem.selectionBorder.alpha = 0;
            // The select button starts off and hidden, even on reused items that were selected
            // before.
            entityListItem.selectButton.mainTexture = selectButtonOff;
            entityListItem.selectButton.gameObject.SetActive(false);

            listItemIdMap.Add(entityListItem.gameObject, entityData.id);

            // The lambda captures this iteration's item and entity, because both are declared
            // inside the loop.
            ImageManager.instance.RequestImage(this, entityData.imageUrl, (Texture2D texture) => {
                entityListItem.label.gameObject.SetActive(texture == null);

                if (texture == null) {
                    // Without a texture, Movie entities fall back to the movie image and every
                    // other type to the TV image.
                    if (entityData.type == HardCodedEvleniaData.DetailsScreenType.Movie) {
                        texture = defaultMovieImage;
                    } else {
                        texture = defaultTVImage;
                    }
                }

                entityListItem.poster.mainTexture = texture;
            }, true);
        }
        
        // Surplus children are removed from the end, which keeps lower indices valid. For example,
        // with 7 children and 4 entities, indices 6, 5 and 4 are removed.
        for (var i = layoutChannelEntities.childCount - 1; i >= data.entities.Count; i--) {
            var child = layoutChannelEntities.GetChildAt(i).gameObject;
            layoutChannelEntities.RemoveChild(child.transform);
            Destroy(child);
        }
    }

    public void SelectEntity(string entityId)
    {
        // An unknown id gives null, and then nothing changes.
        var listItemObject = GetListItemById(entityId);
        var entityListItem = listItemObject != null ? listItemObject.GetComponent<ChannelDetailsEntity>() : null;
        
        if (entityListItem != null)
        {
            entityListItem.selectionBorder.alpha = 1;
            entityListItem.selectButton.mainTexture = selectButtonOn;
        }
    }

    public void DeselectEntity(string entityId)
    {
        var listItemObject = GetListItemById(entityId);
        var entityListItem = listItemObject != null ? listItemObject.GetComponent<ChannelDetailsEntity>() : null;
        
        if (entityListItem != null)
        {
            entityListItem.selectionBorder.alpha = 0;
            entityListItem.selectButton.mainTexture = selectButtonOff;
        }
    }
    
    public void DisableEditing()
    {
        foreach (GameObject go in listItemIdMap.Keys)
        {
            ChannelDetailsEntity listItem = go.GetComponent<ChannelDetailsEntity>();
            listItem.selectButton.gameObject.SetActive(false);
        }

        editHeader.gameObject.SetActive(false);
        layoutList.MakeDirty();
    }

    public void EnableEditing()
    {
        foreach (GameObject go in listItemIdMap.Keys)
        {
            ChannelDetailsEntity listItem = go.GetComponent<ChannelDetailsEntity>();
            listItem.selectButton.gameObject.SetActive(true);
        }

        editHeader.gameObject.SetActive(true);
        layoutList.MakeDirty();
        // The delete button stays disabled until something is selected.
        deleteSelectedButton.isEnabled = false;
    }

    void HandleEntityListItemClick(GameObject entityListItem)
    {
        var entityDetails = entityListItem.GetComponent<ChannelDetailsEntity>();
        // A visible select button means editing mode, so the click toggles selection instead of
        // opening the entity.
        if (entityDetails.selectButton.gameObject.activeInHierarchy)
        {
            OnSelectEntityClick(listItemIdMap[entityListItem]);
        }
        else
        {
            OnEntityClick(entityListItem, listItemIdMap[entityListItem]);
        }
    }

    /// <summary>
    /// Linear search that returns the first item mapped to the id, or null.
    /// </summary>
    GameObject GetListItemById(string id)
    {
        foreach (GameObject go in listItemIdMap.Keys)
        {
            if (listItemIdMap[go] == id)
            {
                return go;
            }
        }

        return null;
    }

    GameObject UpsertListItem(int i) {
        // create the actual entity list item if it doesn't exist
        ChannelDetailsEntity entityListItem;
        
        // The click handler is attached only to new items, so reused children do not receive it
        // twice.
        if (i >= layoutChannelEntities.childCount) {
            entityListItem = NGUITools.AddChild(layoutChannelEntities.gameObject, entityListItemPrefab).GetComponent<ChannelDetailsEntity>();
            layoutChannelEntities.AddChild(entityListItem.transform);

            UIEventListener.Get(entityListItem.gameObject).onClick += HandleEntityListItemClick;
        } else {
            entityListItem = layoutChannelEntities.GetChildAt(i).GetComponent<ChannelDetailsEntity>();
        }

        return entityListItem.gameObject;
    }
}
