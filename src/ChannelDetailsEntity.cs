using UnityEngine;

public class ChannelDetailsEntity : ResizeEventHandler
{
    public UILabel label;
    public UITexture poster;
    public UISprite topPadding;
    public UITexture selectButton;
    public UISprite selectionBorder;

    private LayoutChannelEntities parent;

    private float posterRatio = -1;

    /// <summary>
    /// Sizes the poster to the parent grid's cell width. Without a LayoutChannelEntities parent it
    /// falls back to 125.
    /// </summary>
    protected override void OnUpdateDraw()
    {
        if (parent == null) {
            parent = transform.parent.GetComponent<LayoutChannelEntities>();
        }

        // ratio of width to height
        // get poster aspect ratio from the prefab base scale
        if (posterRatio == -1 || posterRatio == 0) {
            // The ratio is read once, before this method overwrites the scale. For example, a 100
            // x 150 prefab gives 0.667, so width 120 gives height 180.
            posterRatio = poster.transform.localScale.x / poster.transform.localScale.y;
        }
        
        // Budget the width / height based on the cell width
        var posterWidth = 125f;
        if (parent != null) {
            posterWidth = parent.childWidth;
        }
        
        var localScale = poster.transform.localScale;
        localScale.x = posterWidth;
        localScale.y = posterWidth / posterRatio;
        poster.transform.localScale = localScale;
    }
}
