/*
 * Resize handlers that fit an object to its container or the screen when a layout pass runs. One
 * sets a label's line width and height from a container's widget bounds, one flags a List to
 * reposition, one computes transform scale per axis from a percent, absolute or offset rule, one
 * sizes a BoxCollider to the object's widget bounds, and one pins the local position. The scale,
 * collider and position handlers also override Genericize to reset what they drive: scale 1, a
 * unit collider at zero x/y center, and zero position.
 */
using System;
using System.Collections.Generic;

[UnityEngine.RequireComponent(typeof(UILabel))]
public class FluidLayoutLabelScale : ResizeEventHandler
{
	public UnityEngine.Transform container;
	public int fieldWidthOffset;
    public bool scaleWidth;
    public int fieldHeightOffset;
    public bool scaleHeight;

    private UILabel label;

	/// <summary>
	/// Logs a warning on every call, then returns false without touching the label when no
	/// container is set. Widths are truncated to int before the offset is added and floored at 1: a
	/// 200.7-wide container with offset -20 gives lineWidth 180.
	/// </summary>
	protected override bool OnUpdateLayout() {
        UnityEngine.Debug.LogWarning("Found a deprecated component! FluidLayoutLabelScale on " + this.gameObject.name, this.gameObject);
		if (container == null) {
			return false;
		}
		if (label == null) {
			label = GetComponent<UILabel>();
		}

		UnityEngine.Bounds bounds = container.WidgetBounds();

        if (scaleWidth) {
            int width = (int)bounds.size.x;
            label.lineWidth = UnityEngine.Mathf.Max(1, width + fieldWidthOffset);
        }

		if (scaleHeight) {
			int height = (int)bounds.size.y;
			// Height scaling clears maxLineCount to 0 on every pass, so any line limit set
			// elsewhere is overwritten.
			label.maxLineCount = 0;
			label.lineHeight = UnityEngine.Mathf.Max(1, height + fieldHeightOffset);
		}

		return true;
	}
}

[UnityEngine.RequireComponent(typeof(List))]
public class FluidLayoutList : ResizeEventHandler {
	protected override bool OnUpdateLayout() {
		// Only raises the flag; the List repositions on its next LateUpdate in play mode or Update
		// in the editor.
		GetComponent<List>().repositionNextUpdate = true;
		return true;
	}
}

public class FluidLayoutScale : ResizeEventHandler
{
	[Serializable]
	public enum ScaleType
    {
		None,
		Percent,
		Absolute,
		Offset
	};
	public UnityEngine.Transform container;

	public ScaleType horizScaleType = ScaleType.None;
	public float horizValue;
	public float horizMinPixels;
	public float horizMaxPixels;

	public ScaleType vertScaleType = ScaleType.None;
	public float vertValue;
	public float vertMinPixels;
	public float vertMaxPixels;

