using System;

namespace LanreniaProfile
{
    /// <summary>
    /// This is the favourite-genres response. data is filled by deserialization and is null on an
    /// object built by the constructor.
    /// </summary>
    [Serializable]
    public class Genre
    {
        public GenreData[] data;

        public Genre()
        {
        }

        /// <summary>
        /// Returns a list of genre names associated with this lanrenia.
        /// </summary>
        public System.Collections.Generic.List<string> GetGenreList()
        {
            var li = new System.Collections.Generic.List<string>();

            // This returns the ids, not the display names. A null data array throws here.
            foreach (GenreData gd in data)
                li.Add(gd.id);

            return li;
        }
        /// <summary>
        /// Fills in the url field 
        /// </summary>
        public GenreData[] GetGenreDataList()
        {
            // This fills url on the shared GenreData objects in place and returns the same array.
            // For example, with id "rock" the url is scheme + host +
            // "/img/mobile/ipad/evlenia/genres/genre-rock.png".
            foreach (GenreData gd in data)
                gd.url = EvleniaApiHttpHeader.instance.ProtocolScheme + EvleniaApiHttpHeader.instance.HostName + "/img/mobile/ipad/evlenia/genres/genre-" + gd.id + ".png";
            return data;
        }
    }

    [Serializable]
    public class Status
    {
        public string message;
        public int code;

        public Status()
        {
        }
    }

    [Serializable]
    public class GenreData
    {
        public string id;
        public string name;
        public string url;

        public GenreData()
        {
        }
    }

    [Serializable]
    public class MyRatingData
    {
        public string id;
        public string name;

        public MyRatingData()
        {
        }
    }

    [Serializable]
    public class EntityDetail
    {
        public string filterId;
        /// <summary>
        /// This is NOT part of the response from the server. It supplements the response to indicate which rating id generated this data.
        /// </summary>
        public string categoryId;
        public Entity[] data;

        public EntityDetail()
        {
        }
    }

    [Serializable]
    public class Entity
    {
        public string name;
        public string uri;
        public string timestamp;
        public string image_small;
        public string image_detail;
        public string image_medium;
        public string image_large;
        public string short_description;
        public bool consumable;
        /// <summary>
        /// category holds a numeric id, unlike the string ids used for ratings and genres.
        /// </summary>
        public IntVal category;
        public Rating[] rating;
        public MyRatingData my_rating;
        public IntVal[] subcategory;

        public Entity()
        {
        }
    }

    [Serializable]
    public class IntVal
    {
        public int id;
        public string name;

        public IntVal()
        {
        }
    }

    [Serializable]
    public class Rating
    {
        public string rating;
        public string type;

        public Rating()
        {
        }
    }

}
