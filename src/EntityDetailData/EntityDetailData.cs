/*
 * Serializable shapes for an entity detail reply. An EntityDetail envelope holds one Data record
 * and a Status, and nested types cover channels, ratings, reviews, trailers, cast, popularity,
 * similar titles, collaborators and images. Data carries fields for titles and for people
 * together, so for any one entity many fields stay at their default of null, 0 or false when
 * nothing sets them. The types hold values only and contain no logic. A field-based JSON reader
 * such as Unity's JsonUtility fills each field from the key with the same name, so renaming a
 * field breaks that mapping.
 */
using System;

namespace EntityDetailData
{
    [Serializable]
    public class EntityDetail
    {
        /// <summary>
        /// A single record, not an array, unlike most list fields inside it.
        /// </summary>
        public Data data;
        public Status status;
    }

    [Serializable]
    public class Status
    {
        /// <summary>
        /// A separate type from EntityActionTvData.Status, although both hold a message and a code.
        /// </summary>
        public string message;
        public int code;
    }

    [Serializable]
    public class Data
    {
        public string image_large;

        public string image_copyright_large;

        public string image_medium;

        public string image_small;

        public string image_detail;

        public string image_detail_hd;

        public string name;

        public string entity_path;

        public string genre;

        public string uri;

        public string release_date;

        public string release_year;

        public string mpaarating;

        public string short_description;

        public string description;

        public Channel[] channels;

        /// <summary>
        /// Each entry pairs a service id with availability and a reason. The same Consumables type
        /// also appears in Similar and Related.
        /// </summary>
        public Consumables[] consumable_actions;

        /// <summary>
        /// runtime is text while duration is an int, and both are stored as delivered.
        /// </summary>
        public string runtime;

        public int duration;

        public PublicRating[] public_ratings;

        /// <summary>
        /// Category is shared with ChannelOwner, Similar, Related and Collaborator, and stores only
        /// an id and a name.
        /// </summary>
        public Category category;

        /// <summary>
        /// CommunityRating is also the type of my_rating and of each PublicRating.rating.
        /// </summary>
        public CommunityRating community_rating;

        public Review[] review;

        public Trailers[] trailers;

        public CastCrew[] cast_crew;

        public Popularity[] popularity;

        public Similar[] similar;

        /// <summary>
        /// Person fields follow; because entity kinds share this one record, title and person
        /// fields sit side by side.
        /// </summary>
        public string place_of_birth;

        public string profession;

        public string date_of_birth;

        public string birth_name;

        public string twitter_screen_name;

        public Collaborator[] collaborators;

        public Gallery[] alternate_images;

        public Tag tag;
        /// <summary>
        /// My rating for an entity
        /// </summary>
        public CommunityRating my_rating;

        public Self self;        
    }
    
    [Serializable]
    public class Channel
    {
        public string name;

        public string created;

        public string modified;

        public string image_large;

        public string image_medium;

        public string image_small;

        public string image_detail;

        public string uri;
        // "Channel uri for a channel that has its uri in the `uri` \nfield."
        public string channel_uri;

        public string type;

        public string users_uri;

        public string description;

        public bool is_public;

        /// <summary>
        /// ChannelOwner nests its own Category, the same type used by Data.
        /// </summary>
        public ChannelOwner owner;
    }

    [Serializable]
    public class ChannelOwner
    {
        public string name;

        public string users_uri;

        public string picture;

        public string style;

        public string image_medium;

        public string screen_name;

        public string uri;

        public string about_me;

        public string type;

        public bool is_public;

        public Category category;
    }
    
    [Serializable]
    public class Consumables
    {
        // Denotes whether action is available or not.
        public bool available;
        // ID of the service.
        public string id;
        // Outcome for why an action may not be available.
        public string reason;        
    }

    /// <summary>
    /// The Wishlist field keeps its capitalised name, so a reader that matches by name expects a
    /// key with that exact case.
    /// </summary>
    [Serializable]
    public class Tag
    {
        // Tag for Wishlist in the UI. Cannot be None or Blacklist
        public string Wishlist;
    }

