/*
 * A UIInput whose isChecked is the checkmark's active state, cleared in Awake. It relays
 * OnInputChanged messages as the InputChanged event.
 */
using System;
using UnityEngine;

public class RegistrationInput : UIInput
{
	public event Action InputChanged;
	
	public UISprite checkmark;
	
	void Awake()
	{
		isChecked = false;
	}
	
	public bool isChecked
	{
		get { return checkmark.gameObject.activeSelf; }
		set { checkmark.gameObject.SetActive(value); }
	}

	void OnInputChanged()
	{
		if (InputChanged != null)
		{
			InputChanged();
		}
	}
}
