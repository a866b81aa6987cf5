/*
 * A debug list row whose name is its label text; it carries no value and reports every click as a
 * change.
 */
using UnityEngine;

public class DebugSettingsButton : DebugSettingsListItem {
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

	void OnClick() {
		NotifyValueChanged();
	}
}
