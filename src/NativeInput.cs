using System;
using UnityEngine;


/// <summary>
/// Keeps a native text field over the label of an NGUI input while editing. The NGUI input stays
/// disabled and only holds the text and the field settings.
/// </summary>
[RequireComponent(typeof(UIInput))]
public class NativeInput : MonoBehaviour
{
	public enum InputTextAlignment
	{
		Left,
		Center,
		Right
	}
	
	public SubmitAction submitAction = SubmitAction.Done;
	public SoftKeyboardType softKeyboardType;
	public CapitalizationType capitalizationType = CapitalizationType.None;
	
	// The NGUI Components that will be listened to and manipulated.
	private UIInput input;
	private UILabel label;
	private BoxCollider boxCollider;
	
	private ModalDialogController modalDialog;
	
	private NativeInputListener nativeInputListener;

	private Vector3 lastKnownPos;
	
	// Cached Components used to set states for default input.
	private Color nativeInputColor;
	
	public bool isEditing { get; private set; }

	
	void Awake()
	{
		// Needs an object tagged "Scene Scripts" that carries both ModalDialogController and
		// NativeInputListener. Without it FindWithTag returns null and Awake throws.
		modalDialog = GameObject.FindWithTag("Scene Scripts").GetComponent<ModalDialogController>();
		
		input = GetComponent<UIInput>();
		label = input.label;
		
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		
		boxCollider = GetComponent<BoxCollider>();
		
		nativeInputListener = GameObject.FindWithTag("Scene Scripts").GetComponent<NativeInputListener>();
		// Every subscription here has a matching removal in OnDestroy. Without it the listener
		// would keep calling into a destroyed component.
		nativeInputListener.onKeyboardClose += HandleKeyboardClose;
		nativeInputListener.onKeyboardSubmit += HandleKeyboardSubmit;
		// Next is handled exactly like submit, so it also ends editing and sends the submit
		// message.
		nativeInputListener.onKeyboardNext += HandleKeyboardSubmit;
		nativeInputListener.onKeyboardTextChanged += HandleKeyboardTextChanged;
		
		// We disable the inspector input to set the state. 
		input.enabled = false;
		// The active colour is kept for the native field, and NGUI's copy is set to the label
		// colour so selection doesn't recolour the label. The empty caret stops NGUI drawing its
		// own cursor.
		nativeInputColor = input.activeColor;
		input.activeColor = label.color;
		input.caratChar = string.Empty;
	}

	void OnDestroy()
	{
		nativeInputListener.onKeyboardClose -= HandleKeyboardClose;
		nativeInputListener.onKeyboardSubmit -= HandleKeyboardSubmit;
		nativeInputListener.onKeyboardNext -= HandleKeyboardSubmit;
		nativeInputListener.onKeyboardTextChanged -= HandleKeyboardTextChanged;
	}
	

	void LateUpdate()
	{
		// If we are currently editing and our transform has moved, we move the native input
		// box to line up with the label. We do it this way instead of animating due to NGUI
		// issues with animating UIGrids.
		if ((isEditing) && (lastKnownPos != transform.position))
		{
			lastKnownPos = transform.position;
			MoveTextFieldIOS();
		}
	}
	
	void OnClick()
	{
		// We don't display the keyboard in the editor.
		if (Application.isEditor)
		{
			return;
		}
		
		if (!isEditing)
		{
			// The keyboard is never opened while a modal dialog is showing.
			if (modalDialog == null || (modalDialog != null && !modalDialog.isDialogVisible))
			{
				// isEditing must be set before the field is shown, because
				// UpdateNGUILabelVisibility reads it to hide a non-empty label.
				isEditing = true;

				ShowTextFieldIOS();
			}
		}
	}
	

	void OnSelect(bool isSelected)
	{
		if (!isSelected)
		{
			return;
		}
		
		// iOS 7.0 introduced and Apple required support for left and right edge swipes.
		// This puts the UIInput in an odd state causing NativeInput to occassionally cease
		// to function, because the UIInput thinks it's already selected even though it's not.
		// Using Invoke here because deselecting and reselecting inside OnSelect causes crashes.
		Invoke("OnClick", 0.05f);
	}

	void ShowTextFieldAndroid()
	{
		// Android shows no native field here. It only blocks further clicks and updates the label.
		boxCollider.enabled = false;
		lastKnownPos = transform.position;
		UpdateNGUILabelVisibility();
	}
	
