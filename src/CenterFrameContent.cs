/*
 * Centers this content horizontally inside its container when it is narrower than the container,
 * and otherwise pins it to leftOffset.
 */
using UnityEngine;

public class CenterFrameContent : ResizeEventHandler {
    public Transform container;
    public float leftOffset;
    private UIDraggablePanel draggablePanel;

    override protected bool OnUpdateLayout()
    {
    
        if(container == null)
        {
            container = GetContainer(true);
        }
    
        if(draggablePanel == null)
        {
           draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject); 
        }
        
        Bounds containerBounds = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, container);
        Bounds contentBounds = transform.WidgetBounds();
        
        // Example: with a container center of 100, a content center of 30 and a current x of 10,
        // the content sits 20 past its pivot, so x becomes 80 and the content center lands on 100.
        if(contentBounds.size.x < containerBounds.size.x)
        {
            float contentCenterX = contentBounds.size.x == 0 ? contentBounds.center.x : contentBounds.center.x;
       
            Vector3 localPosition = transform.localPosition;
            localPosition.x = (containerBounds.center.x - (contentCenterX - transform.localPosition.x));
            transform.localPosition = localPosition;
          
        } else {
            Vector3 localPosition = transform.localPosition;
            localPosition.x = leftOffset;
            transform.localPosition = localPosition;
        }

        // When the draggable panel is not a sibling, a panel pushed right of 0 is snapped back to
        // 0 and its position is reset.
        if(draggablePanel.transform.parent != transform.parent)
        {
            if(draggablePanel.transform.localPosition.x > 0)
            {

                Vector3 localPosition = draggablePanel.transform.localPosition;
                localPosition.x = 0;
                draggablePanel.transform.localPosition = localPosition;
                draggablePanel.ResetPosition();
            }
        }

        return true;
    }

    /// <summary>
    /// Layout-neutral state: x goes back to 0 and y and z are kept.
    /// </summary>
    public override void Genericize()
    {
        Vector3 localPosition = transform.localPosition;
        localPosition.x = 0;
        transform.localPosition = localPosition;
    }

}
