using UnityEngine;

public class LayoutListItem : MonoBehaviour {

	/// <summary>
	/// Starts at -1, outside any zero-based index.
	/// </summary>
	public int position = -1;

}
