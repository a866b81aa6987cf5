/*
 * Base for debug list rows: a name, a value and an event that subclasses raise with the row
 * itself.
 */
using UnityEngine;
using System;

public abstract class DebugSettingsListItem : MonoBehaviour {
	public virtual object listItemValue { get; set; }
	public virtual string listItemName { get; set; }
	public event Action<DebugSettingsListItem> onValueChanged;

	protected void NotifyValueChanged() {
		if(onValueChanged != null) {
			onValueChanged(this);
		}
	}
}
