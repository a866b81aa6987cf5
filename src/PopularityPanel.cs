/*
 * Creates every genre box for every filter up front into one flat list, in filter order, and shows
 * only the boxes of the selected filter. The filter buttons are kept in an array, so a click can
 * be traced back to its filter index. Visibility depends on genreList's children matching the
 * filters and genres in data, in the same order and count.
 */
using UnityEngine;
using System.Collections.Generic;


public class PopularityPanel : MonoBehaviour {
	
	public class Data {
		public List<PopularityFilter> popularityFilters = new List<PopularityFilter>();
	}

	public class PopularityFilter {
		public string filterName;
		public List<Genre> genres = new List<Genre>();
	}

	public class Genre {
		public int popularity;
		public int delta;
		public string genreName;
	}

	public LayoutList genreList;
	public LayoutList filterList;
	public GameObject popularityBoxPrefab;
	public GameObject deltalessPopularityBoxPrefab;
	public GameObject filterButtonPrefab;

	private Data data;
	private GameObject[] filterButtons;
	/// <summary>
	/// -1 means no filter is selected yet. SetData selects filter 0.
	/// </summary>
	private int selectedPopularityFilter = -1;

	public UILabel titleLabel;

	public string title {
		get { return titleLabel.text; }
		set { titleLabel.text = value; }
	}
 
	/// <summary>
	/// If panelData is not a Data, the as cast gives null and the next line throws a
	/// NullReferenceException.
	/// </summary>
	public void SetData(object panelData){
		this.data = panelData as Data;


		filterButtons = new GameObject[data.popularityFilters.Count];
		int k = 0;
		for (int i = 0; i < data.popularityFilters.Count; i++) {
			PopularityFilterButton filterButton = filterList.Create<PopularityFilterButton>(filterButtonPrefab);
			UIEventListener.Get(filterButton.gameObject).onClick += HandleFilterButtonClick;

			filterButton.label.text = data.popularityFilters[i].filterName.ToUpper();
			// Sizes the button's collider to fit its widgets, keeping the collider's current z
			// center.
			SetColliderToTransform(filterButton.boxCollider, filterButton.transform, filterButton.boxCollider.center.z);
			filterButtons[i] = filterButton.gameObject;

			for (int j = 0; j < data.popularityFilters[i].genres.Count; j++) 
			{
				// A zero delta uses the prefab without an arrow. A nonzero delta shows its
				// absolute value with an arrow set by its sign, so -3 shows "3" with a down arrow.
				if (data.popularityFilters[i].genres[j].delta == 0) 
				{
					PopularityBoxListItem boxItem = genreList.Create<PopularityBoxListItem>(deltalessPopularityBoxPrefab);
					genreList.AddToList(boxItem.transform);
					boxItem.genreLabel.text = data.popularityFilters[i].genres[j].genreName;
					// The rank reads "#" plus the popularity, for example "#4".
					boxItem.rankLabel.text = "#" + data.popularityFilters[i].genres[j].popularity.ToString();
				}
				else 
				{
					DeltaPopularityBoxListItem boxItem = genreList.Create<DeltaPopularityBoxListItem>(popularityBoxPrefab);
					genreList.AddToList(boxItem.transform);
					int delta = data.popularityFilters[i].genres[j].delta;
					boxItem.rankDeltaLabel.text = Mathf.Abs(delta).ToString();

					if (delta < 0) 
					{
						boxItem.SetArrowDown();
					}
					else 
					{
						boxItem.SetArrowUp();
					}

					boxItem.genreLabel.text = data.popularityFilters[i].genres[j].genreName;
					boxItem.rankLabel.text = "#" + data.popularityFilters[i].genres[j].popularity.ToString();
				}
				k++;
			}
		}
		
		UpdatePopularityButtonStates(0);
		UpdateVisiblePopularityBoxes();
	}
	
	private void HandleFilterButtonClick(GameObject obj) {

		// A linear match finds the clicked button's filter index. If no button matches, the
		// selection stays as it was.
		for (int i = 0; i < filterButtons.Length; i++)
		{
			if(filterButtons[i] == obj) {
				UpdatePopularityButtonStates(i);
				break;
			}
		}
		
		UpdateVisiblePopularityBoxes();

		genreList.MakeDirty();
	}

	private void UpdatePopularityButtonStates(int selectedPopularityFilter) {
		// The parameter shadows the field, so the field is set through this.
		this.selectedPopularityFilter = selectedPopularityFilter;

		for (int i = 0; i < filterList.transform.childCount; i++) {
			bool isSelected = i == selectedPopularityFilter ? true : false;
			PopularityFilterButton filterButton = filterList.transform.GetChild(i).GetComponent<PopularityFilterButton>();
			filterButton.checkmark.gameObject.SetActive(isSelected);
			filterButton.background.gameObject.SetActive(!isSelected);
		}
	}

	private void UpdateVisiblePopularityBoxes() {
		int k = 0;
		for (int i = 0; i < data.popularityFilters.Count; i++) {
			for (int j = 0; j < data.popularityFilters[i].genres.Count; j++) {
				// k walks the flat list. With 3 genres in filter 0 and 2 in filter 1, filter 1's
				// boxes are children 3 and 4.
				genreList.transform.GetChild(k).gameObject.SetActive(i == selectedPopularityFilter);
				k++;
			}
		}

		genreList.MakeDirty();
		genreList.GetComponent<CenterFrameContent>().MakeDirty();
	}

	private void SetColliderToTransform(BoxCollider collider, Transform transform, float zPos) {
		// The button widgets' bounds are measured in the collider's local space. z is then
		// replaced with zPos, so the collider's depth stays unchanged.
		Bounds colliderBounds = NGUIMath.CalculateRelativeWidgetBounds(collider.transform, transform);
		
		Vector3 colliderCenter = colliderBounds.center;
		colliderCenter.z = zPos;
		colliderBounds.center = colliderCenter;

		collider.center = colliderBounds.center;
		collider.size = colliderBounds.size;
	}
}
