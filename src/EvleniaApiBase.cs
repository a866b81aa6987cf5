/*
 * Base for API calls that do their HTTP work on worker threads and hand results back through
 * locked queues. The constructor reads header values, finds the error handler and sets the cache
 * time. run records the start time, then calls the subclass's RunOnMainThread, which in the shown
 * subclasses starts a thread. Workers push results with Enqueue or EnqueueObject, and the main
 * thread polls Dequeue or DequeueObject, which return null when empty. Failures go through
 * ReportNetworkError, which sets errorCode and notifies the handler.
 */
using System;
using System.Net;
using System.Threading;
using Ionic.Zlib;
using Prime31;
using System.Collections.Generic;
using UnityEngine;

public abstract class EvleniaApiBase
{
	// QUEUE FOR PROCESSING JSON FOR GENERIC & PAGED ITEMS
	private Queue<List<string>> m_JsonQueue;
	private Queue<List<object>> m_JsonQueueObject;
	
	// USED TO ENSURE THREAD SAFETY WHEN ACCESSING THE QUEUES
	private object m_queueLock;
	private string m_presetId;
	
	private string m_hostName;
	
	private string m_userAgent;
	private string m_cookie;

	private EvleniaApiErrorHandler m_errorHandler;

	protected abstract void RunOnMainThread();
	
	public EvleniaErrorCodes errorCode { get; set;}
	
	protected string Cookie { get; private set;}
	protected string UserAgent { get; private set;}
	/// <summary>
	/// It has a private setter, and the constructor sets it to 0.
	/// </summary>
	protected long ApiCacheTimeLengthSec { get; private set; }
	protected string ApiHostName { get; private set; }
	protected string ApiProtocolScheme { get; private set; }
	protected string Accept { get; private set; }
	protected string ContentType { get; private set; }

	
	protected EvleniaApiBase()
	{
		// init is virtual, so an override would run here, before the derived constructor body.
		init();
		m_JsonQueue = new Queue<List<string>>();
		m_JsonQueueObject = new Queue<List<object>>();
		m_queueLock = new object();		
		ApiCacheTimeLengthSec = 0;
		
		ApiProtocolScheme = EvleniaApiHttpHeader.instance.ProtocolScheme;
		
		// Uses Unity's object lookup, so construction must happen on the main thread while an
		// object tagged "Global Scripts" with an EvleniaApiErrorHandler exists.
		m_errorHandler = GameObject.FindGameObjectWithTag("Global Scripts").GetComponent<EvleniaApiErrorHandler>();
		errorCode = EvleniaErrorCodes.NoError;
	}

	protected EvleniaHTTP.Request prepareGetRequest(string url, bool useCache = false)
	{
		EvleniaHTTP.Request request = new EvleniaHTTP.Request("get",url, useCache);
		request.AddHeader("Accept",Accept);
		request.AddHeader("Content-Type",ContentType);
		request.AddHeader("Cookie",Cookie);
		request.AddHeader("user-agent",UserAgent);

		return request;
	}	
	
	protected EvleniaHTTP.Request preparePostRequest(string url, byte[] rawData)
	{
		EvleniaHTTP.Request request = new EvleniaHTTP.Request("post",url, rawData);
		request.AddHeader("Accept",Accept);
		request.AddHeader("Content-Type",ContentType);
		request.AddHeader("Cookie",Cookie);
		request.AddHeader("user-agent",UserAgent);
		// Posts turn off gzip acceptance, which get and delete requests leave at the request's
		// default.
		request.acceptGzip = false;

		return request;
	}
	
	protected EvleniaHTTP.Request prepareDeleteRequest(string url, bool useCache = false)
	{
		EvleniaHTTP.Request request = new EvleniaHTTP.Request("delete",url,useCache);
		request.AddHeader("Accept",Accept);
		request.AddHeader("Content-Type",ContentType);
		request.AddHeader("Cookie",Cookie);
		request.AddHeader("user-agent",UserAgent);
		
		return request;
	}

