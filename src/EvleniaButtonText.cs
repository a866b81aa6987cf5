/*
 * Sets the label text from the first entry that matches the broadcast button state.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class EvleniaButtonText : MonoBehaviour {
    [System.Serializable]
	public class StateSpriteAction {
		public EvleniaButton.ButtonState state;
		public string text;
	}

	public bool labelIsLocKey;
	public StateSpriteAction[] stateActions;

	void UpdateButtonState(EvleniaButton.ButtonState buttonState) {
		for(int i = 0; i < stateActions.Length; i++) {
			if(buttonState == stateActions[i].state) {
				// When labelIsLocKey is set, the entry's text is used as a localization key and
				// the translated string is shown.
				if(labelIsLocKey) {
					GetComponent<UILabel>().text = Localization.instance.Get(stateActions[i].text);
				} else {
					GetComponent<UILabel>().text = stateActions[i].text;
				}
				break;
			}
		}
	}
}
