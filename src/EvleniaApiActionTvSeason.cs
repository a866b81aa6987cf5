using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Class of thread-enabled calls that works with the Evlenia API to return action season data for TV Series
/// </summary>
public class EvleniaApiActionTvSeason : EvleniaApiBase {
    private string m_uri;

    public void init(string uri)
    {
        m_uri = uri;
    }

    protected override void RunOnMainThread()     
    {
        new Thread(() => {
            this.worker();
        }).Start();
    }

    /// <summary>
    /// Reads m_uri on the worker thread, so calling init again before this runs changes which uri
    /// is fetched.
    /// </summary>
    private void worker() 
    {
        
        string requestUrl = ApiProtocolScheme + ApiHostName + "/api/view/" + m_uri + "/season";
        
        EvleniaHTTP.Request httpRequest = this.prepareGetRequest(requestUrl, false);
        httpRequest.Send();
        
        while (!httpRequest.isDone)
            Thread.Sleep(100); // emulate some wait
        
        if (httpRequest.response != null && httpRequest.response.status == 200)
        {
            List<string> list = new List<string>();
            list.Add(httpRequest.response.Text);
            Enqueue(list); // Adds to queue ready for dequeue() from main thread
        }
        else
        {
            ReportNetworkError(httpRequest);
        }
    }

}
