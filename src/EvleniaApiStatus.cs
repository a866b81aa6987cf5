/*
 * Fetches the API status with a GET request on a background thread. A 200 reply's text is
 * enqueued; any other reply or a null response is reported as a network error.
 */
using System.Collections.Generic;
using System.Threading;

public class EvleniaApiStatus : EvleniaApiBase
{

    protected override void RunOnMainThread()
    {
        Thread t = new Thread(() =>
        {
            worker();
        });
        t.Start();
    }

    public override void init()
    {
        base.init();

    }

    private void worker()
    {
        string url = ApiProtocolScheme + ApiHostName + "/api/status";
        EvleniaHTTP.Request request = prepareGetRequest(url, false);
        // Logs only whether a Cookie header is present, as "set" or "none", never its value.
        EvleniaLogger.instance.Log("API Status Cookie: " + (string.IsNullOrEmpty(request.GetHeader("Cookie")) ? "none" : "set"));
        request.Send();

        // Polls every 100 ms on the worker thread until the request is done.
        while (!request.isDone)
            Thread.Sleep(100);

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
