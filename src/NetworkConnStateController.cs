/*
 * Tracks whether the network is reachable from EvleniaApiErrorHandler events. It starts connected,
 * turns disconnected on a NoInternetConnection error and connected again on the next success.
 * OnNetworkStateChanged is raised only when the value actually flips.
 */
using UnityEngine;

using System;

public class NetworkConnStateController : MonoBehaviour {
		
	public event Action OnNetworkStateChanged;
	
	public bool isConnected { get; private set; }
	
	EvleniaApiErrorHandler apiErrorHandler;
	
	void Awake() {

		isConnected = true;
		
		apiErrorHandler = GameObject.FindWithTag( ComponentTags.GlobalScripts ).GetComponent< EvleniaApiErrorHandler >();
		
		apiErrorHandler.NotifyNetworkErrorEvent += HandleNetworkError;
		apiErrorHandler.NotifyNetworkSuccess += HandleNetworkSuccess;
	}
	
	void OnDestroy() {
		
		apiErrorHandler.NotifyNetworkErrorEvent -= HandleNetworkError;
		apiErrorHandler.NotifyNetworkSuccess -= HandleNetworkSuccess;
	}
	
	private void HandleNetworkError( EvleniaErrorCodes errorCode ) {
		
		// Other error codes are ignored, and repeated no-connection errors while already
		// disconnected raise nothing.
		if( errorCode == EvleniaErrorCodes.NoInternetConnection && isConnected ) {
			
			isConnected = false;
			
			if( OnNetworkStateChanged != null ) {
				OnNetworkStateChanged();
			}
		}
	}
	
	private void HandleNetworkSuccess() {
		
		// A success while already connected raises nothing, so the event is not repeated for every
		// successful request.
		if( ! isConnected ) {
			
			isConnected = true;
			
			if( OnNetworkStateChanged != null ) {
				OnNetworkStateChanged();
			}
		}
	}
}
