/*
 * Sets the widget's alpha from the first entry whose state matches the broadcast button state. A
 * state with no entry leaves the alpha unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class EvleniaButtonAlpha : MonoBehaviour {
	[System.Serializable]
	public class StateAlphaAction {
		public EvleniaButton.ButtonState state;
		public float alpha;
	}
	public StateAlphaAction[] stateActions;

	void UpdateButtonState(EvleniaButton.ButtonState buttonState) {
		for(int i = 0; i < stateActions.Length; i++) {
			if(buttonState == stateActions[i].state) {
				GetComponent<UIWidget>().alpha = stateActions[i].alpha;
				break;
			}
		}
	}
}
