/*
 * Draws a texture layer by pointing the Compositor's shared GUITexture at this texture with a
 * halved pixel inset, and clears it after rendering.
 */
using UnityEngine;

public class CompositeTextureLayer : CompositeLayer
{
	public Texture2D texture;
	public Rect pixelInset;
	public bool releaseAssetAfterComposite;
	
	public override void Prerender ()
	{
		Compositor compositor = Compositor.instance;
		
		compositor.compGuiText.gameObject.SetActive(false);
		compositor.compGuiTexture.gameObject.SetActive(isEnabled);
		
		compositor.compGuiTexture.texture = texture;
		
		// Example: an inset of (0, 0, 512, 256) becomes (0, 0, 256, 128), matching the half-size
		// render texture.
		var divisor = 2f;
		var realPixelInset = pixelInset;
		// pixelInset appears to be set based on a 2:1 resolution and will produce
		// images that are smaller than intended
		realPixelInset.x = pixelInset.x / divisor;
		realPixelInset.y = pixelInset.y / divisor;
		realPixelInset.width = pixelInset.width / divisor;
		realPixelInset.height = pixelInset.height / divisor;
		
		compositor.compGuiTexture.pixelInset = realPixelInset;
	}
	
	public override void Postrender ()
	{
		Compositor compositor = Compositor.instance;
		compositor.compGuiTexture.texture = null;
		
		// Dropping the layer's reference leaves the texture free for Resources.UnloadUnusedAssets
		// to reclaim.
		if (releaseAssetAfterComposite) {
			texture = null;
		}
	}
}
