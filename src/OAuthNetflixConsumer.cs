using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Calls the Netflix API for the linked Netflix user (EvleniaPrefs.netflixUserId), each request
/// signed with OAuth 1.0 (HMAC-SHA1). Calls block and return the reply's text; a refused request
/// throws with the reply's status in its message.
/// </summary>
public class OAuthNetflixConsumer
{
	/// <summary>
	/// Base url of the Netflix API.
	/// </summary>
	public static string apiBaseUrl = "http://api.netflix.example";

	private const string ConsumerKey = "YOUR_NETFLIX_CONSUMER_KEY";
	private const string ConsumerSecret = "YOUR_NETFLIX_CONSUMER_SECRET";

	private static readonly HttpClient client = new HttpClient();

	/// <summary>
	/// Adds the title to the user's disc queue ("Netflix:dvd") or instant queue.
	/// </summary>
	public string addToQueue(string titleHref, string serviceFilterId)
	{
		string queue = serviceFilterId == "Netflix:dvd" ? "disc" : "instant";
		string url = apiBaseUrl + "/users/" + EvleniaPrefs.instance.netflixUserId + "/queues/" + queue;
		Dictionary<string, string> form = new Dictionary<string, string> { { "title_ref", titleHref }, { "output", "json" } };

		HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
		request.Content = new FormUrlEncodedContent(form);
		request.Headers.TryAddWithoutValidation("Authorization", AuthorizationHeader("POST", url, form));
		using (HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult()) {
			response.EnsureSuccessStatusCode();
			return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
		}
	}

	private static string AuthorizationHeader(string method, string url, Dictionary<string, string> form)
	{
		SortedDictionary<string, string> oauth = new SortedDictionary<string, string>(StringComparer.Ordinal) {
			{ "oauth_consumer_key", ConsumerKey },
			{ "oauth_nonce", Guid.NewGuid().ToString("N") },
			{ "oauth_signature_method", "HMAC-SHA1" },
			{ "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
			{ "oauth_token", EvleniaPrefs.instance.netflixUserId },
			{ "oauth_version", "1.0" }
		};
		string parameters = string.Join("&", oauth.Concat(form)
			.Select(p => Escape(p.Key) + "=" + Escape(p.Value))
			.OrderBy(p => p, StringComparer.Ordinal));
		string baseString = method + "&" + Escape(url) + "&" + Escape(parameters);
		using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(ConsumerSecret) + "&"))) {
			oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
		}
		return "OAuth " + string.Join(", ", oauth.Select(p => Escape(p.Key) + "=\"" + Escape(p.Value) + "\""));
	}

	private static string Escape(string value)
	{
		return Uri.EscapeDataString(value ?? string.Empty);
	}
}
