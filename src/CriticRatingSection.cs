/*
 * Holds the icon sprite and label references for showing a critic rating.
 */
using UnityEngine;

public class CriticRatingSection : MonoBehaviour {
    public UISprite icon;
    public UILabel ratingLabel;
}
