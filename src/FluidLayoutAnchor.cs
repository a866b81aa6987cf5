/*
 * Anchors this object to one of nine points on a container's bounds, then adds a fixed offset on
 * each draw pass. Without a container it falls back to a screen-sized area. On an axis where a
 * draggable panel on the same object scrolls, the anchor is dropped and the current position is
 * kept as the offset.
 */
using UnityEngine;

public class FluidLayoutAnchor : ResizeEventHandler {

    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center
    }

    public Side side;
    public Transform container;
    public Vector3 offset;
    private UIDraggablePanel draggablePanel;

    void Awake()
    {
        // The draggable panel is looked up only once; without one, both axes are always anchored.
        if(GetComponent<UIDraggablePanel>() != null)
        {
            draggablePanel = GetComponent<UIDraggablePanel>();
        }
    }

    override protected void OnUpdateDraw()
    {
        // Returns when the component is disabled while its object is active.
        if((!enabled) && gameObject.activeInHierarchy)
        {
            return;
        }

        Bounds containerBounds;

        if(container == null)
        {
            container = GetContainer(false);

            if(container == null) {
                // Fallback area of DPWidth by DPHeight centered at x 0 and half the keyboard
                // height in y. For example, a KeyboardDPHeight of 200 puts the center at y 100.
                containerBounds = new Bounds(new Vector3(0, LayoutManager.KeyboardDPHeight / 2f, 0), new Vector3(LayoutManager.DPWidth, LayoutManager.DPHeight, 0));
            } else {
                containerBounds = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, container);
            }
        } else {
            containerBounds = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, container);
        }

		if(draggablePanel != null)
		{
			// On a scrolling axis the current position becomes the offset, so the later addition
			// keeps it unchanged.
			if(draggablePanel.scale.x > 0) {
				 offset.x = transform.localPosition.x;
			}

			if(draggablePanel.scale.y > 0) {
				offset.y = transform.localPosition.y;
			}
		}    
        
        Vector3 localPosition = transform.localPosition;
        
        //if left anchor
        if(side == Side.TopLeft || side == Side.Left || side == Side.BottomLeft) {
			localPosition.x = containerBounds.min.x;

        //if middle anchor
        } else if(side == Side.Top || side == Side.Center || side == Side.Bottom) {
            localPosition.x = containerBounds.center.x;

        //if right anchor
        } else if(side == Side.TopRight || side == Side.Right || side == Side.BottomRight) {
			localPosition.x = containerBounds.max.x;
        }
        
        //if top anchor
        if(side == Side.TopLeft || side == Side.Top || side == Side.TopRight) {
			localPosition.y = containerBounds.max.y;

        //if middle anchor
        } else if(side == Side.Left || side == Side.Center || side == Side.Right) {
			localPosition.y = containerBounds.center.y;

        //if bottom anchor
        } else if(side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) {
			localPosition.y = containerBounds.min.y;
        }

        // On a scrolling axis the offset, the current position, places the object by itself.
        if(draggablePanel != null && draggablePanel.scale.x > 0) localPosition.x = 0;
        if(draggablePanel != null && draggablePanel.scale.y > 0) localPosition.y = 0;

        localPosition += offset;
        // Depth is kept, so only x and y are laid out.
        localPosition.z = transform.localPosition.z;
        transform.localPosition = localPosition;
    }

    public override void Genericize()
    {
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
    }

}
