/*
 * Plain data holders with public fields and no methods, all nested by reference: responses pair a
 * Status (message and code) with either one ChannelData, an array of them, or a channel plus its
 * entities. ChannelData in turn holds an Owner, a Self block and ChannelItem entries.
 */
namespace ChannelDataNS
{
	public class Status
	{
		public string message;
		public int code;
	}

	/// <summary>
	/// Carries a single channel; ChannelDataListing below has the same shape but with an array of
	/// channels.
	/// </summary>
	public class ChannelDataResponse
	{
		public Status status;
		public ChannelData data;
	}

	public class ChannelDataListing
	{
		public Status status;
		public ChannelData[] data;
	}

	public class ChannelData
	{
		public string name;
		public string channel_uri;
		public string users_uri;
		public string description;
		public string type;
		public string created;
		public string modified;
		public string image_large;
	    public string image_medium;
	    public string image_small;
	    public string image_detail;
	    public string image_detail_hd;
	    public string picture;
		public bool is_public;
		public int version;
		public Owner owner;
		public ChannelItem[] items;
		public Self self;
	}

    /// <summary>
    /// Holds only the items array, without the channel metadata that ChannelData carries alongside
    /// it.
    /// </summary>
    public class ChannelItems
    {
        public ChannelItem[] items;
    }

    public class ChannelItem
    {
        public string uri;
    }

	public class Owner
	{
	    public string picture;
	    public string style;
	    public string screen_name;
	    public string about_me;
	    public string type;
	    public string users_uri;
	    public bool is_public;
	}
    
    /// <summary>
    /// Keeps name, description, type and items from ChannelData, leaving out the owner, images,
    /// dates and self block.
    /// </summary>
    public class ChannelDataEncoding
    {
        public string name;
        public string description;
        public string type;
        public ChannelItem[] items;
    }

    /// <summary>
    /// Holds the same metadata as ChannelDataEncoding plus channel_uri and is_public, but no items.
    /// </summary>
    public class ChannelMetaEncoding
    {
        public string name;
        public string channel_uri;
        public string description;
        public string type;
        public bool is_public;
    }

	public class Self
	{
	    public string www;
	    public string href;
	    public string share;
	    public string entity_path;
	}

    /// <summary>
    /// Unlike ChannelDataListing, the data array holds entities, and the channel they belong to
    /// sits in its own field.
    /// </summary>
    public class ChannelEntityListing
    {
        public Status status;
        public ChannelData channel;
        public ChannelEntity[] data;
    }

    public class ChannelEntity
    {
        public string uri;
        public string name;
        public string short_description;
        public string image_small;
        public string image_medium;
        public string image_large;
        public string image_detail;
        public string banner_image_small;
        public string banner_image_medium;
        public string banner_image_portrait;
        public string banner_image_large;
        public string banner_image_detail;
        public string users_uri;
        public bool consumable;
        /// <summary>
        /// One main category, while subcategory and rating each allow several entries.
        /// </summary>
        public Category category;
        public Category[] subcategory;
        public Rating[] rating;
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
}
