using UnityEngine;

/// <summary>
/// Implements radio-list like behavior to a layout list.
/// This was created to be an efficient way to create a list where the child
/// prefabs have heavy logic applied. As a list grows the number of clicks and updates
/// to all buttons becomes expensive.
/// 
/// By having a central list of buttons we can reduce the logic that needs to
/// be applied securely and efficiently since everything is handled in one script.
/// </summary>
[RequireComponent(typeof(LayoutList))]
public class RadioList : MonoBehaviour
{
	private LayoutList layoutList;
	/// <summary>
	/// -1 means nothing is selected.
	/// </summary>
	private int _selectedIndex = -1;
	
	public int selectedIndex
	{
		get
		{
			return _selectedIndex;
		}
		set
		{
			if (layoutList == null)
			{
				layoutList = GetComponent<LayoutList>();
			}
			
			// Make sure that the value is within our range.
			if (value < 0 || value > (layoutList.childCount - 1))
			{
				value = -1;
			}

			_selectedIndex = value;
			UpdateButtonStates();
		}
	}

	public Transform selectedItem
	{
		get
		{
			if (layoutList == null)
			{
				layoutList = GetComponent<LayoutList>();
			}

			if (_selectedIndex == -1 || _selectedIndex > (layoutList.childCount - 1))
			{
				return null;
			}

			return layoutList.GetChildAt(_selectedIndex);
		}
		set
		{
			if (layoutList == null)
			{
				layoutList = GetComponent<LayoutList>();
			}

			if (value == null)
			{
				_selectedIndex = -1;
			}
			else
			{
				var selectedTransform = value;
				_selectedIndex = -1;

				// If the transform isn't a child of the list, the index stays -1 and the selection
				// is cleared.
				for (int i = 0; i < layoutList.childCount; i++)
				{
					if (layoutList.GetChildAt(i) == selectedTransform)
					{
						_selectedIndex = i;
					}
				}
			}

			UpdateButtonStates();
		}
	}
	
	void Awake()
	{
		layoutList = GetComponent<LayoutList>();
	}
	
	public void UpdateButtonStates()
	{
		for (int i = 0; i < layoutList.childCount; i++)
		{
			var buttonMessage = i == _selectedIndex ? "SetSelected" : "SetDeselected";
			// RequireReceiver means every child needs SetSelected and SetDeselected methods, such
			// as those on RadioListItem. Otherwise Unity logs an error.
			layoutList.GetChildAt(i).SendMessage(buttonMessage, SendMessageOptions.RequireReceiver);
		}
	}
}
