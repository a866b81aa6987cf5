using UnityEngine;

/// <summary>
/// This class can replace RoundedList, but should only be used if the child item of a LayoutList is
/// defined by a unique prefab. This class directly updates the children of a prefab based on whether
/// it's single, top, middle or bottom button. That is not possible with a classic list of images.
/// </summary>
[RequireComponent(typeof(LayoutList))]
public class RoundedList2 : ResizeEventHandler
{
	public enum ButtonType
	{
		Single,
		Top,
		Middle,
		Bottom
	}
	
	private LayoutList layoutList;
	
	protected override void OnUpdateDraw()
	{
		UpdateListItemBackgrounds();
	}
	
	/// <summary>
	/// Same positional rule as RoundedList. 1 child is Single, and otherwise the first is Top, the
	/// last is Bottom and the rest are Middle.
	/// </summary>
	public void UpdateListItemBackgrounds()
	{
		if (layoutList == null)
		{
			layoutList = GetComponent<LayoutList>();
		}
		
		var numberOfButtons = layoutList.childCount;

		if (numberOfButtons == 0)
		{
			return;
		}
		
		if (numberOfButtons == 1)
		{
			SetButtonType(layoutList.GetChildAt(0), ButtonType.Single);
		}
		else
		{
			// Set the state of each prefab button based on the button type.
			for (int i = 0; i < numberOfButtons; i++)
			{
				if (i == 0)
				{
					SetButtonType(layoutList.GetChildAt(i), ButtonType.Top);
				}
				else if (i == numberOfButtons - 1)
				{
					SetButtonType(layoutList.GetChildAt(i), ButtonType.Bottom);
				}
				else
				{
					SetButtonType(layoutList.GetChildAt(i), ButtonType.Middle);
				}
			}
		}
	}

	private void SetButtonType(Transform child, ButtonType buttonType)
	{
		// We defined a unique component for prefab button, so we can determine in there what each
		// child should display when we set it's button type.
		var roundedList2Item = child.GetComponent<RoundedList2Item>();
		roundedList2Item.SetButtonType(buttonType);
	}
}
