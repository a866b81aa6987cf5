using System.Runtime.InteropServices;
using UnityEngine;

public class HasOffersBinding 
{
	#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern void _hoInitTracker();
	
	[DllImport("__Internal")]
	private static extern void _hoTrackEventById(string value);
	
	[DllImport("__Internal")]
	private static extern void _hoTrackEventByName(string value);
	#endif
	
	public static void initTracker() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
#if UNITY_IPHONE
			_hoInitTracker();
#endif
		}
	}
	
	public static void trackEventById(string eventId) {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
#if UNITY_IPHONE
			_hoTrackEventById(eventId);
#endif
		}
	}
	
	public static void trackEventByName(string eventName) {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
#if UNITY_IPHONE
			_hoTrackEventByName(eventName);
#endif
		}
	}
}
