/*
 * Lays out items one after another along a horizontal or vertical axis when a layout pass runs,
 * optionally wrapping into new rows or columns. Items come either from the transform's children
 * (useChildren) or from a managed list filled through AddToList and RemoveFromList, which raise
 * OnChildAdded/OnChildRemoved and mark the handler dirty. Each item's LayoutListItem position sets
 * the order unless sorting by name, and an optional ListItemPadding adds spacing around it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LayoutList : ResizeEventHandler
{
    [Serializable]
    public enum Axis
    {
        Horizontal,
        Vertical,
    }

    public int gap = 0;
    public bool useChildren;

    public bool ignoreInactive;
    public Axis axis;
    public bool listBackwards = false;	// Sorry, sometimes it's good to be naughty
    public Vector2 wrapBounds;			//wrap children in a new column or row
    public bool sortAlpabetically = false;

    public event Action<GameObject> OnChildAdded;
    public event Action<GameObject> OnChildRemoved;

    private List<LayoutListItem> children; //Not used if useChildren is True

    /// <summary>
    /// Counts transform children when useChildren is set, otherwise managed items, and 0 before the
    /// managed list exists.
    /// </summary>
    public int childCount { get {
            if (useChildren)
            {
                return transform.childCount;
            } else if (children == null)
            {
                return 0;
            }
            return children.Count;
        } }
    private void Awake()
    {
        if (children == null)
        {
            children = new List<LayoutListItem>();
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public void AddToList(Transform child)
    {
        if (children == null)
        {
            children = new List<LayoutListItem>();
        }
        AddToList(child, -1);
    }

    /// <summary>
    /// A position of -1 leaves the item's existing position untouched. No duplicate check is made,
    /// so adding the same child twice lists it twice. Listeners hear of the add before the handler
    /// is marked dirty.
    /// </summary>
    public void AddToList(Transform child, int position)
    {
        if (children == null)
        {
            children = new List<LayoutListItem>();
        }
        //If child doesnt have a component, add it to child
        LayoutListItem item = child.GetComponent<LayoutListItem>();
        if (item == null)
        {
            item = child.gameObject.AddComponent<LayoutListItem>();
        }
        if (position != -1)
        {
            item.position = position;
        }
        children.Add(item);


        if (OnChildAdded != null) { OnChildAdded(child.gameObject); }
        MakeDirty();
    }

    /// <summary>
    /// OnChildRemoved fires and the handler is marked dirty whether or not an entry was actually
    /// removed.
    /// </summary>
    public void RemoveFromList(Transform child)
    {
        children.Remove(child.GetComponent<LayoutListItem>());
        if (OnChildRemoved != null) { OnChildRemoved(child.gameObject); }
        MakeDirty();
    }

    public Transform GetChildAt(int index)
    {
        if (useChildren)
        {
            return transform.GetChild(index);
        }
        return children[index].transform;
    }

    public int IndexOf(Transform child)
    {
        if (useChildren)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform checkObject = transform.GetChild(i);
                if (checkObject == child)
                {
                    return i;
                }
            }
        }
        else
        {
            return children.IndexOf(child.GetComponent<LayoutListItem>());
        }
        return -1;
    }

    /// <summary>
    /// Walks backwards because RemoveFromList shrinks the managed list; each managed child raises
    /// OnChildRemoved. Transform children in useChildren mode are destroyed without events.
    /// </summary>
    public void DestroyChildren()
    {
        if (useChildren)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                DestroyImmediate(child.gameObject);
            }

        }
        else {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                LayoutListItem item = children[i];
                RemoveFromList(item.transform);
                DestroyImmediate(item.gameObject);
            }
        }
        MakeDirty();
    }
    
    /// <summary>
    /// In managed mode the sort produces a new list, so the stored order in children is unchanged.
    /// In useChildren mode, children without a LayoutListItem get one with position -1, which sorts
    /// them ahead of positions 0 and up.
    /// </summary>
    public virtual void Reposition()
    {
        List<LayoutListItem> sortedChildren = children;
        if (useChildren)
        {
            sortedChildren = new List<LayoutListItem>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                LayoutListItem item = child.GetComponent<LayoutListItem>();
                if (item == null)
                {
                    item = child.gameObject.AddComponent<LayoutListItem>();
                    item.position = -1;
                }
                sortedChildren.Add(item);
            }
        }

        if (sortedChildren == null) { return; }

        // Sort the list first
        if (sortAlpabetically) {
            sortedChildren = sortedChildren.OrderBy(child => child.gameObject.name).ToList();
        } else {
            // OrderBy is stable, so items with equal positions keep their list or hierarchy order.
            sortedChildren = sortedChildren.OrderBy(child => child.position).ToList();
        }

        int positionValue = 0;
        int wrapCount = 0;
        for (int i = 0; i < sortedChildren.Count; i++)
        {
            Transform checkObject = sortedChildren[i].transform;
            if (!checkObject.gameObject.activeInHierarchy && ignoreInactive)
            {
                continue;
            }

            // paddingBefore is added before the item is placed, shifting it and everything after
            // it.
            ListItemPadding padding = checkObject.GetComponent<ListItemPadding>();
            if (padding)
            {
                positionValue += padding.paddingBefore;
            }
            Vector3 newPosition = checkObject.localPosition;
            if (axis == LayoutList.Axis.Horizontal)
            {
                newPosition.x = listBackwards ? -positionValue : positionValue;
                if (wrapBounds.y != 0) //Wrapping items on Y innately positions them on X, stacking left to right 
                {
                    newPosition.y = wrapBounds.y * wrapCount;
                }

                positionValue += Mathf.RoundToInt(checkObject.WidgetBounds().size.x) + gap;
                if (wrapBounds.x > 0 && positionValue > wrapBounds.x) {
                    positionValue = 0;
                    wrapCount++;
                }
            }
            else
            { 
                //Wrapping items along X innately positions them along Y, stacking top down
                if(wrapBounds.x != 0)
                {
                    newPosition.x = wrapBounds.x * wrapCount; 
                }
                newPosition.y = listBackwards ? positionValue : -positionValue;

                positionValue += Mathf.RoundToInt(checkObject.WidgetBounds().size.y) + gap;
                // Example, vertical with gap 5, wrapBounds.y 40 and heights 20 and 30: the first
                // item sits at y 0 and the running value becomes 25; the second sits at y -25, and
                // the value reaches 60, which exceeds 40, so it resets to 0 and later items move
                // to column 1 (x = wrapBounds.x when non-zero).
                if (wrapBounds.y > 0 && positionValue > wrapBounds.y) {
                    positionValue = 0;
                    wrapCount++; ;
                }
            }

            checkObject.localPosition = newPosition;

            // paddingAfter is added after any wrap reset, so a new row or column starts offset by
            // the previous item's paddingAfter.
            if (padding)
            {
                positionValue += padding.paddingAfter;
            }
        }
    }

    protected override bool OnUpdateLayout()
    {
        Reposition();
        return true;
    }

    public override void Genericize()
    {
    }
}
