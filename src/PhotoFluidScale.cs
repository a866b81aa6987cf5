/*
 * Sizes a UITexture to the layout area whenever the layout redraws, by fitting, filling or
 * stretching its Texture2D.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class PhotoFluidScale : ResizeEventHandler
{
    public enum ScaleType
    {
        ScaleToFit,
        ScaleToFill,
        Stretch
    }
    public ScaleType scaleType;
    
	private Vector2 GetScaleToFit(Texture2D texture)
    {
        float ratio = (float)texture.width/(float)texture.height;
        
        // A texture wider in aspect than the screen is fitted to the width, otherwise to the
        // height, so the whole image shows; e.g. 2000x1000 with DPWidth 640 on a 16:9 screen gives
        // scale 0.32.
        if(ratio > ((float)Screen.width/Screen.height))
        {
            float scale = LayoutManager.DPWidth / texture.width;
            return new Vector2(scale, scale);
        }
        else
        {
            float scale = LayoutManager.DPHeight / texture.height;
            return new Vector2(scale, scale);
        }
    }
    
	private Vector2 GetScaleToFill(Texture2D texture)
    {
        float ratio = (float)texture.width/(float)texture.height;

        // The opposite choice to ScaleToFit, so the image covers the whole area and its longer
        // side overflows.
        if(ratio > ((float)Screen.width/Screen.height))
        {
            float scale = LayoutManager.DPHeight / texture.height;
            return new Vector2(scale, scale);
        }
        else
        {
            float scale = LayoutManager.DPWidth / texture.width;
            return new Vector2(scale, scale);
        }
    }

	private Vector2 GetStretch(Texture2D texture)
    {
        float xScale = LayoutManager.DPWidth / texture.width;
        float yScale = LayoutManager.DPHeight / texture.height;
        return new Vector2(xScale, yScale);
    }


    protected override void OnUpdateDraw()
    {
        var texture = GetComponent<UITexture>().mainTexture as Texture2D;

        // Nothing happens until a Texture2D is assigned; other texture types also fail this check.
        if(texture == null)
            return;

        Vector2 scale = Vector2.one;

        if(scaleType == ScaleType.ScaleToFill)
            scale = GetScaleToFill(texture);
        else if(scaleType == ScaleType.ScaleToFit)
            scale = GetScaleToFit(texture);
        else if(scaleType == ScaleType.Stretch)
            scale = GetStretch(texture);

        // Pixel size times the factor becomes the local scale, e.g. 2000x1000 at 0.32 gives
        // 640x320.
        var totalScale = new Vector3(texture.width * scale.x, texture.height * scale.y, 1f);

        transform.localScale = totalScale;
    }
}
