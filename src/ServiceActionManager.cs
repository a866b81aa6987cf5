/*
 * Launches the external action for a service entry. PerformServiceAction first records the action
 * with the server when it has a self link, then sends the launch to analytics and logs any
 * app-link fields. Two service filter ids get their own handling by action_id: opening the app
 * link, adding a title to a queue through an OAuth consumer, or opening a plain URL. Every other
 * service opens its app link when the device can handle it, otherwise the app-store link. The
 * method returns false only when an account link has to be started first.
 */
using UnityEngine;
using System.Collections;

public class ServiceActionManager {
    public ServiceActionManager() {
    }

    public static bool PerformServiceAction(EntityActionData.ServiceAction serviceActionData) {
        
        // Recording runs only when the self href is non-empty.
        if (serviceActionData.self != null && !string.IsNullOrEmpty(serviceActionData.self.href)) {
            EvleniaLogger.instance.Log("Reporting service action for: " + serviceActionData.self.href, true);
            EvleniaApiRecordUserAction recordUserAction = new EvleniaApiRecordUserAction();
            recordUserAction.init(serviceActionData.self.href);
            recordUserAction.run();
        }

        SytarixUtils sytarixUtils = new SytarixUtils();
        
        AnalyticsManager.trackLaunchEvent(serviceActionData);
        
        // The extra block is url_app or null; the logging below only reads it.
        EntityActionData.Extra extraBlockData = GetExtraDataBlock(serviceActionData);
        
        if (extraBlockData != null) {
            if (extraBlockData.scheme != null) {
                EvleniaLogger.instance.Log("scheme=" + extraBlockData.scheme, true);
            }
            
            if (extraBlockData.href != null) {
                EvleniaLogger.instance.Log("href=" + extraBlockData.href, true);
            }
            
            if (extraBlockData.app_store != null) {
                EvleniaLogger.instance.Log("app_store=" + extraBlockData.app_store, true);
            }
            
            if (extraBlockData.www != null) {
                EvleniaLogger.instance.Log("www=" + extraBlockData.www, true);
            }
        }

        // Both ids are compared exactly, so their case must match.
        if (serviceActionData.service_filter_id.Equals("Netflix:dvd") ||
            serviceActionData.service_filter_id.Equals("Netflix:iw")) {
            
            // Action 11 opens the app link when one exists, 12 adds to the queue, 17 opens the
            // plain url, and any other id shows an "unsupported" message.
            if (serviceActionData.action_id == 11) {
                EvleniaLogger.instance.Log("Action href: " + (serviceActionData.url_app != null ? serviceActionData.url_app.href : null), false);
                if (serviceActionData.url_app != null) {
                    openIOSActionUrl(serviceActionData);
                }
            } else if (serviceActionData.action_id == 12) {
                
                // With no stored user id, authorization starts and false tells the caller that
                // nothing was launched this time.
                if (string.IsNullOrEmpty(EvleniaPrefs.instance.netflixUserId)) {
                    
                    sytarixUtils.showToast("Please wait.  Linking to Netflix account...");

                    NetflixModel netflixModel = GameObject.FindGameObjectWithTag("Global Scripts").GetComponent<NetflixModel>();
                    
                    netflixModel.authorize();
                    
                    return false;
                }
                
                try {
                    
                    OAuthNetflixConsumer netflixConsumer = new OAuthNetflixConsumer();
                    // Uses extraBlockData.href; with no url_app block there is no title to add, which
                    // is told as a failure below.
                    string responseString = extraBlockData != null ? netflixConsumer.addToQueue(extraBlockData.href, serviceActionData.service_filter_id) : string.Empty;
                    
                    // Success is detected by this exact text in the response, spacing included.
                    if (responseString.Contains("\"message\": \"success\"")) {
                        sytarixUtils.showMessage("Netflix Response","Successfully added title to Netflix queue");
                    } else {
                        sytarixUtils.showMessage("Netflix Response", "Unable to Access Netflix Queue. If this problem persists, please re-link your Netflix account in the Settings panel.");            
                    }
                    
                } catch ( System.Exception e ) {
                    // Failures are told apart by text in the exception message; any other failure
                    // shows the general queue message.
                    if ( e.Message.Contains( "Precondition Failed" ) ) {
                        sytarixUtils.showMessage( "Netflix Response", "Netflix title is already in the Queue." );
                    } else if ( e.Message.Contains( "Bad Request" ) ) {
                        sytarixUtils.showMessage( "Netflix Response", "Action not available for your Netflix subscription." );
                    } else {
                        sytarixUtils.showMessage("Netflix Response", "Unable to Access Netflix Queue. If this problem persists, please re-link your Netflix account in the Settings panel.");
                    }
                }
            } else if (serviceActionData.action_id == 17) {
                Application.OpenURL(serviceActionData.url);
            } else {
                sytarixUtils.showMessage("Netflix Action", "Action not supported: " + serviceActionData.action_id );
            }

            // Returns true even when a message reported a failure, because the action was still
            // handled.
            return true;
        }
        if (serviceActionData != null) openIOSActionUrl(serviceActionData);
        else Application.OpenURL(serviceActionData.url);
        return true;
    }

    public static EntityActionData.Extra GetExtraDataBlock(EntityActionData.ServiceAction serviceActionData) {
        if (serviceActionData.url_app != null) {
            return serviceActionData.url_app;
        } else {
            return null;
        }
    }
    /// <summary>
    /// Opens the app link when the package named by scheme is installed. Otherwise it opens the
    /// store link, and the web link only if opening the store throws.
    /// </summary>
    public static void StartServiceAppActionUrl(EntityActionData.Extra extra) {
        SytarixUtils sytarixUtils = new SytarixUtils(); 
        if (sytarixUtils.isPkgInstalled(extra.scheme)) {
            Application.OpenURL(extra.href);
        } else {
            try {
                Application.OpenURL(extra.app_store);
            } catch (System.Exception) {
                Application.OpenURL(extra.www);
            }
        }
    }

    private static bool isWebAction(string actionHref) {
        return actionHref.StartsWith("http");
    }

    /// <summary>
    /// The platform check runs on the app link's href: if it can be opened it is, otherwise the
    /// store link opens. With no app link, the plain url opens.
    /// </summary>
    private static void openIOSActionUrl(EntityActionData.ServiceAction serviceActionData) {
        if (serviceActionData.url_app != null) {
            bool canOpen = EtceteraBinding.applicationCanOpenUrl(serviceActionData.url_app.href);
            if (canOpen) {
                Application.OpenURL(serviceActionData.url_app.href);
            }
            else{
                Application.OpenURL(serviceActionData.url_app.app_store);
            }
        }
        else {
            Application.OpenURL(serviceActionData.url);
        }
    }
}
