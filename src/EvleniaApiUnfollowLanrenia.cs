/*
 * Sends a DELETE request to the user's following list for one uri on a background thread. On a 200
 * reply it enqueues the response text followed by that uri, so the receiver can tell which entry
 * was removed. Any other status or a null response is reported as a network error.
 */
using System.Collections.Generic;
using System.Threading;

public class EvleniaApiUnfollowLanrenia : EvleniaApiBase
{
	private string _uri2unfollow;
	
	public void init(string uri)
	{
		base.init();

		_uri2unfollow = uri;
	}

    protected override void RunOnMainThread()
    {
        Thread t = new Thread(() =>
        {
            worker(_uri2unfollow);
        });
        t.Start();
    }

    private void worker(string uri)
    {
		// The uri is appended to the path as given; init must store it before the thread starts.
		string url = ApiProtocolScheme + ApiHostName + "/api/user/me/following/" + uri;
		
        EvleniaHTTP.Request request = prepareDeleteRequest(url, false);
        request.Send();

        while (!request.isDone)
            Thread.Sleep(100);

        if (request.response != null)
        {

            List<string> parameters = new List<string>();
            if (request.response.status == 200)
            {
                parameters.Add(request.response.Text);
				parameters.Add(uri);
                Enqueue(parameters);
            }
            else
                ReportNetworkError(request);

        }
		// null check for response before accessing status or text
        else
            ReportNetworkError(request);
    }
}
