/*
 * Holds spacing that list layouts add before and after this item.
 */
using UnityEngine;

public class ListItemPadding : MonoBehaviour {

    public int paddingBefore;
    public int paddingAfter;
}
