/*
 * Holds one cast entry's photo, label and its position within the data.
 */
using UnityEngine;

public class CastMemberListItem : MonoBehaviour
{
    public ScrollableTexture texture;
    public UILabel label;

    [System.NonSerialized]
    public int sectionIndex;

    [System.NonSerialized]
    public int participantIndex;
}
