using UnityEngine;
using System;

public class RotorHeaderIconPosition : MonoBehaviour 
{
    public string anchorName;
    public float offsetX;
    public float anchor3DOffsetY;
    public float anchor3DOffsetYPortraitPhone;
    public float anchor2DOffsetY;

    [Serializable]
    public enum HorizontalSide { Left, Right }
    public HorizontalSide side;

    private GameObject anchor;

    // Use LateUpdate so that we position ourselves *after* the camera has been moved in
    // its LateUpdate call.
    void LateUpdate() 
    {
        // Retrieve the anchor
        if (anchor == null) 
        {
            // Looked up by name once and cached; while it is missing, nothing is positioned.
            anchor = GameObject.Find(anchorName);
            if (anchor == null) return;
        }

        // Position our icon in 2d space directly over the anchor
        Vector3 pos = this.transform.localPosition;
        // The fixed -4 depth places the anchor point relative to the camera projection.
        Vector3 anchor3DOffsetVector = new Vector3(0, anchor3DOffsetY, -4);
        bool isOnPortraitPhone = LayoutManager.DeviceCategory == LayoutManager.DeviceSizeCategory.Phone 
            && LayoutManager.Orientation == LayoutManager.ViewMode.Portrait;
        if (isOnPortraitPhone) 
        {
            anchor3DOffsetVector.y = anchor3DOffsetYPortraitPhone;
        }
        this.transform.position = RotorCameraManager.WorldPositionToUIPosition(anchor.transform.position + anchor3DOffsetVector);

        // Set the side
        Vector3 sidePos = this.transform.localPosition;
        if (side == HorizontalSide.Left) 
        {
            // The DPWidth split puts the icon at the screen edge, with offsetX measured from
            // there.
            sidePos.x = -LayoutManager.DPWidth / 2f + offsetX;
        }
        else 
        {
            sidePos.x = LayoutManager.DPWidth / 2f + offsetX;
        }
        sidePos.y += anchor2DOffsetY;
        // Keeps the original depth so the projection does not change draw order.
        sidePos.z = pos.z;
        this.transform.localPosition = sidePos;
    }
}
