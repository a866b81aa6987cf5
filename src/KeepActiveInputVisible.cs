/*
 * Scrolls a draggable panel so the input being edited is not covered by the on-screen keyboard.
 * Awake finds the NativeInputListener on the object tagged "Scene Scripts" and subscribes to its
 * events, and OnDestroy unsubscribes. Cursor moves store the cursor Y and scroll at once, and
 * layout passes run the same check.
 */
using UnityEngine;

[RequireComponent (typeof (UIDraggablePanel))]
public class KeepActiveInputVisible : ResizeEventHandler
{
	private NativeInputListener nativeInputListener;
	private UIDraggablePanel dragPanel;

	/// <summary>
	/// Cursor Y from the native listener; stays -1 until the first cursor event.
	/// </summary>
	private float lastKnownLinePosition = -1;

	void Awake()
	{
		nativeInputListener = GameObject.FindWithTag ("Scene Scripts").GetComponent<NativeInputListener> ();
		nativeInputListener.onKeyboardChanged += HandleKeyboardHeightChanged;
		nativeInputListener.onTextCursorChanged += HandleTextCursorChanged;
		dragPanel = GetComponent<UIDraggablePanel>();
	}

	void OnDestroy()
	{
		nativeInputListener.onKeyboardChanged -= HandleKeyboardHeightChanged;
		nativeInputListener.onTextCursorChanged -= HandleTextCursorChanged;
	}

	protected override void Update ()
	{
		base.Update ();
	}

	protected override bool OnUpdateLayout ()
	{
		MoveScrollPanelToKeepCursorVisible();

		return true;
	}

	/// <summary>
	/// If the active input would be blocked by the keyboard, scroll down to fix it.
	/// </summary>
	public void MoveScrollPanelToKeepCursorVisible() {
		if (LayoutManager.KeyboardDPHeight == 0) { return; }

		NativeInput activeInput = GetActiveInput();
		if (activeInput == null) { return; }

		Vector4 clipPane = dragPanel.panel.clipRange;
		Bounds inputBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, activeInput.transform);
		float clipPaneCenterOffset = clipPane.w * 0.5f;

		// if active input is underneath keyboard, push up
		int bottomLinePos = Mathf.RoundToInt(inputBounds.max.y - lastKnownLinePosition - 10);
		if (bottomLinePos < Mathf.RoundToInt(clipPane.y - clipPaneCenterOffset))
        { 
			Vector3 dragPos = dragPanel.transform.localPosition;
			dragPos.y = ((clipPane.w) + inputBounds.max.y - lastKnownLinePosition - 10) * -1;

			dragPanel.ResetPosition();
			dragPanel.MoveRelative(new Vector3(0, dragPos.y, 0));
		}
	}


	private NativeInput GetActiveInput() {
		// Checks if any NGUI NativeInput is editing
		NativeInput[] inputs = gameObject.GetComponentsInChildren<NativeInput>();
		for (int i = 0; i < inputs.Length; i++) {
			if (inputs[i].isEditing) {
				return inputs[i];
			}
		}

		return null;
	}

	private void HandleKeyboardHeightChanged(float keyboardHeight)
	{
	}

	private void HandleTextCursorChanged(float cursorPosY) {
		lastKnownLinePosition = cursorPosY;
		MoveScrollPanelToKeepCursorVisible();
	}
}
