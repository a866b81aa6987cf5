/*
 * Carries network outcomes, reported at any time, onto Unity's main thread. The Report methods
 * only store a code and raise a flag. Update, which Unity calls each frame, fires the matching
 * event and clears the flag. Several reports within one frame merge into one event that carries
 * the last stored code.
 */
using UnityEngine;

public class EvleniaApiErrorHandler : MonoBehaviour 
{
    public event System.Action<EvleniaErrorCodes> NotifyNetworkErrorEvent;
    public event System.Action NotifyNetworkSuccess;

    public void ReportNetworkError(EvleniaErrorCodes errorCode)
    {
        networkErrorCode = errorCode;
        reportNetworkErrorOnUpdate = true;
    }

    public void ReportNullData()
    {
        networkErrorCode = EvleniaErrorCodes.NullData;
        reportNetworkErrorOnUpdate = true;
    }

    public void ReportNetworkSuccess()
    {
        networkErrorCode = EvleniaErrorCodes.NoError;
        reportNetworkSuccessOnUpdate = true;
    }

    private void Update()
    {
        if (reportNetworkErrorOnUpdate)
        {
            reportNetworkErrorOnUpdate = false;
            if (NotifyNetworkErrorEvent != null)
            {
                // Subscribers run on the main thread, inside Update.
                NotifyNetworkErrorEvent.Invoke(networkErrorCode);
            }
        }

        if (reportNetworkSuccessOnUpdate)
        {
            reportNetworkSuccessOnUpdate = false;
            if (NotifyNetworkSuccess != null)
            {
                NotifyNetworkSuccess.Invoke();
            }
        }
    }

    bool reportNetworkErrorOnUpdate;
    bool reportNetworkSuccessOnUpdate;
    EvleniaErrorCodes networkErrorCode;
}
