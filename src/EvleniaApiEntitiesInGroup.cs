using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;

using Prime31;
using SafeJson;


/// <summary>
/// Evlenia API - Get Entities In Group
///
/// Url: /api/view/:view_uri/entity/:entity_uri
/// </summary>
public class EvleniaApiEntitiesInGroup : EvleniaApiBase
{
	private long m_lastAccessed;

	private int m_presetIndex;
	private int m_filterIndex;
	private int m_groupIndex;
	private int m_entityCount;
	private int m_entityOffset;
	private string m_url; // Entire URL
	
	/// <summary>
	/// Holds hashes of requests that are still in flight, so the same URL and offset pair is not
	/// fetched twice at once. This List is touched from both the main thread and the worker
	/// threads, always under its lock.
	/// </summary>
	private List<int> m_requestList = new List<int>();
	
	public int presetIndex
	{
		get { return m_presetIndex; }
	}
	
	public int filterIndex
	{
		get { return m_filterIndex; }
	}
	
	public int groupIndex
	{
		get { return m_groupIndex; }
	}
	
	public EvleniaApiEntitiesInGroup()
	{
	}
	
	public void init(string url, int presetIndex, int filterIndex, int groupIndex, int entityCount, int entityoffset = 0)
	{
		base.init();
		m_presetIndex = presetIndex;
		m_filterIndex = filterIndex;
		m_groupIndex = groupIndex;
		m_entityCount = entityCount;
		m_entityOffset = entityoffset;
		m_url = url;
	}

	override protected void RunOnMainThread()
	{
		// The key is the URL plus the offset. Different counts at the same offset count as
		// duplicates, and unequal strings can rarely share a hash.
		int hash = (m_url + m_entityOffset.ToString()).GetHashCode();
		lock (m_requestList)
		{
			if (m_requestList.Contains(hash))
			{
				// Don't request duplicate requests
				return;
			}
			
			m_requestList.Add(hash);
		}
		// The fields are copied now: a later init must not change the request this thread sends.
		string url = m_url;
		int presetIndex = m_presetIndex, filterIndex = m_filterIndex, groupIndex = m_groupIndex, entityCount = m_entityCount, entityOffset = m_entityOffset;
		var thread = new Thread(() => {			
			worker(url, presetIndex, filterIndex, groupIndex, entityCount, entityOffset, hash);
		});
		thread.Start();
	}
	
	private void worker(string url, int presetIndex, int filterIndex, int groupIndex, int entityCount, int entityOffset, int hash)
	{
		long startTime = DateTime.Now.toEpochTime();
		EvleniaHTTP.Request request = prepareGetRequest(url + "?item_offset=" + entityOffset + "&item_limit=" + entityCount, false);
		request.Send();
		while (!request.isDone)
		{
			Thread.Sleep(200);	
		}
		
		if (request.response != null && request.response.status == 200)
		{
			var parsedObjects = new List<object>();
			try
			{
				// Parsing happens on the worker thread. A parse failure is only logged, nothing is
				// queued, and no error is reported.
				var entityDataRoot = SafeJson<RotorData.EntityDataRoot>.Deserialize(request.response.Text);
				
				parsedObjects.Add(entityDataRoot);
				parsedObjects.Add(presetIndex);
				parsedObjects.Add(filterIndex);
				parsedObjects.Add(groupIndex);
				// The queued order is root, presetIndex, filterIndex, groupIndex, entityOffset,
				// and receivers read by position.
				parsedObjects.Add(entityOffset);
				
				EnqueueObject(parsedObjects);
				
				m_lastAccessed = DateTime.Now.toEpochTime();
				EvleniaLogger.instance.Log("Fetching " + url + " took " + (m_lastAccessed-startTime) + " secs", false);
			}
			catch (System.Exception e)
			{
				EvleniaLogger.instance.Log(e.ToString(), false);
			}
			finally
			{
				// The hash is removed on every path, so the same page can be requested again
				// later.
				lock (m_requestList) m_requestList.Remove(hash);
			}
		}
		else
		{
			lock (m_requestList) m_requestList.Remove(hash);
			ReportNetworkError(request);
		}	
	}
}
