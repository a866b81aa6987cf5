/*
 * Checks the input's selection every frame and raises onBlur when it changes from selected to
 * unselected. OnSubmit raises onSubmit only when the label holds real text.
 */
using UnityEngine;
using System;

public class SearchField : MonoBehaviour
{
    public UILabel label;
    public UIInput input;

    public event Action onSubmit;
    public event Action onBlur;

    private bool isInputSelected;

    private void Awake()
    {
        isInputSelected = input.selected;
    }

    private void Update()
    {
        if (input.selected != isInputSelected)
        {
            if (!input.selected && onBlur != null)
            {
                onBlur();
            }

            isInputSelected = input.selected;
        }
    }

    void OnSubmit()
    {
        // Empty text, or text equal to the input's default placeholder, is not submitted.
        if (string.IsNullOrEmpty(label.text) || label.text == input.defaultText)
        {
            return;
        }

        if (onSubmit != null)
        {
            onSubmit();
        }
    }
}
