/*
 * Turns string messages into C# events and converts an NGUI widget's bounds to screen coordinates.
 * NativeInput subscribes to the close, submit, next and text-changed events, and calls
 * CalculateInputScreenCoords whenever it shows or moves its native text field. Each event is
 * null-checked, so a message with no subscribers is ignored.
 */
using System;
using UnityEngine;

public class NativeInputListener : MonoBehaviour
{
	public event Action<float> onTextCursorChanged;
	public event Action<float> onKeyboardChanged;
	public event Action<string> onKeyboardClose;
	public event Action<string> onKeyboardSubmit;
	public event Action<string> onKeyboardNext;
	public event Action<string> onKeyboardTextChanged;

	public void HandleTextCursorChanged(string cursorPosY)
	{
		if (onTextCursorChanged != null)
		{
			// float.Parse throws on text that is not a number. The cursor position goes through
			// LayoutManager.ToDP, while the keyboard height below is passed on unconverted.
			onTextCursorChanged(LayoutManager.ToDP(float.Parse(cursorPosY)));
		}
	}

	public void HandleKeyboardChanged(string keyboardHeight)
	{
		if (onKeyboardChanged != null)
		{
			onKeyboardChanged(float.Parse(keyboardHeight));
		}
	}

	public void HandleKeyboardClose(string response)
	{
		if (onKeyboardClose != null)
		{
			onKeyboardClose(response);
		}
	}

	public void HandleKeyboardSubmit(string response)
	{
		if (onKeyboardSubmit != null)
		{
			onKeyboardSubmit(response);
		}
	}
	
	public void HandleKeyboardNext(string response)
	{
		if (onKeyboardNext != null)
		{
			onKeyboardNext(response);
		}
	}
	
	public void HandleInputTextChanged(string text)
	{
		if (onKeyboardTextChanged != null)
		{
			onKeyboardTextChanged(text);
		}
	}
	
	public float[] CalculateInputScreenCoords(Transform target)
	{
		var inputScreenCoords = new float[4];
		var targetCamera = UICamera.FindCameraForLayer(target.gameObject.layer);
		
		var widgetBounds = NGUIMath.CalculateRelativeWidgetBounds(targetCamera.transform, target.transform);
		
		// Moves x from a centre origin to a left-edge origin, and flips y so it counts down from
		// the top edge. Screen.width / 2 is integer division. For example, min.x -100, DPScale 2
		// and width 640 give -200 + 320 = 120.
		inputScreenCoords[0] = (widgetBounds.min.x * LayoutManager.DPScale) + (Screen.width / 2);
		inputScreenCoords[1] = (widgetBounds.max.y * LayoutManager.DPScale - (Screen.height / 2)) * -1;
		
		// This expects a width and a height rather than an x and y in the sizeDelta.x.
		inputScreenCoords[2] = (widgetBounds.extents.x * 2f) * LayoutManager.DPScale;
		inputScreenCoords[3] = (widgetBounds.extents.y * 2f) * LayoutManager.DPScale;
		
		return inputScreenCoords;
	}
}
