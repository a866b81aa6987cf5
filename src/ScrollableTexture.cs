using UnityEngine;


/// <summary>
/// Attach this to a UITexture layoutInitialized of a widget to have the rendered
/// texture only get the texture when it becomes visible within a draggable panel.
/// </summary>
[RequireComponent(typeof(UITexture))]
public class ScrollableTexture : ResizeEventHandler
{
	private UITexture texture;

	private UIDraggablePanel draggablePanel;
	
	private string imagePath;
	
	private Texture2D defaultPoster;

	private bool useCache;

	private bool doLoadCheck;
	
	private float cachedPanelX;

	protected override void Start()
	{
		base.Start();
		texture = GetComponent<UITexture>();
		// Needs a UIDraggablePanel ancestor, which Update reads every frame.
		draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	protected override void Update()
	{
		base.Update();

		// This pattern of coding is similar to using Unity's animate in editor.
		// If this components isDirty value has a delta change, we mark the component dirty.
		// This allow the component and components that are in between this one and whatever else
		// it's dependent on to be notified when this components editor values change.
		if (cachedPanelX != draggablePanel.transform.position.x)
		{
			cachedPanelX = draggablePanel.transform.position.x;
			doLoadCheck = true;
		}

		// If we don't check is playing, this code will be called in the update
		// of the editor and anything that makes it dirty, leading to all the textures
		// constantly querying the image manager for their image.
		if (doLoadCheck && Application.isPlaying)
		{
			var clipRange = draggablePanel.panel.clipRange;
			var widgetBounds = NGUIMath.CalculateRelativeWidgetBounds(draggablePanel.transform, transform);
			
			// Check whether the clipPanel leftmost side is passed the texture mins.
			// This is an optimization that means basically that something is geting close and barely
			// visible to the right side of the clip panel on the x axis. If you wanted this to determine
			// top and bottom you would need to change the logic.
			var halfWidth = clipRange.z * 0.5f;
			
			// With the clip centre at 0 and width 400, the right edge is 200. A texture whose
			// min.x is 150 loads, and one at 250 waits.
			if (clipRange.x + halfWidth > widgetBounds.min.x)
			{
				// Stops further Update calls while the request is pending.
				base.enabled = false;
	
				ImageManager.instance.RequestImage(this, imagePath, (Texture2D t) =>
				{
					if (t == null)
					{
						t = defaultPoster;
					}

					texture.mainTexture = t;

					// Replaces the script in between images.
					// Fulfills the load once only contract.
					Destroy(this);
				}, useCache);
			}

			// We perform the check and then turn off additional load checks until marked dirty again from the editors animate.
			doLoadCheck = false;
		}
	}
	
	protected override void OnUpdateDraw()
	{
		// Force a load check in edit mode.
		doLoadCheck = true;
	}
	
	/// <summary>
	/// Sets what to load, and triggers a visibility check on the next Update.
	/// </summary>
	public void RequestImageWhenInView(string imagePath, Texture2D defaultPoster, bool useCache)
	{
		doLoadCheck = true;
		this.imagePath = imagePath;
		this.defaultPoster = defaultPoster;
		this.useCache = useCache;
	}
}
