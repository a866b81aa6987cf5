/*
 * A debug list row that wraps a text input. It reports a change only when focus leaves the field
 * and the text differs from what it held when focus arrived, so typing alone raises nothing.
 */
using UnityEngine;

public class DebugSettingsInput : DebugSettingsListItem {
	public UIInput input;
	public UILabel titleLabel;

	public override string listItemName {
		get {
			return titleLabel.text;
		}
		set {
			titleLabel.text = value;
		}
	}

	public override object listItemValue {
		get {
			return input.text;
		}
		set {
			input.text = (string)value;
		}
	}

	private string valueOnFocus;

	private void OnSelect(bool isSelected) {
		if(isSelected) {
			valueOnFocus = input.text;
		}
		else {
			if(input.text != valueOnFocus) {
				NotifyValueChanged();
			}
		}
	}
}
