/*
 * Turns a list of item descriptions into rows under a layout list. Each row's prefab is picked by
 * type from an inspector-filled table. Every row's change event is forwarded as one onItemChanged
 * event with the row's name and current value, so listeners tell rows apart by name only.
 */
using UnityEngine;
using System;

public class DebugSettingsScreen : MonoBehaviour {
	public enum ListItemType {
		Button,
		InputField,
		Checkbox,
		Note,
	}

    [Serializable]
	public class ListItemPrefab {
		public ListItemType type;
		public GameObject prefab;
	}

	public struct DebugListItem {
		public ListItemType listItemType;
		public string name;
		public object initialValue;
	}

	public LayoutList listItemParent;
	public ListItemPrefab[] listItemTypes;
	public EvleniaButton closeButton;
	public EvleniaButton backButton;

	public event Action<string /*itemName*/, object /*itemValue*/> onItemChanged;

	public void Initialize(params DebugListItem[] listItems) {
		for(int i = 0; i < listItems.Length; i++) {
			DebugListItem listItem = listItems[i];
			var newListItem = listItemParent.Create<DebugSettingsListItem>(GetPrefabForListItemType(listItem.listItemType));
			// Name is set before value. Rows are added in array order.
			newListItem.listItemName = listItem.name;
			newListItem.listItemValue = listItem.initialValue;
			newListItem.onValueChanged += HandleListItemValueChanged;
			listItemParent.AddToList(newListItem.transform);
		}
	}
	
	private void HandleListItemValueChanged(DebugSettingsListItem listItem) {
		if(onItemChanged == null) {
			return;
		}
		
		onItemChanged(listItem.listItemName, listItem.listItemValue);
	}

	/// <summary>
	/// Returns the first table entry whose type matches, so later duplicates are ignored; a type
	/// with no entry gives null.
	/// </summary>
	private GameObject GetPrefabForListItemType(ListItemType type) {
		for(int i = 0; i < listItemTypes.Length; i++) {
			if(listItemTypes[i].type == type) {
				return listItemTypes[i].prefab;
			}
		}
		return null;
	}
}
