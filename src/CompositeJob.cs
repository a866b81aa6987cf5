/*
 * Describes one composite image: its output size, depth, formats and ordered layers. It hands
 * itself to the Compositor, which renders it and returns the finished texture through
 * OnJobComplete.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class CompositeJob : MonoBehaviour
{
	public int textureWidth;
	public int textureHeight;
	public int depth;
	public RenderTextureFormat renderTextureFormat;
	public TextureFormat resultTextureFormat;
	public List<CompositeLayer> layers = new List<CompositeLayer>();
		
	public bool createImmediately;

	public abstract void OnJobComplete(Texture2D texture);
		
	protected virtual void Start()
	{	
		if (createImmediately) {
			Create(true);
		}
	}
	
	public void Create(bool instant)
	{
		// An empty or null list is filled from the CompositeLayer components on this GameObject,
		// in component order.
		if (layers == null || layers.Count == 0) {
			layers = GetComponents<CompositeLayer>().ToList();
		}
		
		// Instant jobs render during this call; queued jobs wait for Compositor.Update, which
		// handles one per frame.
		if (instant) {
			Compositor.instance.CreateTexture(this);
		}
		else {
			Compositor.instance.QueueJob(this);
		}
	}
}
