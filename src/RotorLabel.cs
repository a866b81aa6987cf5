/*
 * Keeps a text label pinned to a target transform and lays out its title and description. Each
 * LateUpdate places it at the anchor's position plus anchorOffset. Grow and Shrink tween only the
 * z part of that offset through UpdateAnim, so the label keeps following the anchor while it
 * animates.
 */
using UnityEngine;
using System.Collections;

public class RotorLabel : MonoBehaviour
{
	public UILabel label;
	public UILabel descriptionLabel;
	public UIImageButton viewChannelDetailButton;
	public float channelTitleOffsetX;
	public int normalTitleLineWidth;
	public int channelTitleLineWidth;

	public Vector3 anchorOffset;
	public float grabAnimZOffset;
	public float grabAnimDuration;

	private float labelOffsetY;
	private bool isInitialized;
	private Transform anchor;

	/// <summary>
	/// Resting z of anchorOffset, captured in Awake before any tween can change it. Shrink returns
	/// to this value, and Grow moves to it minus grabAnimZOffset.
	/// </summary>
	private float baseZAnchor;
	
	void Awake()
	{
		baseZAnchor = anchorOffset.z;
	}

	void LateUpdate()
	{
		if (anchor != null)
		{
			transform.position = anchor.position + anchorOffset;
		}
	}

	public void SetText(string name, string description)
	{
		if (!isInitialized)
		{
			// The title's original y is read only once, because later calls set that y to 0 when
			// there is no description.
			labelOffsetY = label.transform.localPosition.y;
			isInitialized = true;
		}

		label.text = name;
		descriptionLabel.text = description;
		
		Vector3 lp = label.transform.localPosition;
		// With no description, the title is centred at y 0 and may wrap to two lines. Otherwise it
		// goes back to its original offset and is held to one line.
		if (string.IsNullOrEmpty(description))
		{
			lp.y = 0f;
			label.maxLineCount = 2;
		} else
		{
			lp.y = labelOffsetY;
			label.maxLineCount = 1;
		}
		
		label.transform.localPosition = lp;
	}

	public void SetIsChannel(bool isChannel)
	{
		viewChannelDetailButton.gameObject.SetActive(isChannel);

		float xChange = isChannel ? channelTitleOffsetX : 0f;

		Vector3 newLoc = label.transform.localPosition;
		newLoc.x = xChange;
		label.transform.localPosition = newLoc;
		label.lineWidth = isChannel ? channelTitleLineWidth : normalTitleLineWidth;

		newLoc = descriptionLabel.transform.localPosition;
		newLoc.x = xChange;
		descriptionLabel.transform.localPosition = newLoc;
		descriptionLabel.lineWidth = label.lineWidth;
	}

	public void SetAnchor(Transform anchor)
	{
		this.anchor = anchor;
		// Calling LateUpdate here moves the label to the new anchor at once, without waiting for
		// the frame's own LateUpdate.
		LateUpdate();
	}

	public void Grow()
	{
		Hashtable ht = iTween.Hash("from", anchorOffset.z, "to", baseZAnchor - grabAnimZOffset, "time", grabAnimDuration,
		                           "easetype", iTween.EaseType.easeInSine, "onupdate", "UpdateAnim", "onupdatetarget", gameObject);
		iTween.ValueTo(gameObject, ht);
	}

	public void Shrink()
	{
		Hashtable ht = iTween.Hash("from", anchorOffset.z, "to", baseZAnchor, "time", grabAnimDuration,
		                           "onupdate", "UpdateAnim", "onupdatetarget", gameObject);
		iTween.ValueTo(gameObject, ht);
	}

	/// <summary>
	/// iTween calls this by name on each step with the tweened value, as set by "onupdate" and
	/// "onupdatetarget".
	/// </summary>
	void UpdateAnim(float value)
	{
		anchorOffset.z = value;
	}
}
