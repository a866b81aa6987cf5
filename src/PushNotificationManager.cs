using UnityEngine;

public class PushNotificationManager : MonoBehaviour {

    bool awaitingNotificationToken = false;
    EvleniaApiRegisterDevice m_registerForNotication;

	void Start() {
        EvleniaLogger.instance.Log("Bundle id is " + NativeBinding.getBundleId() );

        RequestPushNotification();
    }

	// Update is called once per frame
    void Update()
    {
        // Check for a device token.
        if (awaitingNotificationToken)
        {
            // Polled every frame because the token arrives asynchronously after
            // RegisterForRemoteNotificationTypes; the flag stops polling once a token is stored.
            byte[] token = NotificationServices.deviceToken;

            if (token != null)
            {
                // BitConverter gives uppercase hex pairs joined by dashes, e.g. bytes 0x0A,0xFF
                // become "0A-FF"; this string form is what gets stored.
                string strToken = System.BitConverter.ToString(token);
                EvleniaPrefs.instance.notificationDeviceId = strToken;
                // Once the token is saved, the device is registered with the signed-in user's token.
                m_registerForNotication = new EvleniaApiRegisterDevice();
                m_registerForNotication.post(EvleniaPrefs.instance.userFvAuthToken, strToken, "apns");
                awaitingNotificationToken = false;
            }

            // Pending remote notifications are counted and cleared on every polling frame, even
            // before a token exists.
            int count = NotificationServices.remoteNotificationCount;
            EvleniaLogger.instance.Log("We have " + count + " notifications");
            if (count > 0)
            {
                NotificationServices.ClearRemoteNotifications();
            }
        }
    }

    void RequestPushNotification()
    {
        // request notification tokens
        // Get our authentication for the session
        string userFvAuthToken = EvleniaPrefs.instance.userFvAuthToken;
        // Registration is attempted only when a user is signed in, whose token the register call sends.
        if (!string.IsNullOrEmpty(userFvAuthToken))
        {
            // determine whether we already have a notification device id
            string notificationToken = EvleniaPrefs.instance.notificationDeviceId;
            // Equals is called on the stored id, so a null notificationDeviceId would throw here
            // rather than register.
            if (notificationToken.Equals(string.Empty))
            {
                // determine whether we already have a token created
                byte[] token = NotificationServices.deviceToken;
                if (token == null)
                {
                    NotificationServices.RegisterForRemoteNotificationTypes(
                        RemoteNotificationType.Alert |
                        RemoteNotificationType.Badge |
                        RemoteNotificationType.Sound);
                    // Set only when a request was actually made; otherwise Update never polls.
                    awaitingNotificationToken = true;
                }
            }
        }
    }

	void ClearBadgeCount()
	{
		SetBadgeCount( -1 );
	}
	void SetBadgeCount( int numAlerts )
	{
	}
}
