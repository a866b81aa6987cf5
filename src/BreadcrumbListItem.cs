/*
 * Holds the image texture shown by one breadcrumb list entry; it has no behaviour.
 */
using UnityEngine;

public class BreadcrumbListItem : MonoBehaviour {
	public UITexture image;
}
