/*
 * Scrolling list panel with one extra button. Its clicks raise onActionButtonPressed, and its
 * label and enabled state are set through this class.
 */
using UnityEngine;
using System;

public class ScrollingListPanelWithButton : ScrollingListPanel
{
    public EvleniaButton button;

    public event Action onActionButtonPressed;

    public bool isButtonEnabled
    {
        get { return button.isButtonEnabled; }
        set { button.isButtonEnabled = value; }
    }

    public void Awake()
    {
        UIEventListener.Get(button.gameObject).onClick += HandleButtonClick;
    }

    public void SetButtonText(string text)
    {
        // The label is the first UILabel found on the button or its children.
        button.GetComponentInChildren<UILabel>().text = text;
    }

    private void HandleButtonClick(GameObject button)
    {
        if (onActionButtonPressed != null)
            onActionButtonPressed();
    }
}
