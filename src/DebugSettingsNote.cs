/*
 * A read-only debug list row that shows text; it ignores values and never reports changes.
 */
using UnityEngine;

public class DebugSettingsNote : DebugSettingsListItem {
	public UILabel label;

	public override string listItemName {
		get {
			return label.text;
		}
		set {
			label.text = value;
		}
	}

	public override object listItemValue {
		get {
			return null;
		}
		set {
			return;
		}
	}
}
