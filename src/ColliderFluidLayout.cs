/*
 * Fits this object's BoxCollider to its widget bounds on each redraw, optionally replacing width
 * or height with the container's size less an offset.
 */
using UnityEngine;

public class ColliderFluidLayout : ResizeEventHandler {
	
	public Transform container;
	public bool scaleWidth;
	public float widthOffset;
	public bool scaleHeight;
	public float heightOffset;
	
	protected override void OnUpdateDraw() {
		Bounds bounds = transform.WidgetBounds();
		Bounds containerBounds = container.WidgetBounds();
		if(scaleWidth) {
			Vector3 size = bounds.size;
			// For example, a 400-wide container with widthOffset 20 gives a 380-wide collider,
			// still centred on the widget bounds.
			size.x = containerBounds.size.x - widthOffset;
			bounds.size = size;
		}

		if(scaleHeight) {
			Vector3 size = bounds.size;
			size.y = containerBounds.size.y - heightOffset;
			bounds.size = size;
		}
		
		BoxCollider c = this.collider as BoxCollider;
		c.center = bounds.center;
		c.size = bounds.size;
	}
}
