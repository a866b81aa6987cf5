/*
 * Rebuilds a titled scrolling list from a prefab and an array of data objects, one item per entry,
 * and reports each click with the item's index.
 */
using UnityEngine;
using System;

public class ScrollingListPanel : MonoBehaviour
{
    public UILabel titleLabel;
    public LayoutList list;

    public event Action<GameObject, int> onListItemClick;

    public string title
    {
        get { return titleLabel.text; }
        set { titleLabel.text = value; }
    }

    /// <summary>
    /// Existing children are destroyed first, so each call replaces the list. Each data object goes
    /// to the item's dataProvider, which its subclass casts to its own type.
    /// </summary>
    public void SetListItems(GameObject listItemPrefab, object[] listItemData)
    {
        list.DestroyChildren();
        for (int i = 0; i < listItemData.Length; i++)
        {
            ScrollingListPanelItem listItem = list.Create<ScrollingListPanelItem>(listItemPrefab);
            listItem.dataProvider = listItemData[i];

            list.AddToList(listItem.transform);
            UIEventListener.Get(listItem.gameObject).onClick += HandleListItemClick;
        }
    }

    private void HandleListItemClick(GameObject button)
    {
        if (onListItemClick != null)
            onListItemClick(button, list.IndexOf(button.transform));
    }

}
