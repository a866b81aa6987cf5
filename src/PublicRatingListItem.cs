/*
 * Holds the photo, rating icon and label references for one public rating entry.
 */
using UnityEngine;

public class PublicRatingListItem : MonoBehaviour {

    public ScrollableTexture photo;
    public UISprite ratingIcon;

    public UILabel label;
}
