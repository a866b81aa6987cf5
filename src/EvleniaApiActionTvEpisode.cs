using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Class of thread-enabled calls that works with the Evlenia API to return action season data for TV Series
/// </summary>
public class EvleniaApiActionTvEpisode : EvleniaApiBase {
    private string m_uri;
    private int m_season;
    /// <summary>
    /// Entries are never evicted.
    /// </summary>
    private Dictionary<string, string> _cache = new Dictionary<string, string>();

    public void init(string uri, int season)
    {
        m_uri = uri;
        m_season = season;
    }

    /// <summary>
    /// The request blocks while it polls, so it runs on its own thread. The uri and season are read
    /// when the thread starts, not when init was called.
    /// </summary>
    protected override void RunOnMainThread()     
    {
        new Thread(() => {
            this.worker(this.m_uri, this.m_season);
        }).Start();
    }

    private void worker(string uri, int season) 
    {
        List<string> list = new List<string>();
        
        // build a hash key
        string key = this.lookupCacheHashKey(uri, season);

        // The season fetches share the cache from their threads, so it is only touched under its
        // lock.
        string cachedText;
        bool isCached;
        lock (this._cache) isCached = this._cache.TryGetValue(key, out cachedText);
        if(isCached == true)
        {
            // fill-out the request, then move on and exit.
            list.Add(cachedText);
            list.Add(season.ToString());
            Enqueue(list); // Adds to queue ready for dequeue() from main thread
        }
        else
        {
            // build the get request
            string requestUrl = ApiProtocolScheme + ApiHostName + "/api/view/" + uri +
                "/season?sequence=" + season;
            
            EvleniaHTTP.Request httpRequest = this.prepareGetRequest(requestUrl, false);
            httpRequest.Send();
            
            // Polls every 100 ms until the request finishes. There is no timeout.
            while (!httpRequest.isDone)
                Thread.Sleep(100); // emulate some wait
            
            if (httpRequest.response != null && httpRequest.response.status == 200)
            {
                list.Add(httpRequest.response.Text);
                list.Add(season.ToString());
                Enqueue(list); // Adds to queue ready for dequeue() from main thread

                // cache the season data
                lock (this._cache) {
                    if(this._cache.ContainsKey(key)) {
                        this._cache.Remove(key);
                    }
                    
                    this._cache.Add(key, httpRequest.response.Text);
                }
            }
            else
            {
                // On failure nothing is queued, so the model keeps its cleared episodeGroup.
                ReportNetworkError(httpRequest);
            }
        }
    }

    // Generates a cache key from the uri and season.
    private string lookupCacheHashKey(string uri, int season) 
    {
        string key = uri + season.ToString();
        return key.GetHashCode().ToString();
     }

}
