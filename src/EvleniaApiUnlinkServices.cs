/*
 * Unlinks a named service by sending a GET request to its delete path on a background thread. The
 * response text is enqueued on a 200 reply; otherwise a network error is reported.
 */
using System.Collections.Generic;
using System.Threading;

public class EvleniaApiUnlinkServices : EvleniaApiBase
{
    private string m_serviceName;

    public void init(string serviceName)
    {
        base.init();

        m_serviceName = serviceName;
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
        // Example: a service name of "svc" gives the path /api/svc/delete. init must set the name
        // before the thread runs.
        string url = ApiProtocolScheme + ApiHostName + "/api/" + m_serviceName + "/delete";
        EvleniaHTTP.Request request = prepareGetRequest(url, false);
        request.Send();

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
