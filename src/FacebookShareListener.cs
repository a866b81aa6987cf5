/*
 * Logs each JSON string passed to HandleNativeEntityShare, then relays it to any
 * onNativeEntityShare subscribers.
 */
using System;
using UnityEngine;

public class FacebookShareListener : MonoBehaviour
{
	public event Action<string> onNativeEntityShare;

	public void HandleNativeEntityShare(string jsonData)
	{
		EvleniaLogger.instance.Log("Recieved an event: "+ jsonData, false);
		if (onNativeEntityShare != null)
			onNativeEntityShare(jsonData);
	}
}
