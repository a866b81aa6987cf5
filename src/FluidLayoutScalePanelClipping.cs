/*
 * Fits the clip range of this object's UIPanel to the bounds of its widgets on each layout update.
 */
using UnityEngine;

[RequireComponent(typeof(UIDraggablePanel))]
public class FluidLayoutScalePanelClipping : ResizeEventHandler
{
	public Transform container; // Specifically for "Add to Channel" stuff.
	public Vector2 scaleOffset = new Vector2(0,0);
	
	protected override bool OnUpdateLayout()
	{
		if(container == null)
		{
			container = GetContainer(true);
		}
        // Bounds are relative to the container, which is found through GetContainer when none is
        // assigned.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, container);

		UIPanel clippingPanel = gameObject.GetComponent<UIPanel>();
		Vector4 clipRange = clippingPanel.clipRange;
		clipRange.x = bounds.center.x;
		clipRange.y = bounds.center.y;
		// Example: bounds of 400 x 300 with a scaleOffset of (20, 0) give a clip size of 420 x
		// 300, centred on the bounds.
		clipRange.z = bounds.size.x + scaleOffset.x;
		clipRange.w = bounds.size.y + scaleOffset.y;
		clippingPanel.clipRange = clipRange;
        Debug.Log("FluidLayoutScalePanelClipping is being used. It should be moved out of the Add to Channel Popover folder.");
        return true;
	}
	
	public override void Genericize()
	{
		// Resets the clip range to centre 0, 0 and size 2 x 2.
		gameObject.GetComponent<UIPanel>().clipRange = new Vector4(0,0,2,2);
	}
}
