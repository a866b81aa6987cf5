/*
 * Fetches the alert list through an asynchronous request, then polls it every frame and stores the
 * parsed result before raising alertsUpdated. Start must create both request objects before
 * fetchAlertList, sendAlertsSeenMessage or Update use them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AlertScreenModel : MonoBehaviour
{
	EvleniaApiAlerts m_alertsAsync = null;
	EvleniaApiAlertSeen m_alertsSeen = null;
	public event Action alertsUpdated;

	public AlertData.AlertAPIResult alertResult{ get; private set; }

	void Start ()
	{
		m_alertsAsync = new EvleniaApiAlerts ();
		m_alertsSeen = new EvleniaApiAlertSeen ();
	}

	void Update ()
	{
		List<string> results = m_alertsAsync.Dequeue ();
		if (results != null) {
			// Only the first dequeued string is parsed. If parsing fails, the error is logged and
			// rethrown, so alertResult keeps its old value and no event fires.
			try {
				alertResult = SafeJson.SafeJson<AlertData.AlertAPIResult>.Deserialize(results [0]);
			} catch (Exception e) {
				EvleniaLogger.instance.Log (e.ToString (), false);
				throw e;
			}
			if (alertsUpdated != null) {
				alertsUpdated();
			}
		}
	}

	public void fetchAlertList(string uri)
	{
		m_alertsAsync.init (uri);
		m_alertsAsync.run ();
	}

	public void sendAlertsSeenMessage ()
	{
		m_alertsSeen.run ();
	}


}
