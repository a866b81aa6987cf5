using UnityEngine;

/// <summary>
/// One cast section: a heading label and its own list of member items.
/// </summary>
public class CastSection : MonoBehaviour
{
    public LayoutList itemList; // inner list to hold cast members
    
    public UILabel label;
}
