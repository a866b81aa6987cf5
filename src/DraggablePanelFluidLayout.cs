/*
 * Sizes the draggable panel's clip region to a container and applies a fixed drag scale on each
 * draw pass.
 */
using UnityEngine;

[RequireComponent(typeof(UIDraggablePanel))]
public class DraggablePanelFluidLayout : ResizeEventHandler {
    private UIDraggablePanel draggablePanel;
    public Transform container;

    public float xOffset;
    public float yOffset;
    public Vector3 draggablePanelScale;

    override protected void OnUpdateDraw()
    {
        if(draggablePanel == null)
        {
           draggablePanel = GetComponent<UIDraggablePanel>();
        }

        Bounds containerBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, container);

        // The clip is centered on the container and enlarged by offsets scaled by DPScale. For
        // example, an xOffset of 10 at a DPScale of 2 adds 20 to the width.
        draggablePanel.panel.clipRange = new Vector4(containerBounds.center.x, containerBounds.center.y, containerBounds.size.x + (xOffset * LayoutManager.DPScale), containerBounds.size.y + (yOffset * LayoutManager.DPScale));
        draggablePanel.scale = draggablePanelScale;

    }

    /// <summary>
    /// Resets the clip to a 1x1 region at the origin.
    /// </summary>
    public override void Genericize()
    {
        GetComponent<UIPanel>().clipRange = new Vector4(0,0,1,1);
    }
}
