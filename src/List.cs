using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary> List children in a 1-dimensional layout </summary>
[ExecuteInEditMode]
public class List : MonoBehaviour
{
    [Serializable]
    public enum Axis
    {
        Horizontal,
        Vertical,
    }
    /// <summary>
    /// Distance in-between elements
    /// </summary>
    public int gap = 0;

    /// <summary>
    /// Does the list use existing children or should it store and manage children?
    /// </summary>
    public bool useChildren;

    /// <summary>
    /// Should Reposition computations be called on the next update?
    /// </summary>
    public bool repositionNextUpdate;

    /// <summary>
    /// Should we ignore inactive children?
    /// </summary>
    public bool ignoreInactive;

    /// <summary>
    /// Positions on the specified Axis
    /// </summary>
    public Axis axis;
    
    /// <summary>
    /// Positions elements backwards
    /// </summary>
    public bool listBackwards = false;	// Sorry, sometimes it's good to be naughty

    /// <summary>
    /// Wraps the list in a 2d array of elements
    /// </summary>
    public Vector2 wrapBounds;

    /// <summary>
    /// Sorts the children by gameObject name
    /// </summary>
    public bool sortAlpabetically = false;

    /// <summary>
    /// Set in Start. When true, the first listed child's paddingBefore is ignored.
    /// </summary>
    private bool isInScrollablePanel = false;

    /// <summary> List of children objects </summary>
    public List<Transform> children { get; private set; }
    
    protected virtual void Awake()
    {
        if (children == null)
        {
            // If our children are empty, initialize them
            children = new List<Transform>();
        }
    }

    protected virtual void Start()
    {
        // Check if this is a list in a scrollable panel, we'll want to have some padding from the edge
        // For some reason NGUI does some fancy stuffs with Scroll Lists, where they measure the bounds
        // prior to this computation, considering the first element, which isn't necessarily always what we want.
        isInScrollablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject) != null;
    }

    /// <summary>
    /// While in-editor only, check for changes and reposition if needed
    /// </summary>
    protected virtual void Update()
    {
        // In the editor, Update runs the reposition. In play mode LateUpdate does, so the layout
        // settles after the frame's other updates.
        if (!Application.isPlaying && repositionNextUpdate)
        {
            Reposition();
        }
    }

    ///<summary>
    /// if we're in playmode, at the end of every frame reposition if needed
    /// re positioning to be done right before rendering
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (Application.isPlaying && repositionNextUpdate)
        {
            Reposition();
        }
    }

    /// <summary>
    /// Adds any Transform to this list (this will convert the child to our list)
    /// </summary>
    /// <param name="child">the Transform to add</param>
    public void AddChild(Transform child)
    {
        if (children == null)
        {
            // If our children are Null, then initialize them
            children = new List<Transform>();
        }
        children.Add(child);
        repositionNextUpdate = true;
    }

    /// <summary>
    /// Removes the specified child from our list
    /// </summary>
    /// <param name="child">the Transform to remove</param>
    public void RemoveChild(Transform child)
    {
        children.Remove(child);
        repositionNextUpdate = true;
    }

    /// <summary>
    /// Destroys all our children, this should be called instead of just destroying objects, otherwise 
    /// we wont update our list of children.
    /// </summary>
    public void DestroyChildren()
    {
        for (int i = children.Count - 1; i >= 0; i--)
        {
            Transform child = children[i];
            RemoveChild(child);
            DestroyImmediate(child.gameObject);
        }
    }

    /// <summary>
    /// Positions all our children according to the settings in the inspector.
    /// </summary>
    public virtual void Reposition()
    {
        List<Transform> sortedChildren = children;
        if (useChildren)
        {
            // If we want to repositions our children, first lets see if we have any
            sortedChildren = new List<Transform>();
            // For each child we have in the gameObject transform
            for (int i = 0; i < transform.childCount; i++)
            {
                // Add the child to our list
                sortedChildren.Add(transform.GetChild(i));
            }
        }

        if (sortedChildren == null) { return; }

        // Sort the list first
        if (sortAlpabetically) {
            sortedChildren = sortedChildren.OrderBy(child => child.name).ToList();
        }

        int positionValue = 0;
        int wrapCount = 0;
        // For each child in our collection
        for (int i = 0; i < sortedChildren.Count; i++)
        {
            // Cache the current child
            Transform checkObject = sortedChildren[i];

            // if we want to ignore inactive children and this child isn't active
            if (!checkObject.gameObject.activeInHierarchy && ignoreInactive)
            {
                // Skip it!
                continue;
            }

            // Attempt to cache the child's padding element
            ListItemPadding padding = checkObject.GetComponent<ListItemPadding>();
            // if we have a padding gameobject and we aren't the first element in a scrolling panel...
            bool crappyNGUIandYouKnowIt = isInScrollablePanel && i == 0;
            // The check uses the loop index, so when the first child is inactive and skipped, no
            // child has its paddingBefore ignored.
            if (padding && !crappyNGUIandYouKnowIt)
            {
                // increase the positionValue by the before padding
                positionValue += padding.paddingBefore;
            }
            Vector3 newPosition = checkObject.localPosition;
            if (axis == List.Axis.Horizontal)
            {
                // if we have to place objects backwards, place them so their right-most edge is at the position
                newPosition.x = listBackwards ? -positionValue : positionValue;
                if (wrapBounds.y != 0) //Wrapping items on Y innately positions them on X, stacking left to right 
                {
                    newPosition.y = wrapBounds.y * wrapCount;
                }
                // Add the child's width to the position value
                positionValue += Mathf.RoundToInt(checkObject.WidgetBounds().size.x) + gap;

                // A wrap restarts the run at 0. The other axis then moves by wrapBounds times the
                // wrap count, so with wrapBounds.y of -40 the third row sits at y -80.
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
                // if we have to place objects backwards, then place them bottom to top
                newPosition.y = listBackwards ? positionValue : -positionValue;
                // Add the child's height to the position value
                positionValue += Mathf.RoundToInt(checkObject.WidgetBounds().size.y) + gap;

                if (wrapBounds.y > 0 && positionValue > wrapBounds.y) {
                    positionValue = 0;
                    wrapCount++; ;
                }
            }

            checkObject.localPosition = newPosition;

            // if we have padding...
            if (padding)
            {
                // add to the positionValue the after padding
                positionValue += padding.paddingAfter;
            }
        }

        // The flag is cleared only after a full pass. The early return on a null list leaves it
        // set.
        repositionNextUpdate = false;
    }
}
