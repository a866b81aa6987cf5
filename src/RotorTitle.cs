/*
 * Lays out a rotor title, a description and an optional button. SetText assigns all three texts
 * and calls MakeDirty, and OnUpdateDraw then recomputes the layout: with no description the title
 * gets two lines at y 0, otherwise one line raised to y 10. A non-empty button label shows the
 * button, shifts both labels left by half its width and narrows them by its full width.
 */
using UnityEngine;

public class RotorTitle : ResizeEventHandler {
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public GameObject button;

    public FluidLayoutAnchor titleLabelAnchor;
    public FluidLayoutAnchor descriptionLabelAnchor;
    public FluidLayoutLabel titleLabelLayout;
    public FluidLayoutLabel descriptionLabelLayout;

    public UILabel buttonLabel;
    public UISprite buttonBackground;

    /// <summary>
    /// Base field width offset for both labels; the button's width is subtracted from it when the
    /// button shows.
    /// </summary>
    public int labelWithOffset;

    public void SetText(string name, string description, string buttonName)
    {
        titleLabel.text = name;
        descriptionLabel.text = description;
        buttonLabel.text = buttonName;
        MakeDirty();
    }

    protected override void OnUpdateDraw()
    {
        // Set the number of lines displayed for the title label
        Vector3 titleAnchorOffset = titleLabelAnchor.offset;
        if (string.IsNullOrEmpty(descriptionLabel.text)) {
            titleLabel.maxLineCount = 2;
            titleAnchorOffset.y = 0;
        }
        else
        {
            titleLabel.maxLineCount = 1;
            titleAnchorOffset.y = 10;
        }
        titleLabelAnchor.offset = titleAnchorOffset;

        // Read back after assigning y, so the x edits below keep the new y.
        Vector3 titleOffset = titleLabelAnchor.offset;
        Vector3 descriptionOffset = descriptionLabelAnchor.offset;

        // Apply the appropriate layout if there is button text
        if (string.IsNullOrEmpty(buttonLabel.text))
        {
            titleOffset.x = descriptionOffset.x = 0;
            titleLabelLayout.fieldWidthOffset = this.labelWithOffset;
            descriptionLabelLayout.fieldWidthOffset = this.labelWithOffset;
            button.SetActive(false);
        }
        else
        {
            float buttonWidth = buttonBackground.transform.localScale.x;
            // A button 80 wide with labelWithOffset 20 gives both labels x -40 and a field width
            // offset of -60; the int cast drops any fraction.
            titleOffset.x = descriptionOffset.x = -(buttonWidth / 2);
            titleLabelLayout.fieldWidthOffset = (int)(this.labelWithOffset - buttonWidth);
            descriptionLabelLayout.fieldWidthOffset = (int)(this.labelWithOffset - buttonWidth);
            button.SetActive(true); 
        }

        titleLabelAnchor.offset = titleOffset;
        descriptionLabelAnchor.offset = descriptionOffset;
    }


    /// <summary>
    /// Empty, so genericizing this type does nothing.
    /// </summary>
    public override void Genericize()
    {
    }
}
