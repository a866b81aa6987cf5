/*
 * Tracks a button's enabled, active and pressed flags and broadcasts the resulting ButtonState to
 * this object and its children. The EvleniaButton* components receive that broadcast through
 * UpdateButtonState and change their look.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class EvleniaButton : MonoBehaviour {
	public enum ButtonState
	{
		Normal,
		Pressed,
		Active,
		Disabled
	}

	private bool initialized = false;
	private bool isPressed = false;
	private bool _isButtonActive = false;
	private bool _isButtonEnabled = true;

	public bool isButtonActive
	{
		get
		{
			return _isButtonActive;
		}
		set
		{
			if(initialized && _isButtonActive == value) {
				return;
			}

			_isButtonActive = value;
			// Each change is pushed to every listener at once, together with the full combined
			// state.
			BroadcastMessage("UpdateButtonState", GetState(), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public bool isButtonEnabled
	{
		get
		{
			return _isButtonEnabled;
		}
		set
		{
			if(initialized && _isButtonEnabled == value) {
				return;
			}

			_isButtonEnabled = value;
			BroadcastMessage("UpdateButtonState", GetState(), SendMessageOptions.DontRequireReceiver);
		}
	}

	void Start() {
		// The very first time we need to invoke all listeners to set initial button state
		if(!initialized) {
			BroadcastMessage("UpdateButtonState", GetState(), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Called by the UI system on press and on release.
	/// </summary>
	void OnPress(bool isPressed)
	{
		this.isPressed = isPressed;
		BroadcastMessage("UpdateButtonState", GetState(), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The priority is Disabled, then Pressed, then Active, then Normal. For example, a disabled
	/// button that is also pressed reports Disabled.
	/// </summary>
	public ButtonState GetState()
	{
		ButtonState state;
		if(!isButtonEnabled) {
			state = ButtonState.Disabled;
		} else if(isPressed) {
			state = ButtonState.Pressed;
		} else if(isButtonActive) {
			state = ButtonState.Active;
		} else {
			state = ButtonState.Normal;
		}
		return state;
	}
}
