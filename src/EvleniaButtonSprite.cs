/*
 * Swaps the sprite name to the first entry that matches the broadcast button state. A state with
 * no entry keeps the current sprite.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class EvleniaButtonSprite : MonoBehaviour {
	[System.Serializable]
	public class StateSpriteAction {
		public EvleniaButton.ButtonState state;
		public string spriteName;
	}
	public StateSpriteAction[] stateActions;

	void UpdateButtonState(EvleniaButton.ButtonState buttonState) {
		for(int i = 0; i < stateActions.Length; i++) {
			if(buttonState == stateActions[i].state) {
				GetComponent<UISprite>().spriteName = stateActions[i].spriteName;
				break;
			}
		}
	}
}
