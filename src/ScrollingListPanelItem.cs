/*
 * Base list item: subclasses override dataProvider to cast and display what they receive.
 */
using UnityEngine;

public class ScrollingListPanelItem : MonoBehaviour
{
    public virtual object dataProvider { get; set; }
}
