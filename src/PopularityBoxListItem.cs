/*
 * Holds the genre name and rank labels for one popularity entry.
 */
using UnityEngine;

public class PopularityBoxListItem : MonoBehaviour {

	public UILabel genreLabel;
	public UILabel rankLabel;

}
