/*
 * Holds the label, collider, checkmark and background references for one filter button.
 */
using UnityEngine;

public class PopularityFilterButton : MonoBehaviour {

	public UILabel label;
	public BoxCollider boxCollider;
	public UISprite checkmark;
	public UISprite background;

}
