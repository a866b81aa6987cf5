/*
 * Frames a single content object inside a draggable panel and tells the frame's ScaleToFitContent
 * which content to fit.
 */
using UnityEngine;

public class ContentPanelFrame : MonoBehaviour
{
    public UILabel titleLabel;
    public UIDraggablePanel draggablePanel;
    public UISprite contentBackground;
    public UISprite contentHeaderBackground;

    public PanelContent content {
        get; private set;
    }

    public string title {
        get { return titleLabel.text; }
        set { titleLabel.text = value; }
    }

    /// <summary>
    /// Each call adds another child under the panel; content refers only to the newest one. A
    /// ScaleToFitContent component must be on this object.
    /// </summary>
    public PanelContent AddContentObject(PanelContent contentPrefab)
    {
        GameObject genericContentGO = NGUITools.AddChild(draggablePanel.gameObject, contentPrefab.gameObject);
        genericContentGO.transform.localScale = contentPrefab.transform.localScale;
        content = genericContentGO.GetComponent<PanelContent>();
        GetComponent<ScaleToFitContent>().contentToFit = content.transform;
        return content;
    }
}
