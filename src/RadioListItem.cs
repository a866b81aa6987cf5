/*
 * Tints one row's background and label for its selected or deselected state. On click, it hands
 * its transform to the nearest parent RadioList, which sends SetSelected or SetDeselected to every
 * row.
 */
using UnityEngine;

public class RadioListItem : MonoBehaviour
{
	public Color selectedTextColor;
	public Color deselectedTextColor;
	
	public Color selectedBackgroundTint;
	public Color deselectedBackgroundTint;
	
	public UISprite background;
	public UILabel text;

	private RadioList radioList;
	
	void Awake()
	{
		UIEventListener.Get(gameObject).onClick += HandleClick;
	}
	
	private void SetSelected()
	{
		if (background != null)
		{
			background.color = selectedBackgroundTint;
		}

		if (text != null)
		{
			text.color = selectedTextColor;
		}
	}

	private void SetDeselected()
	{
		if (background != null)
		{
			background.color = deselectedBackgroundTint;
		}

		if (text != null)
		{
			text.color = deselectedTextColor;
		}
	}

	public void HandleClick(GameObject go)
	{
		if (radioList == null)
		{
			// The search starts at the parent object. The result is cached after the first click.
			radioList = NGUITools.FindInParents<RadioList>(transform.parent.gameObject);
		}

		radioList.selectedItem = transform;
	}
}
