/*
 * Sends a service filter preset to the API as a JSON POST body on a background thread. The
 * response text is passed on through Enqueue, or a network error is reported. init must run first
 * so the preset is stored before the thread reads it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Text;

public class EvleniaApiServiceFilterUpdate : EvleniaApiBase
{
	private GlobalServiceFilter.ServiceFilterPreset presetToUpdate;
	
	public void init(GlobalServiceFilter.ServiceFilterPreset preset)
	{
		base.init();
		presetToUpdate = preset;
	}

    protected override void RunOnMainThread()
    {
        Thread t = new Thread(() =>
        {
			worker();
        });
        t.Start();
    }
	
	private void worker()
	{
		string url = ApiProtocolScheme + ApiHostName + "/api/servicefilter/service_filter_preset";
		string serializedPreset = JsonFx.Json.JsonWriter.Serialize(presetToUpdate);
		byte[] payload = UTF8Encoding.UTF8.GetBytes(serializedPreset);
		EvleniaHTTP.Request request = preparePostRequest(url, payload);
		request.Send();
		
		// Blocks this worker thread, checking every 100 ms, until the request finishes.
		while (!request.isDone)
			Thread.Sleep(100);
			
		// null check for response before accessing status
		if (request.response != null && request.response.status == 200)
		{
			List<string> parameters = new List<string>();
			string responseString = request.response.Text;
			parameters.Add(responseString);
			Enqueue(parameters);			
		}
		else
			ReportNetworkError(request);
	}
}
