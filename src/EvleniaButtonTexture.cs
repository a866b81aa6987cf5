/*
 * Swaps the texture to the first entry that matches the broadcast button state. A state with no
 * entry keeps the current texture.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class EvleniaButtonTexture : MonoBehaviour {
	[System.Serializable]
	public class StateTextureAction {
		public EvleniaButton.ButtonState state;
		public Texture2D texture2D;
	}
	public StateTextureAction[] stateActions;

	void UpdateButtonState(EvleniaButton.ButtonState buttonState) {
		for(int i = 0; i < stateActions.Length; i++) {
			if(buttonState == stateActions[i].state) {
				GetComponent<UITexture>().mainTexture = stateActions[i].texture2D;
				break;
			}
		}
	}
}
