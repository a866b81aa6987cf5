using UnityEngine;

/// <summary>
/// Lists breadcrumbs for the navigation trail; a click reports the depth from the newest item.
/// </summary>
public class BreadcrumbList : ResizeEventHandler 
{
	public GameObject breadcrumbPrefab;
	public LayoutList breadcrumbList;
	public UIDraggablePanel breadcrumbPanel;
	
	public event System.Action<int> onBreadcrumbClick;
	
	/// <summary>
	/// Adds the breadcrumb.
	/// </summary>
	/// <param name='imagePath'>
	/// Image path.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='useCache'>
	/// Flag to use cache; The 'us' movie poster is always stored in the cache, thus use static cache and not dynamic (OnDemand/API) cache.
	/// </param>
	public void AddBreadcrumb(string imagePath, HardCodedEvleniaData.DetailsScreenType type, bool useCache) 
	{
		BreadcrumbListItem breadcrumb = breadcrumbList.Create<BreadcrumbListItem>(breadcrumbPrefab);;
		breadcrumbList.AddToList(breadcrumb.transform);
		
		// A missing image falls back to the default poster for the screen type.
		ImageManager.instance.RequestImage(this, imagePath, delegate(Texture2D texture) {
			if (texture == null) {
				texture = CylaNexAssets.instance.GetDefaultPosterForType(type);
			}
			
			breadcrumb.image.mainTexture = texture;
			
		}, useCache);
		
		
		UIEventListener.Get(breadcrumb.gameObject).onClick += HandleBreadcrumbClick;
	}
	
	public void RemoveBreadcrumbs(int numBreadcrumbs)
	{
		int childCount = breadcrumbList.childCount;
		
		// Removes from the end, so the newest crumbs go first; a count above childCount runs into
		// negative indices.
		for(int i = childCount - 1; i >= childCount - numBreadcrumbs; i--) {
			Transform child = breadcrumbList.GetChildAt(i);
			breadcrumbList.RemoveFromList(child);
			Destroy(child.gameObject);
		}
	}
	
	public void ClearBreadcrumbs()
	{
		RemoveBreadcrumbs(breadcrumbList.childCount);
	}
	
	private void HandleBreadcrumbClick(GameObject button) 
	{
		if(onBreadcrumbClick != null) {
			// Depth counts from the end: with 4 crumbs, clicking index 1 gives 3 and the newest
			// gives 1.
			int breadcrumbDepth = breadcrumbList.childCount - breadcrumbList.IndexOf(button.transform);
			onBreadcrumbClick(breadcrumbDepth);
		}
	}
	
	protected override void OnUpdateDraw() 
	{
		bool updated = false;
		
		// Landscape stacks crumbs vertically and portrait horizontally; only a real change
		// triggers relayout.
		if(LayoutManager.Orientation == LayoutManager.ViewMode.Landscape && breadcrumbList.axis == LayoutList.Axis.Horizontal) {
			breadcrumbList.axis = LayoutList.Axis.Vertical;
			updated = true;
		}
		else if(LayoutManager.Orientation == LayoutManager.ViewMode.Portrait && breadcrumbList.axis == LayoutList.Axis.Vertical) {
			breadcrumbList.axis = LayoutList.Axis.Horizontal;
			updated = true;
		}
		
		
		if(updated)
		{
			// Yes, we do need this line to ensure sync with new list axis.
			// Otherwise, we see list position doesn't update when rotate to portrait.
			breadcrumbList.MakeDirty();

			for(int i = 0; i < breadcrumbList.childCount; i ++) {
				Transform child = breadcrumbList.GetChildAt(i);
				Vector3 localPos = child.localPosition;
				// Children are zeroed so the list lays them out again along the new axis.
				localPos.x = 0;
				localPos.y = 0;
				child.localPosition = localPos;
			}
		}

		breadcrumbPanel.ResetPosition();
	}

	protected override bool OnUpdateLayout()
	{
		breadcrumbPanel.ResetPosition();
		// The position is reset before and after choosing the anchor so the panel settles with the
		// new relative position.
		DetermineResetPosition();
		breadcrumbPanel.ResetPosition();

		return true;
	}

	private void DetermineResetPosition()
	{
		// Scrollable lists anchor to their end, right or bottom, so the newest crumb stays
		// visible; otherwise the origin.
		if(breadcrumbList.axis == LayoutList.Axis.Horizontal && breadcrumbPanel.shouldMoveHorizontally) {
			breadcrumbPanel.relativePositionOnReset = new Vector2(1, 0);
		}
		else if(breadcrumbList.axis == LayoutList.Axis.Vertical && breadcrumbPanel.shouldMoveVertically) {
			breadcrumbPanel.relativePositionOnReset = new Vector2(0, 1);
		}
		else {
			breadcrumbPanel.relativePositionOnReset = new Vector2(0, 0);
		}
	}
}
