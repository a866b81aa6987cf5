/*
 * Requests the first result item of a preset narrowed to one filter item, with a POST to
 * /api/preset/{preset}/result?item_offset=0&item_limit=1. init stores the preset, filter group,
 * ticket and preset index. RunOnMainThread starts a worker whose arguments, including the
 * serialized payload, are evaluated on the new thread. On 200 the worker enqueues the raw body,
 * the preset index as a string, and a fixed filter index of "-1"; anything else reports a network
 * error.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiSearchGroups Class.
// ++ 

public class EvleniaApiSearchGroups : EvleniaApiBase {
	
	private string preset;
	private string ticketGroup;
	private string ticket;
	private int presetIndex;
	
	// ++
	// ++  EvleniaApiSearchGroups
	// ++  Constructor
	// ++
	public EvleniaApiSearchGroups() {
	}
	
	// ++
	// ++  init
	// ++
	public void init(string preset, string filter, string ticket, int presetIndex) {
		base.init();
		this.preset = preset;
		// we can return metadata without a ticket_id to load a preset
		this.ticketGroup = filter;
		this.ticket = ticket;
		this.presetIndex = presetIndex;
	}
	
	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		string url = this.ApiProtocolScheme + this.ApiHostName 
			+ "/api/preset/" + this.preset + "/result?item_offset=0&item_limit=1";
			
		new Thread (() => { 
			worker (url, 
				this.serializeFilterPayload(), 
				this.presetIndex);
			}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string url, string requestBody, int presetIndex) {
		byte[] byteData = Encoding.UTF8.GetBytes(requestBody);

		EvleniaHTTP.Request req = preparePostRequest(url, byteData);

		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		while(!req.isDone) {
			Thread.Sleep(500);
		}

		if(req.response != null && req.response.status == 200) {
			List<string> valList = new List<string>();
			valList.Add(req.response.Text);
			valList.Add(presetIndex.ToString());
			// "-1" fills the filter-index slot, so the list follows the same data, preset index,
			// filter index order as the preset filter group request, but as strings.
			valList.Add("-1");
			this.Enqueue(valList);
		} else { // some kind of http exception!
			this.ReportNetworkError(req);
		}
	}
	
	private string serializeFilterPayload() {
		RotorData.GroupRequestPayloadDataWithFilters payloadData = 
			new RotorData.GroupRequestPayloadDataWithFilters();
		RotorData.GroupRequestPayloadFilter filterData = new RotorData.GroupRequestPayloadFilter();
		RotorData.GroupRequestPayloadPreset presetData = new RotorData.GroupRequestPayloadPreset();
		
		RotorData.GroupRequestPayloadFilter[] filterArray
			= new RotorData.GroupRequestPayloadFilter[1];
		RotorData.GroupRequestPayloadPreset[] presetArray
			= new RotorData.GroupRequestPayloadPreset[1];

		filterData.id = this.ticket;
		filterArray[0] = filterData;

		presetData.items = filterArray;
		presetData.filter = this.ticketGroup;
		presetArray[0] = presetData;

		payloadData.preset = this.preset;
		payloadData.filters = presetArray;
		
		// Always sends one default ServiceFilter and no category filters, unlike the preset filter
		// group payload.
		payloadData.service_filters =  new RotorData.ServiceFilter[] {new RotorData.ServiceFilter()};
	
		return JsonWriter.Serialize(payloadData);
	}
}
