using UnityEngine;

public class LayoutListItem : MonoBehaviour {

    /// <summary>
    /// The sort key for LayoutList when it is not sorting by name. Lower values are placed first,
    /// and -1 marks an item created automatically.
    /// </summary>
    public int position;
}
