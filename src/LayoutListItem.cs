using UnityEngine;

public class LayoutListItem : MonoBehaviour {

	/// <summary>
	/// The sort key for LayoutList when it is not sorting by name. Lower values are placed first.
	/// Starts at -1, outside any zero-based index, which marks an item created automatically.
	/// </summary>
	public int position = -1;

}
