/*
 * Sets a label's line width, and optionally its line height, from its container's size plus
 * offsets, or from the screen size without a container.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class FluidLayoutLabel : ResizeEventHandler {
	public Transform container;
	public int fieldWidthOffset;
	public bool scaleHeight;
	public int fieldHeightOffset;

	override protected void OnUpdateDraw()
	{
		if(container == null)
		{
			container = GetContainer(false);
		}

		int containerWidth = (int)LayoutManager.DPWidth;
		if(container != null) {
			containerWidth = (int)container.WidgetBounds().size.x;
		}

        // Clamped to at least 1. For example, a container width of 100 with an offset of -120
        // gives 1.
        GetComponent<UILabel>().lineWidth = Mathf.Max(1, containerWidth + fieldWidthOffset);

		if(scaleHeight) {
			int containerHeight = (int)LayoutManager.DPHeight;
			if(container != null) {
				containerHeight = (int)container.WidgetBounds().size.y;
			}

			GetComponent<UILabel>().lineHeight = Mathf.Max(1, containerHeight + fieldHeightOffset);
		}
	}

    public override void Genericize()
    {
        // Resets only the width; the line height is left as it is.
        GetComponent<UILabel>().lineWidth = 1;
    }
}
