/*
 * Tints the widget with the color of the first entry that matches the broadcast button state. A
 * new entry defaults to white.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class EvleniaButtonTint : MonoBehaviour {
    [System.Serializable]
	public class StateTintAction {
		public EvleniaButton.ButtonState state;
		public Color color = Color.white;
	}
	public StateTintAction[] stateActions;
	
	void UpdateButtonState(EvleniaButton.ButtonState buttonState) {
		for(int i = 0; i < stateActions.Length; i++) {
			if(buttonState == stateActions[i].state) {
                GetComponent<UIWidget>().color = stateActions[i].color;
				break;
			}
		}
	}
}
