/*
 * Adds a rank-change label and an arrow to a popularity item, and tints a color box to match the
 * direction.
 */
using UnityEngine;

public class DeltaPopularityBoxListItem : PopularityBoxListItem {

	public UILabel rankDeltaLabel;
	public UISprite arrow;

	public UISprite colorBox;
	public Color rankRisingColor;
	public Color rankDroppingColor;

	public void SetArrowUp() {
		Vector3 euler = arrow.transform.localRotation.eulerAngles;
		euler.z = 0;
		arrow.transform.localRotation = Quaternion.Euler(euler);

		colorBox.color = rankRisingColor;
	}

	public void SetArrowDown() {
		Vector3 euler = arrow.transform.localRotation.eulerAngles;
		// A 180 degree turn about z flips the same arrow sprite to point down.
		euler.z = 180;
		arrow.transform.localRotation = Quaternion.Euler(euler);

		colorBox.color = rankDroppingColor;
	}
}
