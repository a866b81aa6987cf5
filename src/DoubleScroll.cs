using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Double scroll that enables the user to scroll through a list on the side
/// while also enabling the user to scroll through content for this side inside
/// of a separate panel.
/// 
/// This class works by having a set of parents and a set of children. The parents
/// are aware of the children. The children are not aware of the parents.
/// 
/// Protocol for a DoubleScroll:
/// 
/// 1) Set up a parent panel that runs down the length of the screen. This will be
///     a UIDraggablePanel.
///     
/// 2) Set up n child panels for each of the squares on the side. This will consist
///     of a child panel that holds the square, and a draggable panel that holds the
///     scrollable content.
/// 3) Add this script to an empty game object, then set the primary panel accordingly.
/// </summary>
public class DoubleScroll : MonoBehaviour {
    /// <summary>
    /// Press and drag on this object act on the primary and sidebar panels with no row selected.
    /// </summary>
    public GameObject               background; // Children panels don't receive drag events from the parent, so need to check for that here.
    public UIDraggablePanel         primaryDragPanel;
    public UIDraggablePanel         sidebarDragPanel;   // Sidebar that only goes vertically

    private List<DoubleScrollChildPanel> childPanels = new List<DoubleScrollChildPanel>();

    public bool exclusiveAxis = true;
    private Vector2 _exclusiveAxisVector = Vector2.one;

    /// <summary>
    /// Measured in drag-delta units on each axis separately, not as a diagonal length.
    /// </summary>
    public float                    distanceForExclusiveAxis = 10f; // Finds the primary direction after travelling this distance
    private Vector2                 _currentDistanceForExclusiveAxis = Vector2.zero;

    private int                     _selectedRow = -1; // Assume that nothing is selected

    /// <summary>
    /// Applies delegates to the background object.
    /// </summary>
	void Start () 
    {
        UIEventListener.Get(background).onPress += OnBackgroundPress;
        UIEventListener.Get(background).onDrag  += OnBackgroundDrag;
	}

    #region PUBLIC INTERFACE

    /// <summary>
    /// Adds a child panel to itself,
    /// </summary>
    public void AddSection(DoubleScrollChildPanel childSection)
    {
        // Sections without a draggable panel are ignored. Without this, the clip setup below would
        // fail on null.
        if (childSection == null || childSection.draggablePanel == null)
            return;
        
        // Add on the appropriate delegates for each child panel
        childSection.onPanelPress   += OnChildPress;
        childSection.onPanelDrag    += OnChildDrag;

        // Set up the appropriate clip range so that clipping looks right
        UIPanel panel = childSection.draggablePanel.panel;
        UIPanel parentPanel = primaryDragPanel.GetComponent<UIPanel>();
        
        // Same formula as LateUpdate but without the primary panel's own offset, so the first
        // frame starts right. The clip height is copied from the parent so rows clip at the same
        // edges.
        float primaryPanelY = (childSection.transform.localPosition.y + childSection.draggablePanel.transform.localPosition.y + parentPanel.clipRange.w/2.0f) * -1;

        panel.clipRange             = new Vector4(0, primaryPanelY, panel.clipRange.z, parentPanel.clipRange.w);
        
        childPanels.Add(childSection);
    }

    public void RemoveAllSections()
    {
        // Delegates added in AddSection are left on the removed panels. Their presses still arrive
        // here but find no index.
        childPanels                 = new List<DoubleScrollChildPanel>();
    }

    #endregion

    #region Action methods

    void OnBackgroundPress(GameObject sender, bool pressed)
    {
        // A background press must not carry over a row from an earlier touch, or a later sideways
        // drag would move that row.
        _selectedRow                = -1;
        OnPress(pressed);
    }

    void OnBackgroundDrag(GameObject sender, Vector2 delta)
    {
        OnDrag(delta);
    }
    
