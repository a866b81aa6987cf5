using UnityEngine;

/// <summary>
/// This class is now highly deprecated and RoundedList2 should be used instead.
/// 
/// === Deprecation Reason ===
/// Using actual child image widgets leads to unpredictable results when setting dataProvider.
/// The asset will attempt to clone the progenitor and then set the dataprovider immediately, but this
/// leads to weird results because the progenitor will have a different spriteType in edit mode than what
/// the dataProvider sets it to.
/// 
/// RoundedList2 is a better solution because it deals with this wih child prefabs instead of images specifically
/// allowing RoundedList2 to adjust its layout after all the children have had their dataProvider's set.
/// </summary>
[RequireComponent(typeof(LayoutList))]
public class RoundedList : ResizeEventHandler
{
	public string topListItemBackground;
	public string middleListItemBackground;
	public string bottomListItemBackgroud;
	public string singleListItemBackground;
	
	public string backgroundSpriteName;
	
	private LayoutList layoutList;
	
	protected override void OnUpdateDraw()
	{
		UpdateListItemBackgrounds();
	}
	
	/// <summary>
	/// Sets backgrounds by position. 3 children give top, middle, bottom; 2 give top, bottom; 1
	/// gets the single background; 0 does nothing.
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
			SetButtonBackground(layoutList.GetChildAt(0), singleListItemBackground);
		}
		else
		{
			// Set the background of buttons.
			for (int i = 0; i < numberOfButtons; i++)
			{
				if (i == 0)
				{
					SetButtonBackground(layoutList.GetChildAt(i), topListItemBackground);
				}
				else if (i == numberOfButtons - 1)
				{
					SetButtonBackground(layoutList.GetChildAt(i), bottomListItemBackgroud);
				}
				else
				{
					SetButtonBackground(layoutList.GetChildAt(i), middleListItemBackground);
				}
			}
		}
	}

	private void SetButtonBackground(Transform child, string backgroundSpriteType)
	{
		// Each child is looked up by the backgroundSpriteName child, and children without it are
		// skipped. MakePixelPerfect resizes each one to its new sprite.
		var widgetChild = child.FindChild(backgroundSpriteName);
		
		if (widgetChild != null)
		{
			var sprite = widgetChild.GetComponent<UISprite>();
			sprite.spriteName = backgroundSpriteType;
			sprite.MakePixelPerfect();
		}
	}
}
