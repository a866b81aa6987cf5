/*
 * Slides a return-to-top button in and out by animating the y offset of a FluidLayoutAnchor: shown
 * is 1, hidden is the background's height plus 1. iTween ValueTo calls SetButtonOffset by name on
 * every step. ResizeToWorldSpaceCrown scales the button to the on-screen width of a 3D mesh and
 * snaps the offset to match the new size.
 */
using UnityEngine;

public class ReturnToTopButton : MonoBehaviour 
{
    public UITexture buttonBackground;
    public float animationSpeed;
    public float offsetScale;
    public FluidLayoutAnchor anchor;

    /// <summary>
    /// Holds the target state, set as soon as an animation starts, not whether the button has
    /// reached it.
    /// </summary>
    public bool IsShowing { get; private set; }
    public float showingPosition { get { return 1; } }
    /// <summary>
    /// A background 40 high gives a hidden offset of 41, which moves the button by its full height.
    /// </summary>
    public float hidingPosition { get { return buttonBackground.transform.localScale.y + 1; } }

    // Use this for initialization
    void Start () 
    {
        IsShowing = false;

        SetButtonOffset(hidingPosition);
    }

    public void Show() 
    {
        // Repeated Show calls do not restart an animation that is already heading to the shown
        // position.
        if (IsShowing) 
        {
            return;
        }

        IsShowing = true;

        AnimateButtonTo(showingPosition);
    }

    public void Hide() 
    {
        if (!IsShowing) 
        {
            return;
        }

        IsShowing = false;

        AnimateButtonTo(hidingPosition);
    }

    public void ResizeToWorldSpaceCrown(Bounds headerMeshBounds) 
    {
        // Get the width of the crown in UI units
        float meshWidth = headerMeshBounds.size.x;
        // Both mesh edges are projected at depth 4 and the distance between them is divided by the
        // UI root scale; edges at x -0.5 and 0.5 with root scale 0.002 give 500 UI units.
        Vector3 left = RotorCameraManager.WorldPositionToUIPosition(new Vector3(-meshWidth / 2f, 0, 4f));
        Vector3 right = RotorCameraManager.WorldPositionToUIPosition(new Vector3(meshWidth / 2f, 0, 4f));
        float crownWidth = Mathf.Abs(left.x - right.x) / LayoutManager.Instance.uiRoot.transform.localScale.x;

        // Set the scale of the button
        float buttonAspect = buttonBackground.transform.localScale.x / buttonBackground.transform.localScale.y;
        buttonBackground.transform.localScale = new Vector3(crownWidth, crownWidth / buttonAspect, 1) / offsetScale;
        // The collider is rebuilt so clicks cover the new size.
        NGUITools.AddWidgetCollider(gameObject);

        // Update the button offset
        if (IsShowing) {
            // The offset is snapped, not animated, because the hidden position changes with the
            // new height.
            SetButtonOffset(showingPosition);
        }
        else {
            SetButtonOffset(hidingPosition);
        }
    }

    private void AnimateButtonTo(float offset)
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "time", animationSpeed,
            "from", anchor.offset.y,
            "to", offset,
            "onupdate", "SetButtonOffset",
            "onupdatetarget", gameObject
        ));
    }

    private void SetButtonOffset(float value)
    {
        Vector3 offset = anchor.offset;
        offset.y = value;
        anchor.offset = offset;
        // Marks the anchor dirty so the layout applies the new offset.
        anchor.MakeDirty();
    }

}
