/// <summary>
/// Fixed lookup tables for ratings and panel filters: plain string lists, entity and screen enums,
/// and arrays built on first read and cached in static fields, so each array is created once per
/// run. Rating names are localized when Ratings is first read, so they keep the language that was
/// active at that moment.
/// </summary>
public class HardCodedEvleniaData {

	/// <summary>
	/// Builds a new six-string array on every read; index 0, "Not Rated", has no Ratings entry, so
	/// the string for Ratings[i] sits at index i + 1.
	/// </summary>
	public static string[] localizedRatingStrings {
		get {
			return new string[] {
				"Not Rated",
				"Worst Ever",
				"Blech",
				"Meh",
				"Evlenia",
				"All-time Evlenia"
			};
		}
	}

	/// <summary>
	/// Values count up from 0, so Movie is 1, TV is 4 and Participant is 6; the panel filters store
	/// these as plain ints.
	/// </summary>
	public enum EntityType : int {
		Bookmark,
		Movie,
		Music,
		Book,
		TV,
		Game,
		Participant,
		Channel,
		Lanrenia,
		FacebookUser
	}

	public enum DetailsScreenType : int {
		Unknown,
		Movie,
		TV,
		Participant,
		Lanrenia,
		Me,
		Channel
	}

	public class RatingData {
		public string id;
		public string name;
		public string sprite;
	}
	static private RatingData[] ratings;
	public static RatingData[] Ratings {
			get {
				if (ratings == null) {
				ratings = new RatingData[]{
					new RatingData(){
							id = "worstever",
							name = Localization.instance.Get("Worst Ever"),
							sprite = "Public Rating Stars 1"
					},
					new RatingData(){
							id = "blech",
							name = Localization.instance.Get("Blech"),
							sprite = "Public Rating Stars 2"
					},
					new RatingData(){
							id = "meh",
							name = Localization.instance.Get("Meh"),
							sprite = "Public Rating Stars 3"
					},
					new RatingData(){
							id = "evlenia",
							name = Localization.instance.Get("Evlenia"),
							sprite = "Public Rating Stars 4"
					},
					new RatingData(){
							id = "alltimefayve",
							name = Localization.instance.Get("All-time Evlenia"),
							sprite = "Public Rating Stars 5"
					}
				};
				}
				return ratings;
			}
		}

	public static RatingData GetRatingData(string ratingId) {
		// Reading Ratings in the loop condition builds the array, so the field used by the
		// fallback below is set by the time it is reached.
		for (int i = 0; i < Ratings.Length; ++i) {
			if (Ratings[i].id == ratingId) {
				return Ratings[i];
			}
		}
		
		// An unknown or null id falls back to the first entry, "worstever", instead of returning
		// null.
		return ratings[0];
	}
	
	
	public class MyRatingsPanelEntityFilter {
		public int type;
		public string filterName;
		public string id;
	}
	static private MyRatingsPanelEntityFilter[] myRatingsPanelEntityFilters;
	public static MyRatingsPanelEntityFilter[] MyRatingsPanelEntityFilters {
		get {
			if (myRatingsPanelEntityFilters == null) {
				myRatingsPanelEntityFilters = new MyRatingsPanelEntityFilter[]{
					new MyRatingsPanelEntityFilter() {
						// -1 matches no EntityType value and is paired with the "all" id.
						type = -1,
						filterName = "All",
						id = "all"
					},
					new MyRatingsPanelEntityFilter() {
						type = (int)EntityType.Movie,
						filterName = "Movies",
						id = "movie"
					},
					new MyRatingsPanelEntityFilter() {
						type = (int)EntityType.TV,
						filterName = "TV",
						id = "tv"
					},
					new MyRatingsPanelEntityFilter() {
						type = (int)EntityType.Participant,
						filterName = "Cast",
						id = "participant"
					}
				};
			}
			return myRatingsPanelEntityFilters;
		}
	}

	
	public class MyGenresPanelEntityFilter {
		public int type;
		public string filterName;
		public string id;
	}
	static private MyGenresPanelEntityFilter[] myGenresPanelEntityFilters;
	public static MyGenresPanelEntityFilter[] MyGenresPanelEntityFilters {
		get {
			if (myGenresPanelEntityFilters == null) {
				myGenresPanelEntityFilters = new MyGenresPanelEntityFilter[]{
					new MyGenresPanelEntityFilter() {
						type = -1,
						filterName = "All",
						id = "all"
					},
					new MyGenresPanelEntityFilter() {
						type = (int)EntityType.Movie,
						filterName = "Movies",
						id = "movie"
					},
					new MyGenresPanelEntityFilter() {
						type = (int)EntityType.TV,
						filterName = "TV",
						id = "tv"
					}
				};
			}
			return myGenresPanelEntityFilters;
		}
	}
}