    [Serializable]
    public class PublicRating
    {
        // The user's profile picture.
        public string picture;

        public string screen_name;
        
        public string created_time;

        public string type;

        public string users_uri;

        /// <summary>
        /// A long rather than an int, so ids above Int32.MaxValue still fit.
        /// </summary>
        public long users_id;

        // Whether or not the user marked the movie rating as public.
        public bool is_public;

        public CommunityRating rating;
    }

    [Serializable]
    public class Category
    {
        public int id;

        public string name;
    }

    [Serializable]
    public class CommunityRating
    {
        public string name;

        /// <summary>
        /// Only used in my_rating
        /// </summary>
        public string id;
    }

    [Serializable]
    public class Review
    {
        /// <summary>
        /// rating is text here, while Critic carries a numeric count and score.
        /// </summary>
        public string rating;

        public string action_name;

        public string provider;

        public Critic critic;
    }

    [Serializable]
    public class Critic
    {
        public int count;

        public string url;

        public int score;

        /// <summary>
        /// rotten, fresh and certified are separate flags, so more than one can be true at once;
        /// nothing here keeps them exclusive.
        /// </summary>
        public bool rotten;

        public bool fresh;

        public bool certified;
    }

    [Serializable]
    public class Trailers
    {
        public string url;

        public string thumbnail;

        public string provider;

        public string mpaarating;
    }

    [Serializable]
    public class CastCrew
    {
        public string id;

        public string name;

        public Participant[] participant;
    }

    [Serializable]
    public class Participant
    {
        public string image_large;

        public string image_medium;

        public string image_small;

        public string image_detail;

        public string image_portrait;

        public string image_copyright_medium;

        public string name;

        public string uri;

        /// <summary>
        /// An array, so one participant can carry several character names.
        /// </summary>
        public string[] character;
        
        public Self self;
    }

    /// <summary>
    /// Has four link fields; the Self type in EntityActionTvData has only href.
    /// </summary>
    [Serializable]
    public class Self
    {
        public string www;
        public string href;
        public string share;
        public string entity_path;
    }

    [Serializable]
    public class Popularity
    {
        public PopularityItems[] items;

        public string id;

        public string name;
    }

    [Serializable]
    public class PopularityItems
    {
        public int rank_delta;

        public string name;

        public int rank;
    }
    
    [Serializable]
    public class Similar
    {
        public string image_large;
        public string image_medium;
        public string image_small;
        public string image_detail;
        public string image_portrait;
        public string name;
        public string uri;
        public Self self;
        /// <summary>
        /// Similar carries a reduced set of Data's image, name and uri fields, plus its own
        /// consumable_actions and category.
        /// </summary>
        public Consumables[] consumable_actions;
        public Category category;
    }
    
    [Serializable]
    public class Gallery
    {
        public string image_copyright_large;

        public string image_portrait;

        public string image_copyright_medium;

        public string image_small;

        public string image_detail;

        public string caption;

        public string entity_uri;

        /// <summary>
        /// Links a gallery image to a Related record, which nests the same Category and Consumables
        /// types.
        /// </summary>
        public Related related_entity;
    }

    [Serializable]
    public class Related
    {
        public Category category;

        public string image_large;

        public string image_medium;

        public string image_small;

        public string image_portrait;

        public string image_detail;

        public string name;

        public Consumables[] consumable_actions;

        public string uri;

        /// <summary>
        /// A single consumable flag sits beside the per-service consumable_actions list, and
        /// nothing here keeps the two in step.
        /// </summary>
        public bool consumable;
    }
    
    [Serializable]
    public class Collaborator
    {
        public string image_large;

        public string image_copyright_large;

        public string image_medium;

        public string image_copyright_medium;

        public string image_small;

        public string image_portrait;

        public string image_detail;

        public string name;

        public string gender;

        public string uri;

        public Category category;

        public string[] collaborations;
    }
}
