/*
 * Swaps a title label for an editable input and back again. Leaving edit mode, either by
 * submitting or by deselecting the input, writes the typed text to the label. onTitleInputChange
 * is raised only when the label's text actually changed.
 */
using UnityEngine;
using System;

public class EntityTitleEditor : MonoBehaviour 
{
	public UIInput titleInput;
	
	public UISprite editFieldBackground;
	
	/// <summary>
	/// Must be assigned before SetEditMode runs, since it is not serialized; it is shown again on
	/// destroy when assigned.
	/// </summary>
	[NonSerialized] public UILabel originalTitleField;
	
	public event Action<string> onTitleInputChange;
	
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(titleInput.gameObject).onSelect += new UIEventListener.BoolDelegate(HandleTitleInputSelectChanged);
	}
			
	void OnDestroy() {
		if(originalTitleField != null)
			originalTitleField.gameObject.SetActive(true);
	}
			
	public void SetEditMode(bool isEditMode)
	{
		if(originalTitleField == null)
		{
			Debug.Log("Please pass in a reference to the original title field so that we can show/hide it.");
			return;
		}	
	
		if(isEditMode)
		{	
			titleInput.text = originalTitleField.text;
		}
		else
		{
			string originalText = originalTitleField.text;
			// Blank or whitespace-only input is discarded: with label "Foo" and input "  ", the
			// input is reset to "Foo" and no event fires, while input "Bar" sets the label to
			// "Bar" and raises the event with "Bar".
			if(string.IsNullOrEmpty(titleInput.text.Trim())) {
				titleInput.text = originalTitleField.text;				
			} else {
				originalTitleField.text = titleInput.text;
			}
			
			if(originalText!=originalTitleField.text && onTitleInputChange!=null) onTitleInputChange(originalTitleField.text);
		}
		
		titleInput.gameObject.SetActive(isEditMode);
		editFieldBackground.gameObject.SetActive(isEditMode);
		titleInput.label.gameObject.SetActive(isEditMode);
		originalTitleField.gameObject.SetActive(!isEditMode);
	}
	
	public void onTitleInputSubmit(string response) {
		SetEditMode(false);
	}
	
	void HandleTitleInputSelectChanged(GameObject go, bool isSelected) {
		if(!isSelected) SetEditMode(false);
	}
}
