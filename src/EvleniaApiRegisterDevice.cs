/*
 * Registers a device for the current user by POSTing JSON with authToken, deviceId and serviceName
 * to /api/user/me/device/register. post runs base.init, stores the three values and calls run.
 * RunOnMainThread serializes them through the private DeviceRegistration class, and a worker
 * thread sends the body, polling every 100 ms. On 200 the response body is enqueued as a one-item
 * list; a null response or any other status reports a network error.
 */
using System.Text;
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;

// ++
// ++ EvleniaApiRegisterDevice Class.
// ++

public class EvleniaApiRegisterDevice : EvleniaApiBase {
	private string m_authToken;
	private string m_deviceId;
	private string m_serviceName;
	/// <summary>
	/// Its public field names are the JSON keys the endpoint receives, so they must stay as
	/// written.
	/// </summary>
	private class DeviceRegistration {
		public string authToken;
		public string deviceId;
		public string serviceName;
    }
	
	// ++
	// ++  EvleniaApiRegisterDevice
	// ++  Constructor
	// ++
	public EvleniaApiRegisterDevice() {
	}
	
	public void post(string authToken, string deviceId, string serviceName) {
        base.init();
		m_authToken = authToken;
		m_deviceId = deviceId;
		m_serviceName = serviceName;
		run();
	}

	// ++
	// ++  RunOnMainThread
	// ++
	protected override void RunOnMainThread () {
		DeviceRegistration data = new DeviceRegistration();
		data.authToken = m_authToken;
		data.deviceId = m_deviceId;
		data.serviceName = m_serviceName;
	
		string jsonString = JsonWriter.Serialize(data);
				
		new Thread (() => {
			worker (jsonString);
		}).Start();
	}
	
	// ++
	// ++  doWorkerThread
	// ++
	private void worker(string requestBody) {
		string url = this.ApiProtocolScheme + this.ApiHostName + "/api/user/me/device/register";
		byte[] byteData = Encoding.UTF8.GetBytes(requestBody);
		EvleniaHTTP.Request req = preparePostRequest(url, byteData);
		
		// ++
		// ++ Client Submitting Requests to Server
		// ++
		req.Send();
		while(!req.isDone)
		{
			Thread.Sleep(100);
		}
		
		if(req.response != null && req.response.status == 200) {
			List<string> valList = new List<string>();
			valList.Add(req.response.Text);
			this.Enqueue(valList);
		} else {						// some kind of http exception!
			this.ReportNetworkError(req);
		}
	}
}
