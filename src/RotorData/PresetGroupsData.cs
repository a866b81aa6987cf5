/*
 * Field-only shapes for group listings, paging and entity records. EntityData stores similarity
 * and flag index as raw strings and exposes parsed integer views of them. Each view falls back to
 * -1 for empty, "NaN" or unparsable text.
 */
using System;
using UnityEngine;

namespace RotorData
{
	public class Paging
	{
		public int count;
		public String start;
		public String next;
	}

	public class Category
	{
		public int id;
		public string name;
	}

	public class Rating
	{
		public string rating;
		public string[] reason;
		public string type;
	}

	public class MyRating
	{
		public string id;
		public string name;
	}

	public class EntityData
	{
		public Category category;
		public Rating[] rating;
		public MyRating my_rating;
		public string image_medium;
		public string name;
		public string image_small;
		public string uri;
		public string users_uri;
		public string image_detail;
		public string image_larger;
		public string short_description;
		public bool consumable;
		public string flag_index;
		
		/// <summary>
		/// Raw similarity text, meant to be read through Similarity rather than directly.
		/// </summary>
		public string similarity;
		public Self self;

        /// <summary>
        /// Returns -1 for null, empty, "NaN" or non-float text; "1" gives 100, and "0.004" rounds
        /// to 0.
        /// </summary>
        public int Similarity
        {
            get
            {
                if (string.IsNullOrEmpty(similarity) || similarity == "NaN")
                    return -1;

                float simValue;
                if (float.TryParse(similarity, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out simValue))
                {
                    // E.g. "0.856" becomes 86; the server's decimal point is read whatever the
                    // device's culture.
                    return (Mathf.RoundToInt(simValue * 100));  // convert from 0 - 1 scale to 0 - 100 percent
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// Parses with the current culture's default integer style, so "3" gives 3 while "3.0",
        /// "NaN" or empty text give -1.
        /// </summary>
        public int FlagIndex
        {
            get
            {
                if (string.IsNullOrEmpty(flag_index) || flag_index == "NaN")
                    return -1;

                int fi;
                if (int.TryParse(flag_index, out fi))
                {
                    return fi;
                }
                else
                    return -1;

            }
        }
	}

    public class Self
    {
        public string href;
    }

	public class Groups
	{
		public int count;
		public string name;
		public int display;
		public string href;
		public int position;
		public string id;
		public int subgroup;
		public string description;
		public string channel_uri;
	}

	public class PresetGroupsData
	{
		public Groups[] groups;
	}
	
	/// <summary>
	/// Wraps an array of entities; unlike the filter and preset roots, it carries no Status.
	/// </summary>
	public class EntityDataRoot
	{		
		public EntityData[] data;
	}
}
