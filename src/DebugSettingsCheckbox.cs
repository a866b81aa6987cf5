/*
 * A debug list row whose value is its button's on/off state; each click flips that state, then
 * reports the change.
 */
using UnityEngine;

public class DebugSettingsCheckbox : DebugSettingsListItem {
	public UILabel label;
	public EvleniaButton evleniaButton;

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
			return evleniaButton.isButtonActive;
		}
		set {
			// The initial value must be a boxed bool; null or another type throws here.
			evleniaButton.isButtonActive = (bool)value;
		}
	}

	private void OnClick() {
		evleniaButton.isButtonActive = !evleniaButton.isButtonActive;
		NotifyValueChanged();
	}
}
