/*
 * Requests the first item of a preset's result with a POST to
 * /api/preset/{preset}/result?item_offset=0&item_limit=1, and hands back the parsed group data
 * with the indices it was asked for. init stores every parameter. RunOnMainThread picks the
 * payload on the calling thread: the filtered form when filterItemIndex is zero or more, the
 * preset-only form when it is negative. It then starts a worker with the URL, the body and both
 * indices. The worker polls every 500 ms, deserializes a 200 body into PresetGroupsData, and
 * enqueues an object list of data, presetIndex and filterIndex.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using Prime31;
using JsonFx.Json;

// ++
// ++ EvleniaApiPresetFilterGroups Class.
// ++ 

public class EvleniaApiPresetFilterGroups : EvleniaApiBase {
	
	private string preset;
	private string ticketGroup;
	private string ticket;
	private bool allowFiltering;
	private int mediaTypeFilter;
	private bool showOnlyMyServices;

    /// <summary>
    /// Callers can read these; the same values are also passed by value to the worker and returned
    /// in the enqueued list.
    /// </summary>
    public int presetIndex { get; private set; }
    public int filterItemIndex { get; private set; }
	
	// ++
	// ++  EvleniaApiPresetFilterGroups
	// ++  Constructor
	// ++
	public EvleniaApiPresetFilterGroups() {
	}

	// ++
	// ++  init
	// ++
	public void init(string preset, string filter, string ticket, 
		bool allowFiltering, int presetIndex, int filterIndex, int mediaTypeFilter,
		bool showOnlyMyServices) {
		base.init();
		this.preset = preset;
		// we can return metadata without a ticket_id to load a preset
		this.ticketGroup = filter;
		this.ticket = ticket;
		this.allowFiltering = allowFiltering;
        this.presetIndex = presetIndex;
        this.filterItemIndex = filterIndex;
        this.mediaTypeFilter = mediaTypeFilter;
        this.showOnlyMyServices = showOnlyMyServices;
	}
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/preset/" + this.preset + "/result?item_offset=0&item_limit=1";

		string jsonString;
		if (this.filterItemIndex >= 0) {
			jsonString = this.serializeFilterPayload();
		} else {
			jsonString = this.serializeNonFilterPayload();
		}
		new Thread (() => { 
			worker (url, 
				jsonString,
        		this.presetIndex,
        		this.filterItemIndex);
			}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string url, string requestBody, int presetIndex, int filterIndex) {
		byte[] byteData = Encoding.UTF8.GetBytes(requestBody);

		// Taken before the request is prepared, so the logged duration covers preparing, sending,
		// polling and parsing.
		long start = DateTimeExtensions.toEpochTime(DateTime.Now);
		EvleniaHTTP.Request req = preparePostRequest(url, byteData);

		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		while(!req.isDone) {
			Thread.Sleep(500);
		}

		if(req.response != null && req.response.status == 200) {
			String fetchGroups = req.response.Text;
			RotorData.PresetGroupsData presetGroupsData = null;
			// A parse failure is only logged. presetGroupsData stays null, and the finally block
			// still enqueues it, so consumers must handle a null first item arriving with the
			// correct indices.
			try {
				presetGroupsData = 
					JsonReader.Deserialize<RotorData.PresetGroupsData>(fetchGroups);

				long end = DateTimeExtensions.toEpochTime(DateTime.Now);
				EvleniaLogger.instance.Log("Fetch Group Metadata took " 
					+ (end-start) + " secs", false);
			} 
			catch(Exception e) {
				EvleniaLogger.instance.Log(e.ToString(), false);
			}
			finally {
                // An object list, rather than strings, lets the parsed data and the two ints
                // travel without re-serialization. Its order is data, presetIndex, filterIndex.
                List<System.Object> valList = new List<System.Object>();
                valList.Add(presetGroupsData);
                valList.Add(presetIndex);
                valList.Add(filterIndex);
				EnqueueObject(valList);
			}
			return;
		}
		
		// some kind of http exception!
		this.ReportNetworkError(req);
	}
				
				/// <summary>
				/// Builds one preset entry that holds one filter item, whose id is the ticket,
				/// under the filter group name, plus service filters and optional category filters.
				/// For example: preset p, filters [{filter: group, items: [{id: ticket}]}].
				/// </summary>
				private string serializeFilterPayload() {
					RotorData.GroupRequestPayloadDataWithFilters payloadData = 
						new RotorData.GroupRequestPayloadDataWithFilters();
					RotorData.GroupRequestPayloadFilter filterData = 
						new RotorData.GroupRequestPayloadFilter();
					RotorData.GroupRequestPayloadPreset presetData = 
						new RotorData.GroupRequestPayloadPreset();
					
					RotorData.GroupRequestPayloadFilter[] filterArray = 
						new RotorData.GroupRequestPayloadFilter[1];
					RotorData.GroupRequestPayloadPreset[] presetArray = 
						new RotorData.GroupRequestPayloadPreset[1];
					
					filterData.id = this.ticket;
					filterArray[0] = filterData;
					
					presetData.items = filterArray;
					presetData.filter = this.ticketGroup;
					presetArray[0] = presetData;
					
					payloadData.preset = this.preset;
					payloadData.filters = presetArray;
					// the true flag for "myservices" shows only services the user can access.
					if (showOnlyMyServices) {
						payloadData.service_filters = 
							new RotorData.ServiceFilter[] {
								new RotorData.ServiceFilter() { id = "myservices", enabled = true }
								};
					} else {
						// Without the myservices flag, a single default-constructed ServiceFilter
						// is sent, whatever its fields default to.
						payloadData.service_filters =  new RotorData.ServiceFilter[] {new RotorData.ServiceFilter()};
					}
					// When allowFiltering is false, category_filters is left unset regardless of
					// the media type.
					if (this.allowFiltering) {
						// Movies and TV send their category; any other value sends no category
						// filter.
						switch (this.mediaTypeFilter) {
                    		case (int)ServiceFilterModel.VisibleMediaType.Movies:
                        		payloadData.category_filters = new int[1];
                        		payloadData.category_filters[0] = (int)HardCodedEvleniaData.EntityType.Movie;
                        		break;
                       		case (int)ServiceFilterModel.VisibleMediaType.TV:
                        		payloadData.category_filters = new int[1];
                        		payloadData.category_filters[0] = (int)HardCodedEvleniaData.EntityType.TV;
                        		break;
                    	}
					}
					return JsonWriter.Serialize(payloadData);
				}
				
				/// <summary>
				/// Handles categories the same way as serializeFilterPayload, but always sends the
				/// default service filter, even when showOnlyMyServices is set, and builds no
				/// filters array.
				/// </summary>
				private string serializeNonFilterPayload() {
					RotorData.GroupRequestPayloadData payloadData = 
						new RotorData.GroupRequestPayloadData();
					
					payloadData.preset = this.preset;
					payloadData.service_filters =  new RotorData.ServiceFilter[] {new RotorData.ServiceFilter()};
					if (this.allowFiltering) {
						switch (this.mediaTypeFilter) {
                    		case (int)ServiceFilterModel.VisibleMediaType.Movies:
                        		payloadData.category_filters = new int[1];
                        		payloadData.category_filters[0] = (int)HardCodedEvleniaData.EntityType.Movie;
                        		break;
                       		case (int)ServiceFilterModel.VisibleMediaType.TV:
                        		payloadData.category_filters = new int[1];
                        		payloadData.category_filters[0] = (int)HardCodedEvleniaData.EntityType.TV;
                        		break;
                    	}
					}
					return JsonWriter.Serialize(payloadData);
				}
}