    void OnChildPress(DoubleScrollChildPanel childPanel, bool pressed)
    {
        // Need to activate the child touched as well
        if (pressed)
        {
            // IndexOf returns -1 for a panel that was never added, which leaves no row selected.
            _selectedRow    = childPanels.IndexOf(childPanel);
        }

        OnPress(pressed);

        // Cleared after OnPress so the release still reaches the selected row's panel.
        if (!pressed)
            _selectedRow    = -1;
    }

    void OnChildDrag(DoubleScrollChildPanel childPanel, Vector2 delta)
    {
        OnDrag(delta);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Runs when the user presses on a panel
    /// </summary>
    void OnPress(bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && primaryDragPanel != null)
        {
            // Set the main panels to their initial state
            primaryDragPanel.Press(pressed);

            if (sidebarDragPanel != null)
                sidebarDragPanel.Press(pressed);

            // Check if there's a row selected
            if (_selectedRow >= 0 && _selectedRow < childPanels.Count)
                childPanels[_selectedRow].GetComponentInChildren<UIDraggablePanel>().Press(pressed);
        }

        // If user releases mouse, reset the exclusive axis
        if (exclusiveAxis && !pressed) 
        {
            _currentDistanceForExclusiveAxis    = Vector2.zero;
            _exclusiveAxisVector                = Vector2.one;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && primaryDragPanel != null)
        {
            // Vector2.one means no axis has been chosen yet for this touch. Absolute deltas are
            // summed, so back-and-forth movement still counts toward the threshold.
            if (exclusiveAxis && _exclusiveAxisVector == Vector2.one) 
            {
                _currentDistanceForExclusiveAxis.x  += Mathf.Abs(delta.x);
                _currentDistanceForExclusiveAxis.y  += Mathf.Abs(delta.y);

                if (_currentDistanceForExclusiveAxis.x > distanceForExclusiveAxis ||
                    _currentDistanceForExclusiveAxis.y > distanceForExclusiveAxis)
                {
                            // Sideways wins only when a row is selected and x travel beats y. A
                            // background press or a tie falls through to the vertical scroll.
                            if (_selectedRow != -1 && _currentDistanceForExclusiveAxis.x > _currentDistanceForExclusiveAxis.y)
                                _exclusiveAxisVector    = new Vector2(1,0);
                            else
                                _exclusiveAxisVector    = new Vector2(0,1);
                }
            }

            // Before the threshold is crossed, nothing moves. With exclusiveAxis off, both the
            // panels and the selected row are dragged.
            if (!exclusiveAxis || _exclusiveAxisVector == new Vector2(0,1)) 
            {
                primaryDragPanel.Drag();

                if (sidebarDragPanel != null)
                    sidebarDragPanel.Drag();
            }
            
            if (_selectedRow >= 0 && 
                _selectedRow < childPanels.Count && 
                (!exclusiveAxis || 
                _exclusiveAxisVector == new Vector2(1,0)) )
            {
          
                childPanels[_selectedRow].draggablePanel.Drag();
            }
                
        }
    }
    #endregion
    
    void LateUpdate()
    {
        if (childPanels.Count > 0)
        {
            for (int i = 0; i < childPanels.Count; i++)
            {
                UIDraggablePanel panel  = childPanels[i].GetComponentInChildren<UIDraggablePanel>();

                if (panel == null)
                    continue;

                Vector4 range           = panel.panel.clipRange;
                // Recomputed every frame so each row's clip area stays lined up with the primary
                // panel as it scrolls. The clip y is minus (primary y + half the parent clip
                // height + row y + inner panel y). Example: primary at 100, clip height 400, row
                // at -50, inner at 0 gives -(100 + 200 - 50) = -250.
                range.y                 = -primaryDragPanel.transform.localPosition.y - primaryDragPanel.panel.clipRange.w/2.0f - childPanels[i].transform.localPosition.y - panel.transform.localPosition.y;

                panel.panel.clipRange   = range;
            }
        }
    }
}
