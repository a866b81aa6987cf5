using UnityEngine;

/// <summary>
/// Stretches objectToScale's y scale from the background's top edge down to the content's bottom,
/// plus verticalPadding.
/// </summary>
public class ScaleToFitContent : ResizeEventHandler
{

    public Transform objectToScale;
    public Transform contentToFit;
    public float verticalPadding = 0f;
    public float minHeight = 0f;

    protected override bool OnUpdateLayout()
    {
        // Returns false without touching the scale when either reference is unassigned.
        if (objectToScale == null || contentToFit == null)
            return false;

        // Method to get the distance between the render area and the background
        Bounds boundsOfContent = NGUIMath.CalculateRelativeWidgetBounds(objectToScale.parent, contentToFit);
        Bounds boundsOfBackground = objectToScale.WidgetBounds();

        Vector3 newScale = objectToScale.transform.localScale;

        // Example: background top 0 and content top -20 give 20. Content 300 tall plus padding 10
        // makes scale.y 330.
        float topDistanceBetweenContentAndBackground = (boundsOfContent.max.y - boundsOfBackground.max.y) * -1;
        float heightOfContent = boundsOfContent.size.y;
        float padding = verticalPadding;

        // If we are restricted to a min height, make sure our height is at least that high
        if (minHeight > 0f)
            newScale.y = Mathf.Max(minHeight, topDistanceBetweenContentAndBackground + heightOfContent + padding);
        else
            newScale.y = topDistanceBetweenContentAndBackground + heightOfContent + padding;

        objectToScale.transform.localScale = newScale;

        return true;
    }

    /// <summary>
    /// Resets only y to 1. x and z keep their values.
    /// </summary>
    public override void Genericize()
    {
        Vector3 newScale = objectToScale.transform.localScale;
        newScale.y = 1f;
        objectToScale.transform.localScale = newScale;
    }
}
