/*
 * Shifts this object in world space so that its widget bounds sit inside containingObject's
 * bounds, on each axis that is not ignored.
 */
using UnityEngine;

public class ConstrainToBounds : MonoBehaviour
{
    public Transform containingObject;
    public bool ignoreX;
    public bool ignoreY;
    public void MoveToFitInBounds()
    {
        Vector3 localPos = transform.position; 
        
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
        Bounds containingBounds = NGUIMath.CalculateAbsoluteWidgetBounds(containingObject);
        
        if (!ignoreX)
        {
            if (bounds.min.x < containingBounds.min.x)
            {
                // Example: with a min.x of -5 against a container min.x of 0, an extent of 10 and
                // a center of 5, the shift is 0 + 10 - 5 = 5, which brings min.x to 0.
                localPos.x += containingBounds.min.x + bounds.extents.x - bounds.center.x;
            }
            if (bounds.max.x > containingBounds.max.x)
            {
                // Moves the right edge onto the container's right edge.
                localPos.x += (containingBounds.max.x - bounds.extents.x) - bounds.center.x;
            }        
        }
        
        if (!ignoreY)
        {
            if (bounds.max.y > containingBounds.max.y)
            {
                // Moves the top edge down onto the container's top edge.
                localPos.y += (containingBounds.max.y - bounds.extents.y) - bounds.center.y;
            }
           
            if (bounds.min.y < containingBounds.min.y)
            {
                // Moves the bottom edge up onto the container's bottom edge.
                localPos.y += containingBounds.min.y + bounds.extents.y - bounds.center.y;
            }
        }
        
        transform.position = localPos;
        
    }
}
