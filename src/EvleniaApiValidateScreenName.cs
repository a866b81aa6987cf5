/*
 * Checks a screen name with the API on a background thread. The name is wrapped in a small object,
 * serialized to JSON and sent as a UTF-8 POST body. On a 200 reply the response text is enqueued;
 * otherwise a network error is reported.
 */
using System.Collections.Generic;
using System.Threading;
using JsonFx.Json;
using System.Text;

public class EvleniaApiValidateScreenName : EvleniaApiBase
{
	
	/// <summary>
	/// JsonFx serializes this into a body with a single screen_name field.
	/// </summary>
	private class ScreenName{
        public string screen_name;
    }
    private string _screenName;
    public void init(string screenName)
    {        
		base.init();
       
        _screenName = screenName;
    }

    protected override void RunOnMainThread()
    {
        Thread t = new Thread(() =>
        {
            worker(_screenName);
        });
        t.Start();
    }

    private void worker(string screenName)
    {
		ScreenName bodyObj = new ScreenName();
        bodyObj.screen_name = screenName;
        string body = JsonWriter.Serialize(bodyObj);
        byte[] payload = UTF8Encoding.UTF8.GetBytes(body);

        string url = ApiProtocolScheme + ApiHostName + "/api/authorization/checkscreenname";

        EvleniaHTTP.Request request = preparePostRequest(url, payload);
        request.Send();

        // Polls every 30 ms, more often than the 100 ms used by the other request classes here.
        while (!request.isDone)
            Thread.Sleep(30);

        if (request.response != null && request.response.status == 200)
        {
            List<string> parameters = new List<string>();
            parameters.Add(request.response.Text);
            Enqueue(parameters);
        }
        else
            ReportNetworkError(request);

    }
}