	/// <summary>
	/// With no container assigned and none found by GetContainer, the reference size is the screen
	/// in DP units, with the keyboard height left out of the height. A found container is stored,
	/// so the lookup stops once it succeeds. Example for x with a container 300 wide: Percent 0.5
	/// gives 150, Offset -20 gives 280, Absolute 40 gives 40, and None keeps the current scale.
	/// </summary>
	protected override void OnUpdateDraw() {
		float xContainerMax = LayoutManager.DPWidth;
		float yContainerMax = LayoutManager.DPHeight;
		if (container == null) {
			container = GetContainer(false);
		}
		if (container != null) {
			UnityEngine.Bounds bounds = container.WidgetBounds();
			xContainerMax = bounds.size.x;
			yContainerMax = bounds.size.y;
		}

		UnityEngine.Vector3 scale = this.transform.localScale;

		float xVal;
		if (horizScaleType == ScaleType.Absolute)
        {
			xVal = horizValue;
		}
        else if (horizScaleType == ScaleType.Offset)
        {
			xVal = xContainerMax + horizValue;
		}
        else if (horizScaleType == ScaleType.Percent)
        {
			xVal = xContainerMax * horizValue;
		}
        else
        {
			xVal = this.transform.localScale.x;
		}

		// Clamping applies only when min or max is non-zero. A max of 0 sets no upper limit.
		if (horizMinPixels != 0 || horizMaxPixels != 0) {
			// Example: min 100 with max 0 clamps to [100, float.MaxValue], so 150 stays 150 and 60
			// becomes 100.
			scale.x = UnityEngine.Mathf.Clamp (xVal, horizMinPixels, horizMaxPixels != 0 ? horizMaxPixels : float.MaxValue);
		}
        else
        {
			scale.x = xVal;
		}

		float yVal;
		if (vertScaleType == ScaleType.Absolute)
        {
			yVal = vertValue;
		}
        else if (vertScaleType == ScaleType.Offset)
        {
			yVal = yContainerMax + vertValue;
		}
        else if (vertScaleType == ScaleType.Percent)
        {
			yVal = yContainerMax * vertValue;
		}
        else
        {
			yVal = this.transform.localScale.y;
		}

		// Same rules as the horizontal axis, using the container height.
		if (vertMinPixels != 0 || vertMaxPixels != 0) {
			scale.y = UnityEngine.Mathf.Clamp (yVal, vertMinPixels, vertMaxPixels != 0 ? vertMaxPixels : float.MaxValue);
		}
        else
        {
			scale.y = yVal;
		}

		this.transform.localScale = scale;
	}
	
	/// <summary>
	/// Resets to 1 only the axes this component drives; z and any axis set to ScaleType.None keep
	/// their values.
	/// </summary>
	public override void Genericize ()
	{
		UnityEngine.Vector3 scale = this.transform.localScale;

		if (horizScaleType != ScaleType.None)
        {
			scale.x = 1f;
		}

		if (vertScaleType != ScaleType.None)
        {
			scale.y = 1f;
		}

		this.transform.localScale = scale;			
	}
}

[UnityEngine.RequireComponent(typeof(UnityEngine.BoxCollider))]
public class FluidLayoutScaleCollider : ResizeEventHandler
{
	public UnityEngine.Vector2 scaleOffset;
	public UnityEngine.Vector2 positionOffset;

	// Members
	private UnityEngine.BoxCollider boxCollider;

	/// <summary>
	/// The bounds center minus the transform's localPosition, plus positionOffset, becomes the
	/// collider center, and z keeps the collider's current depth. Example: bounds center x 50,
	/// localPosition x 30 and offset 5 give center x 25. scaleOffset grows or shrinks the x and y
	/// size.
	/// </summary>
	protected override bool OnUpdateLayout()
    {
		if (boxCollider == null)
        {
			boxCollider = this.collider as UnityEngine.BoxCollider;
		}

		UnityEngine.Bounds bounds = transform.WidgetBounds();

		UnityEngine.Vector3 center = bounds.center;
		center.x = bounds.center.x - transform.localPosition.x + positionOffset.x;
		center.y = bounds.center.y - transform.localPosition.y + positionOffset.y;
		center.z = boxCollider.center.z;

		UnityEngine.Vector3 size = bounds.size;
		size.x += scaleOffset.x;
		size.y += scaleOffset.y;

		boxCollider.center = center;
		boxCollider.size = size;

		return true;
	}

	/// <summary>
	/// Restores a unit-sized collider centered at x = y = 0, keeping the center's z.
	/// </summary>
	public override void Genericize ()
	{
		if (boxCollider == null)
        {
			boxCollider = this.collider as UnityEngine.BoxCollider;
		}

		UnityEngine.Vector3 center = boxCollider.center;
		center.x = 0;
		center.y = 0;

		boxCollider.center = center;
		boxCollider.size = UnityEngine.Vector3.one;
	}
}

public class FluidLayoutTransform : ResizeEventHandler
{
	public UnityEngine.Vector3 localPosition;

	/// <summary>
	/// Writes the serialized localPosition on every pass, so any manual move is undone.
	/// </summary>
	protected override bool OnUpdateLayout() {
		transform.localPosition = localPosition;
		return true;
	}

	public override void Genericize ()
	{
		transform.localPosition = UnityEngine.Vector3.zero;
	}
}
