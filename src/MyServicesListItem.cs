/*
 * Pairs an icon texture with a button for one services list row.
 */
using UnityEngine;

public class MyServicesListItem : MonoBehaviour {
	public UITexture icon;
	public EvleniaButton button;
}
