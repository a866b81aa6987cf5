/*
 * Plain data classes for an entity's available actions. ActionDetail holds the entity uri, a
 * status with message and code, and ServiceAction entries that carry names, prices, availability
 * strings and nested link objects.
 */
using System.Collections.Generic;

namespace EntityActionData {
	public class ActionDetail {
		public string entityUri;
		public ServiceAction[] data;
		public Status status;

		/// <summary>
		/// Returns a new list of the actions whose service_filter_id equals serviceId, in array
		/// order, or an empty list when none match. A null data array throws.
		/// </summary>
		public List< ServiceAction > GetActionsForService ( string serviceId ) {
			List< ServiceAction > actions = new List<ServiceAction>();
			for( int i = 0; i < data.Length; ++i ) {
				if (data[i].service_filter_id == serviceId) {
					actions.Add(data[i]);
				}
			}
			return actions;

		}
	}
	public class Status {
		public string message;
		public int code;
	}
	public class ServiceAction {
		public string name;
		public string format;
		public string url;
		public string price;
		public string action_name;
		public string action_description;
		public string service_filter_id;
		public string key;
		public string play_key;
		public string provider;
		public string hd_price;
		public string sd_price;
		public string available_from;
		public string available_to;
		public int action_id;
		public Extra url_app;
		public Self self;
	}
	public class Self {
		public string href;
	}
	public class Extra {
		public string scheme;
		public string href;
		public string app_store;
		public string player;
		public string www;
	}
}
