/*
 * Places four metadata labels in a two-column, two-row grid sized from the container's width, with
 * the rating sprite near the right edge.
 */
using UnityEngine;

public class MetadataLayout1 : ResizeEventHandler {
	
	public UILabel metadata1;
	public UILabel metadata2;
	public UILabel metadata3;
	public UILabel metadata4;
	public UISprite mpaaRating;
	
	public Transform container;
	
	protected override bool OnUpdateLayout() {
		Bounds containerBounds = container.WidgetBounds();

		// Each column is half the container width less 26: a 600-wide container gives 274-unit
		// lines, with the second column at x 290 and the rating at x 564.
		int half = Mathf.RoundToInt((containerBounds.size.x/2f)-26f);

		Vector3 pos = metadata1.transform.localPosition;
		pos.x = 0f;
		pos.y = 0f;
		metadata1.transform.localPosition = pos;
		metadata1.lineWidth = half;
		
		pos = metadata2.transform.localPosition;
		pos.x = Mathf.RoundToInt((containerBounds.size.x/2f)-10f);
		pos.y = 0f;
		metadata2.transform.localPosition = pos;
		metadata2.lineWidth = half;
		
		pos = metadata3.transform.localPosition;
		pos.x = 0f;
		// The second row sits 23 units below the first.
		pos.y = -23f;
		metadata3.transform.localPosition = pos;
		metadata3.lineWidth = half;
		
		pos = metadata4.transform.localPosition;
		pos.x = Mathf.RoundToInt((containerBounds.size.x/2f)-10f);
		pos.y = -23f;
		metadata4.transform.localPosition = pos;
		metadata4.lineWidth = half;
		
		pos = mpaaRating.transform.localPosition;
		pos.x = containerBounds.size.x-36f;
		pos.y = -20f;
		mpaaRating.transform.localPosition = pos;
		
		return true;
		
	}

}
