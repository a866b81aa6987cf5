/*
 * Field-only shapes for filter and preset listings and for group request payloads. Each root type
 * pairs a data array with the Status shape from the login data. Presets list items whose children
 * refer to other entries by id and type. Request payloads name a preset along with service and
 * category filters.
 */
namespace RotorData
{
	public class FilterDataItem
	{
		public int count;
		public string id;
		public string name;
		public string image;
		public string style;
		public string first_name;
		public string type;
	}

	public class GroupRequestPayloadFilter
	{
		public string id;
	}
	
	public class FilterData
	{
		public string name;
		public string type;
		public string id;
		public string style;
		public FilterDataItem[] items;
	}

	public class GroupRequestPayloadPreset
	{
		public string filter;
		public GroupRequestPayloadFilter[] items;
	}
	
	public class ServiceFilter
	{
		public string id;
		public bool enabled;
	}

	public class ServiceFilterEncoding
	{
		public string id;
		public string name;
		public string[] service_filters;
	}

	public class GroupRequestPayloadData
	{
		public string preset;
		public ServiceFilter[] service_filters;
		public int[] category_filters;
	}

	/// <summary>
	/// Same fields as GroupRequestPayloadData plus filters, each naming a filter and the item ids
	/// chosen for it.
	/// </summary>
	public class GroupRequestPayloadDataWithFilters
	{
		public string preset;
		public GroupRequestPayloadPreset[] filters;
		public ServiceFilter[] service_filters;
		public int[] category_filters;
	}

	public class FilterDataRoot
	{
		public FilterData[] data;
		public Status status;
	}
	public class PresetDataRoot
	{
		public PresetData[] data;
		public Status status;
	}

	public class PresetData
	{
		public string name;
		public string id;
		public string style;
		public PresetDataItem[] items;
	}

	public class PresetDataItem
	{
		public string name;
		public string id;
		public PresetDataItemChildren[] children;
		public bool allow_filtering; // default this to true
        /// <summary>
        /// Sets allow_filtering to true at construction, so an instance stays filterable unless the
        /// field is later assigned false.
        /// </summary>
        public PresetDataItem()
        {
            allow_filtering = true;
        }
    }

	public class PresetDataItemChildren
	{
		public string id;
		public string type;
	}
}