	protected void ReportNetworkError(EvleniaHTTP.Request r)
	{
		// Only a SocketException becomes NoInternetConnection. Every other failure, including a
		// non-200 status, becomes NotHandled.
		errorCode = GetErrorCodeFromResponse(r);
		m_errorHandler.ReportNetworkError(errorCode);
	}
	
	protected void ReportNullData()
	{
		errorCode = EvleniaErrorCodes.NullData;
		m_errorHandler.ReportNullData();
	}

	public virtual void init()
	{
		Cookie = EvleniaApiHttpHeader.instance.Cookie;
		UserAgent = EvleniaApiHttpHeader.instance.UserAgent;
		ApiHostName = EvleniaApiHttpHeader.instance.HostName;
		Accept = EvleniaApiHttpHeader.instance.Accept;
		ContentType = EvleniaApiHttpHeader.instance.ContentType;
	}
	
	//NSThread enqueueing items
	public void Enqueue(List<string> json)
	{
		// Logs the whole seconds elapsed since run set m_beginRun.
		EvleniaLogger.instance.Log(string.Format("{0} took {1} secs to process.", GetType().Name, DateTime.Now.toEpochTime() - m_beginRun), false);
		
		m_errorHandler.ReportNetworkSuccess();
		// Only the first element is parsed as a status wrapper. A null result, a missing status or
		// code 200 counts as success and the list is queued. For example, code 403 sets Forbidden
		// and drops the list, even though ReportNetworkSuccess has already been called.
		var apiResult = JsonFx.Json.JsonReader.Deserialize<ApiResultStatus>(json[0]);
		if (apiResult == null || apiResult.status == null || apiResult.status.code == 200)
		{
			errorCode = EvleniaErrorCodes.NoError;
			lock (m_queueLock) {
				m_JsonQueue.Enqueue(json);
			}
		}
		else
		{
			errorCode = apiResult.ConvertStatusToErrorCode();
		}
	}
	
	//NSThread enqueueing items
	public void EnqueueObject(List<object> obj)
	{
		EvleniaLogger.instance.Log(string.Format("{0} took {1} secs to process.", GetType().Name, DateTime.Now.toEpochTime() - m_beginRun), false);
		
		// Unlike Enqueue, the content is not inspected, so errorCode is always reset to NoError.
		errorCode = EvleniaErrorCodes.NoError;
		m_errorHandler.ReportNetworkSuccess();
		lock (m_queueLock) {
			m_JsonQueueObject.Enqueue(obj);
		}
	}
	
	//Main Thread Dequeueing items
	public List<string> Dequeue()
	{
		// Returns the oldest list first, or null when the queue is empty.
		List<string> item = null;
		lock (m_queueLock) {
			if(m_JsonQueue.Count > 0) {
				item = m_JsonQueue.Dequeue();
			}
		}
		return item;
	}
	
	public List<object> DequeueObject()
	{
		List<object> item = null;
		lock (m_queueLock) {
			if(m_JsonQueueObject.Count > 0) {
				item = m_JsonQueueObject.Dequeue();
			}
		}
		return item;
	}
	
	long m_beginRun;
	public void run()
	{
		// Set before the subclass starts work, so the timings logged in Enqueue cover the whole
		// call.
		m_beginRun = DateTime.Now.toEpochTime();
		RunOnMainThread();
	}

	private EvleniaErrorCodes GetErrorCodeFromResponse(EvleniaHTTP.Request request)
	{
		if (request.exception != null && request.exception is System.Net.Sockets.SocketException)
		{
			return EvleniaErrorCodes.NoInternetConnection;
		}
		
		return EvleniaErrorCodes.NotHandled;
	}

	/// <summary>
	/// Mirrors a top-level "status" field in an API response.
	/// </summary>
	class ApiResultStatus
	{
		public RotorData.Status status;

		public EvleniaErrorCodes ConvertStatusToErrorCode()
		{
			if (this.status.code == 200)
			{
				return EvleniaErrorCodes.NoError;
			}
			else if (this.status.code == 403)
			{
				return EvleniaErrorCodes.Forbidden;
			}

			return EvleniaErrorCodes.NotHandled;
		}
	}
}
