using UnityEngine;

public class LayoutChannelEntities : ResizeEventHandler
{
    public Transform container;
    public int leftMargin;
    public int rightMargin;
    public int gapX;
    public int offsetY;
    
    public int minElementWidth;
    public int maxElementWidth;
    
    int numCols;
    float cellWidth;

    public int childWidth {
        // For example, cellWidth 130 and gapX 10 give a child width of 120.
        get { return Mathf.RoundToInt(cellWidth - gapX); }
    }

    public int childCount {
        get { return transform.childCount; }
    }

    public Transform GetChildAt(int index) {
        return transform.GetChild(index);
    }

    /// <summary>
    /// Only marks the layout dirty; the caller has already parented the child.
    /// </summary>
    public void AddChild(Transform child) {
        MakeDirty();
    }

    public void RemoveChild(Transform child) {
        MakeDirty();
    }

    protected override void OnUpdateDraw() {
        // First get our container's bounds
        if (container == null) {
            container = GetContainer(true);

            if (container == null) {
                return;
            }
        }

        if (transform.childCount == 0) {
            return;
        }

        // A zero min or max width is logged and replaced with 75 and 150.
        if (minElementWidth == 0 || maxElementWidth == 0) {
            Debug.LogError("Grid element width min/max cannot be zero.");
            minElementWidth = 75;
            maxElementWidth = 150;
        }

        // reset our x pos
        var ourPos = transform.localPosition;
        ourPos.x = 0;
        transform.localPosition = ourPos;

        var localBounds = container.WidgetBounds();

        var realWidth = localBounds.size.x;
        var leadingWidth = realWidth - (leftMargin + rightMargin);

        // First fit in the max number of objects we fit of min element size.
        var maxColumns = Mathf.FloorToInt(leadingWidth / (minElementWidth + gapX));

        // when there's not enough entities for all the columns; a container narrower than one
        // element still has one column
        numCols = Mathf.Max(1, Mathf.Min(maxColumns, transform.childCount));

        // now divide up the available width evenly into the columns available.
        // each of the columns will be the same width, snapping to max width if needed.
        cellWidth = Mathf.Min(maxElementWidth + gapX, leadingWidth / numCols);
    }

    protected override bool OnUpdateLayout() {
        // No columns yet when the draw step found no container.
        if (transform.childCount == 0 || numCols == 0) {
            return false;
        }

        var curCol = 0;
        var curRow = 0;

        // Loop through all entity list items and position them
        for (var i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
            var childLocalBounds = child.WidgetBounds();

            // get grid column/row
            curCol = i % numCols;
            // Items fill rows left to right; the row is the index divided by the column count.
            curRow = Mathf.FloorToInt(i / (float)numCols);

            // calculate the grid position
            var finalPos = new Vector3(leftMargin + (curCol * cellWidth), -curRow * childLocalBounds.size.y, 0);

            // Every row after the first is lowered by the same single offsetY, not by offsetY per
            // row.
            if (curRow != 0) {
                finalPos.y -= offsetY;
            }

            // Converts the child's pivot-based position to its top-left corner, so widgets with
            // any pivot line up.
            var pivotOffset = new Vector3(childLocalBounds.min.x, childLocalBounds.max.y, 0) - child.localPosition;

            var newPos = finalPos - pivotOffset;

            // center horiz
            newPos.x = (finalPos.x - pivotOffset.x) + (cellWidth - childLocalBounds.size.x) / 2;

            newPos.y = finalPos.y - pivotOffset.y;
            newPos.z = 0;

            child.transform.localPosition = newPos;
        }
        return true;
    }
}
