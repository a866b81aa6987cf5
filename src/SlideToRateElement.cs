using System;
using UnityEngine;

/// <summary>
/// The sidebar's rating slider: dragging the thumb along the track picks one of the rating
/// positions (0 is "Not Rated"); releasing it snaps to that position and reports the change.
/// </summary>
public class SlideToRateElement : SidebarElement
{
	public Transform thumb;
	public UILabel ratingLabel;
	public float trackLength = 300f;

	public event Action onRatingChanged;

	private int ratingIndex;

	private int positions
	{
		get { return HardCodedEvleniaData.localizedRatingStrings.Length; }
	}

	public void SetRating(int rating)
	{
		ratingIndex = Mathf.Clamp(rating, 0, positions - 1);
		thumb.localPosition = new Vector3(ratingIndex * trackLength / (positions - 1), thumb.localPosition.y, thumb.localPosition.z);
		ratingLabel.text = HardCodedEvleniaData.localizedRatingStrings[ratingIndex];
	}

	public int GetRatingIndexFromSlider()
	{
		return ratingIndex;
	}

	private void OnDrag(Vector2 delta)
	{
		Vector3 position = thumb.localPosition;
		position.x = Mathf.Clamp(position.x + delta.x, 0f, trackLength);
		thumb.localPosition = position;
	}

	private void OnPress(bool isPressed)
	{
		if (isPressed)
			return;

		int previous = ratingIndex;
		SetRating(Mathf.RoundToInt(thumb.localPosition.x / trackLength * (positions - 1)));
		if (ratingIndex != previous && onRatingChanged != null)
			onRatingChanged();
	}
}
