/*
 * Holds a label and the layout list used to arrange public rating items.
 */
using UnityEngine;

public class PublicRatingSection : MonoBehaviour {

    public UILabel label;
    public LayoutList layoutList;
}
