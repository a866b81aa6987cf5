/*
 * Sends one HTTP request per Request object on a background thread, through a single shared
 * HttpClient with cookies off, a 60-second timeout and built-in decompression off. The caller sets
 * fields and headers, calls Send, and polls isDone. Run writes response or exception before
 * setting the volatile done flag, so a caller that sees isDone true also sees them. Requests with
 * useCache set send the last ETag stored for their URI as If-None-Match.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EvleniaHTTP
{
	/// <summary>
	/// One HTTP request, sent on a worker thread; the caller polls isDone. Failures never throw:
	/// they end in exception, with the raw SocketException when the server can't be reached.
	/// </summary>
	public class Request
	{
		private static readonly HttpClient client = new HttpClient(new HttpClientHandler {
			UseCookies = false,
			AutomaticDecompression = System.Net.DecompressionMethods.None
		}) { Timeout = TimeSpan.FromSeconds(60) };

		// ETags of the useCache requests, by url, shared by all requests.
		private static readonly Dictionary<string, string> etags = new Dictionary<string, string>();

		public string method;
		public string uri;
		public byte[] bytes;
		public bool useCache;
		public bool acceptGzip = true;
		public Response response;
		public Exception exception;

		private volatile bool done;
		private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

		public bool isDone { get { return done; } }

		public Request(string method, string uri, bool useCache)
		{
			// The method is upper-cased, so "post" and "POST" send the same verb.
			this.method = method.ToUpperInvariant();
			this.uri = uri;
			this.useCache = useCache;
		}

		public Request(string method, string uri, byte[] bytes) : this(method, uri, false)
		{
			this.bytes = bytes;
		}

		public void AddHeader(string name, string value)
		{
			// Names are trimmed and lower-cased, which makes GetHeader case-insensitive.
			// Duplicates are kept, and GetHeader returns the first; a missing header reads as "".
			headers.Add(new KeyValuePair<string, string>(name.Trim().ToLowerInvariant(), value.Trim()));
		}

		public string GetHeader(string name)
		{
			name = name.Trim().ToLowerInvariant();
			foreach (KeyValuePair<string, string> header in headers) {
				if (header.Key == name) {
					return header.Value;
				}
			}
			return string.Empty;
		}

		public void Send()
		{
			new Thread(Run) { IsBackground = true }.Start();
		}

		private void Run()
		{
			try {
				HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri);
				if (bytes != null) {
					message.Content = new ByteArrayContent(bytes);
				}
				foreach (KeyValuePair<string, string> header in headers) {
					// Headers the message rejects, such as content headers, move to the body's
					// headers and replace any earlier value. Without a body, they are dropped.
					if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null) {
						message.Content.Headers.Remove(header.Key);
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				if (acceptGzip) {
					message.Headers.TryAddWithoutValidation("accept-encoding", "gzip");
				}
				string etag;
				lock (etags) {
					// The lock is needed because every request thread reads and writes the shared
					// ETag table.
					if (useCache && etags.TryGetValue(uri, out etag)) {
						message.Headers.TryAddWithoutValidation("if-none-match", etag);
					}
				}

				using (HttpResponseMessage reply = client.SendAsync(message).GetAwaiter().GetResult()) {
					byte[] body = reply.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					// Handler decompression is off, so the body is gunzipped here once for each
					// "gzip" encoding listed.
					foreach (string encoding in reply.Content.Headers.ContentEncoding) {
						if (encoding == "gzip") {
							body = Ionic.Zlib.GZipStream.UncompressBuffer(body);
						}
					}
					// An ETag is stored only for useCache requests, and a newer one overwrites the
					// old.
					if (useCache && reply.Headers.ETag != null) {
						lock (etags) {
							etags[uri] = reply.Headers.ETag.ToString();
						}
					}
					response = new Response {
						status = (int)reply.StatusCode,
						message = reply.ReasonPhrase,
						bytes = body,
						Text = Encoding.UTF8.GetString(body)
					};
				}
			} catch (HttpRequestException e) {
				// The innermost SocketException is kept when there is one; otherwise the
				// HttpRequestException itself is kept.
				exception = (Exception)FindSocketException(e) ?? e;
			} catch (OperationCanceledException) {
				// HttpClient reports its timeout as a cancellation, which becomes a
				// TimeoutException naming the URI.
				exception = new TimeoutException("No reply from " + uri);
			} catch (Exception e) {
				exception = e;
			}
			// done is set on every path, after response or exception.
			done = true;
		}

		private static SocketException FindSocketException(Exception e)
		{
			for (; e != null; e = e.InnerException) {
				if (e is SocketException) {
					return (SocketException)e;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The reply to a Request: status code, reason phrase and the body as bytes and UTF-8 text.
	/// </summary>
	public class Response
	{
		public int status;
		public string message;
		public byte[] bytes;
		public string Text = string.Empty;
	}
}
