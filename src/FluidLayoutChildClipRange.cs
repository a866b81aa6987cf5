/*
 * Matches this panel's clip width and horizontal center to widthContainer, and copies its clip
 * height from the nearest panel above.
 */
using UnityEngine;

[RequireComponent(typeof(UIDraggablePanel))]
public class FluidLayoutChildClipRange : ResizeEventHandler {
	private UIPanel parentPanel;
	private UIPanel thisPanel;
	public Transform widthContainer;
	public float widthOffset;

	override protected bool OnUpdateLayout()
	{
		Bounds containerBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, widthContainer);

        if(parentPanel == null)
        {
            // The search starts at the parent, so this object's own panel is skipped.
            parentPanel = NGUITools.FindInParents<UIPanel>(transform.parent.gameObject);
        }
        
        if(thisPanel == null)
        {
            thisPanel = GetComponent<UIPanel>();
        }

        // The clip center y is kept; only x, width and height are replaced.
        Vector4 newClipRange = thisPanel.clipRange;
        newClipRange.x = containerBounds.center.x;
        newClipRange.z = containerBounds.size.x + widthOffset;
        newClipRange.w = parentPanel.clipRange.w;

        thisPanel.clipRange = newClipRange;

        return true;
	}

	public override void Genericize()
    {
        // Resets the clip to a 2x2 region at the origin.
        GetComponent<UIPanel>().clipRange = new Vector4(0,0,2,2);
    }
}
