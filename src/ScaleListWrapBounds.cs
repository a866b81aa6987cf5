using UnityEngine;

/// <summary>
/// Scales the wrap bounds of a list based on another widget's size.
/// This is useful for making a modal fit a resizable list.
/// </summary>
[RequireComponent(typeof(LayoutList))]
public class ScaleListWrapBounds : ResizeEventHandler
{
	public Transform container;
	
	public Vector2 scaleOffset;
	
	public bool scaleX;
	public bool scaleY;
	
	private LayoutList layoutList;
	
	protected override void OnUpdateDraw()
	{
		if (container == null)
		{
			// The container is looked up once and then kept.
			container = GetContainer(true);
		}
		
		if (container == null)
		{
			return;
		}
		
		var pointer = container;
		var widgetBounds = UIWidgetExtender.WidgetBounds(pointer);
		
		if (layoutList == null)
		{
			layoutList = GetComponent<LayoutList>();
		}
		
		var listWrapBounds = layoutList.wrapBounds;
		
		if (scaleX)
		{
			// For example, a container 300 wide with scaleOffset.x -20 gives a wrap width of 280.
			listWrapBounds.x = (widgetBounds.extents.x * 2) + scaleOffset.x;
		}
		
		if (scaleY)
		{
			listWrapBounds.y = (widgetBounds.extents.y * 2) + scaleOffset.y;
		}
		
		layoutList.wrapBounds = listWrapBounds;
		// Marks the list so it lays out again with the new bounds.
		layoutList.MakeDirty();
	}
}
