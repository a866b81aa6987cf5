/*
 * Moves a content transform so the center of its widget bounds lines up with the center of a
 * container's bounds, on either axis or both. It runs from the draw pass when this object has a
 * UIWidget and from the layout pass otherwise. Genericize instead zeroes the chosen local axes.
 */
using UnityEngine;

public class CenterContent : ResizeEventHandler {

    /** Horizontally centers content within the specified container. */
    public bool centerHorizontal;

    /** Vertically centers content within the specified container */
    public bool centerVertical;

    /** The content that must be centered. */
    public Transform content;

    /* The region to be centered within */
    public Transform container;

    #region Unity_Messages

    protected override void OnUpdateDraw()
    {
        if(GetComponent<UIWidget>() != null)
        {
            Execute();
        }
    }

    /// <summary>
    /// This reports true only on the path where it centered the content itself.
    /// </summary>
    protected override bool OnUpdateLayout() {
        if (GetComponent<UIWidget>() == null)
        {
            Execute();

            return true;
        }

        return false;
    }

    #endregion

    public override void Genericize() {
        Vector3 position = content.transform.localPosition;

        if (centerHorizontal) {
            position.x = 0;
        }
        
        if (centerVertical) {
            position.y = 0;
        }

        content.transform.localPosition = position;
    }

    private void Execute()
    {
        if (container == null)
        {
            // A container found here is cached in the field, so the lookup runs once. If none is
            // found, nothing moves.
            container = GetContainer(false);

            if (container == null)
                return;
        }

        if (content == null)
            return;

        // Container bounds are measured in the content's parent space, the same space
        // localPosition uses, so the centers compare directly.
        Bounds containerBounds = NGUIMath.CalculateRelativeWidgetBounds(content.parent, container);
        Bounds contentBounds = UIWidgetExtender.WidgetBounds(content);

        Vector3 position = content.transform.localPosition;

        if (centerHorizontal)
        {
            // This puts the center on the container center, rather than the pivot. For example,
            // with container center 100, content center 130 and x 120, the new x is 100 - 10 = 90.
            position.x = containerBounds.center.x - (contentBounds.center.x - content.transform.localPosition.x);
        }

        if (centerVertical)
        {
            position.y = containerBounds.center.y - (contentBounds.center.y - content.transform.localPosition.y);
        }

        content.transform.localPosition = position;
    }
}
