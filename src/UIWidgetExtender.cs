/*
 * Bounds helpers: a widget's size from its own bounds, and a transform's bounds measured against
 * its parent.
 */
using UnityEngine;

public static class UIWidgetExtender {
	public static Vector3 GetSize(this UIWidget widget) {
		return NGUIMath.CalculateRelativeWidgetBounds(widget.transform).size;
	}

	public static Bounds WidgetBounds(this Transform widget) {
		return NGUIMath.CalculateRelativeWidgetBounds(widget.parent, widget);
	}
}