	void ShowTextFieldIOS()
	{
		var dpi = Screen.dpi;
		var inputScreenCoords = nativeInputListener.CalculateInputScreenCoords(label.transform);

		// The argument order must match the native side. The enums are sent as their int values,
		// so reordering enum members changes what native code receives.
		NativeBinding
			.showTextField(input.text,
						   inputScreenCoords[0],
						   inputScreenCoords[1],
						   Convert.ToInt32(inputScreenCoords[2]),
						   Convert.ToInt32(inputScreenCoords[3]),
						   dpi,
						   (int) ConvertGlyphToFontType(label.name),
			               EvleniaDataUtils.ColorToHex(nativeInputColor),
						   label.transform.localScale.y,
						   input.maxChars,
						   label.maxLineCount,
						   (int) submitAction,
						   (int) softKeyboardType,
						   (int) capitalizationType,
						   input.autoCorrect,
						   input.isPassword,
						   (int)ConvertPivotToAligntment(label.pivot));

		// The collider is off so taps can't reach OnClick again while editing. HandleKeyboardHide
		// turns it back on.
		boxCollider.enabled = false;
		lastKnownPos = transform.position;
		UpdateNGUILabelVisibility();
	}
	
	void MoveTextFieldAndroid()
	{
	}
	
	void MoveTextFieldIOS()
	{
		// There can be issues with eigther the text field or label being seen after
		// moving, due to this sometimes just being displayed when moving the above.
		label.gameObject.SetActive(true);
		
		// Calculate the coords for the new text field.
		var inputScreenCoords = nativeInputListener.CalculateInputScreenCoords(label.transform);

		NativeBinding.moveTextField(inputScreenCoords[0],
									inputScreenCoords[1],
									Convert.ToInt32(inputScreenCoords[2]),
									Convert.ToInt32(inputScreenCoords[3]));
		
		UpdateNGUILabelVisibility();
	}
	
	void HandleKeyboardClose(string response)
	{
		// Every NativeInput in the scene receives every keyboard event, so only the one that is
		// editing reacts.
		if (!isEditing)
		{
			return;
		}

		HandleKeyboardHide(response);
	}

	void HandleKeyboardSubmit(string response)
	{
		if (!isEditing)
		{
			return;
		}

		HandleKeyboardHide(response);

		// Sent after the hide, so the receiver already sees the response in input.text and
		// isEditing as false.
		input.eventReceiver.SendMessage(input.functionName, response, SendMessageOptions.DontRequireReceiver);
	}
	
	void HandleKeyboardTextChanged(string obj)
	{
		if (!isEditing)
		{
			return;
		}

		input.text = obj;

		SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
		SendMessage("OnInput", obj, SendMessageOptions.DontRequireReceiver);

		UpdateNGUILabelVisibility();
	}

	void HandleKeyboardHide(string response)
	{
		input.selected = false;

		isEditing = false;
		boxCollider.enabled = true;
		input.text = response;
		UpdateNGUILabelVisibility();
	}
	
	private InputTextAlignment ConvertPivotToAligntment(UIWidget.Pivot pivot)
	{
		if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.BottomLeft)
		{
			return InputTextAlignment.Left;
		}
		else if (pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.Bottom)
		{
			return InputTextAlignment.Center;
		}
		
		// Otherwise assume right.
		return InputTextAlignment.Right;
	}
	
	private NativeInputType ConvertGlyphToFontType(string labelName)
	{
		// The font is chosen by the label GameObject's name, so renaming the label changes the
		// native font.
		switch (labelName)
		{
		case "Header Title":
			return NativeInputType.ChannelTitle;

		case "Search Field Label":
			return NativeInputType.SearchField;

		default:
			return NativeInputType.Default;
		}
	}
	
	
	private void UpdateNGUILabelVisibility()
	{
		// The NGUI input label needs to be visible so that we can get its position.
		label.gameObject.SetActive(!isEditing || input.text.Length == 0);
		
		// Masking only applies when not editing and the text is not empty. While editing, the
		// native field shows the text.
		label.password = (input.isPassword && input.text.Length > 0 && !isEditing) ? true : false;
	}

	/// <summary>
	/// These values are sent to native code as ints, so keep the member order.
	/// </summary>
	[System.Serializable]
	public enum SoftKeyboardType
	{
		NormalText,
		EmailAddress
	}

	[System.Serializable]
	public enum SubmitAction
	{
		Done,
		Go,
		Next,
		Search,
		Send,
		Return
	}
	
	public enum CapitalizationType
	{
		None,
		FirstLetterOfSentence,
		FirstLetterOfWord
	}

	public enum NativeInputType
	{
		Default,
		ChannelTitle,
		SearchField
	}
}
