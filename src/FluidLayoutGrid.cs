/*
 * Logs a deprecation warning on every layout pass, then applies the chosen arrangement to the grid
 * and repositions it.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class FluidLayoutGrid : ResizeEventHandler {
	public UIGrid.Arrangement arrangement;

	override protected bool OnUpdateLayout()
	{

        Debug.LogWarning("Found a deprecated component! FluidLayoutGrid on " + gameObject.name, gameObject);

		var grid = GetComponent<UIGrid>();
        grid.arrangement = arrangement;
        grid.Reposition();
		return true;
	}
}
