/*
 * Centers this content within its container's widget bounds, horizontally, vertically or both,
 * plus fixed offsets. It reports failure when no container can be found.
 */
using UnityEngine;

public class FluidLayoutCenterContent : ResizeEventHandler {
	public Transform container;
	public bool centerHorizontal;
	public int horizontalOffset;
	public bool centerVertical;
	public int verticalOffset;

	override protected bool OnUpdateLayout()
	{
		if(container == null)
		{
			container = GetContainer(true);
		}

		if(container == null) {
			return false;
		}

		Bounds containerBounds = container.WidgetBounds();
        Bounds contentBounds = transform.WidgetBounds();
        
        Vector3 localPosition = transform.localPosition;
        
        // Gap between the content's top-left corner and this object's position, so the position
        // can be set from where the content's edge must go.
        var refPos = new Vector3(contentBounds.min.x, contentBounds.max.y, 0) - transform.localPosition;
        
        if(centerHorizontal)
        {
            // Example: a container width of 300 and a content width of 100 put the left edge at
            // 100. With a refPos.x of -50, x becomes 150.
            localPosition.x = (containerBounds.size.x - contentBounds.size.x)/2f + horizontalOffset - refPos.x;
        }

        if(centerVertical)
        {
           // Negative because y grows upward, so the top edge moves down by half the leftover
           // height.
           localPosition.y = -(containerBounds.size.y - contentBounds.size.y)/2f + verticalOffset - refPos.y;
        }

		transform.localPosition = localPosition;
		return true;
	}

    public override void Genericize()
    {
        Vector3 localPosition = transform.localPosition;
        
        if(centerHorizontal)
        {
            localPosition.x = 0;
        }

        if(centerVertical)
        {
           localPosition.y = 0;
        }

        transform.localPosition = localPosition;
    }
}
