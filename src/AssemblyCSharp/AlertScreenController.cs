/*
 * Builds and drives the alert list window. Awake asks the model for the alert list, subscribes to
 * its update event and creates the screen from a prefab. Each update rebuilds the screen's rows
 * from the model's result and tells the model the alerts were seen if any were unpublished. A
 * click acknowledges the alert if needed, then opens the matching details screen and closes this
 * window with the IntentWindowNavTerminate broadcast. OnDestroy undoes the subscription and
 * removes the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using AlertData;
using JsonFx.Json;
using SafeJson;

namespace AssemblyCSharp
{
	public class AlertScreenController : MonoBehaviour
	{
        public AlertScreenModel alertScreenModel;
        public AlertListScreen screen;
        private GameObject sceneScripts;
        
		void Awake () 
        {
            sceneScripts = GameObject.FindWithTag("Scene Scripts");
            alertScreenModel = sceneScripts.GetComponentInChildren<AlertScreenModel>();
            alertScreenModel.fetchAlertList("me");
            alertScreenModel.alertsUpdated += OnAlertsUpdated;
            // The screen is created by the UI camera from the alert list prefab, and its close
            // button is wired to end the window.
            screen = UICamera.mainCamera.Create<AlertListScreen>(Prefabtory.instance.alerts.alertList);
            UIEventListener.Get(screen.closeButton).onClick += HandleCloseButtonClick;
        }

        /// <summary>
        /// Rebuilds the whole row list from alertResult.data on every update rather than patching
        /// the existing rows.
        /// </summary>
        void OnAlertsUpdated()
        {
            AlertListScreen.AlertList alertList = new AlertListScreen.AlertList();
            alertList.alertDatas = new List<AlertListScreen.AlertData>();
            bool showAlertViewedMessage = false;
            for (int i = 0; i < alertScreenModel.alertResult.data.Count; i++)
            {
                AlertListScreen.AlertData alertData = new AlertListScreen.AlertData();
                AlertDetails result = alertScreenModel.alertResult.data[i];
                alertData.type = (AlertListScreen.AlertType) result.alert_type;
                alertData.objectUri = result.object_uri;
                alertData.objectName = result.object_name;
                alertData.objectImage = result.object_image;
                alertData.objectCategory = result.object_category;
                alertData.subjects = new List<AlertListScreen.SubjectData>();
                alertData.published = result.published;
                alertData.created = result.created;
                // Marks alternate rows, for example i = 1 and i = 3 are odd and i = 0 is not.
                alertData.isOddNumber = !(i%2 == 0);

                // An alert with no subjects still gets an empty list, never a null one.
                if(result.subjects != null) {
                    foreach(SubjectDetails subject in result.subjects)
                    {
                        AlertListScreen.SubjectData sub = new AlertListScreen.SubjectData();
                        sub.name = subject.name;
                        sub.uri = subject.uri;
                        alertData.subjects.Add(sub);
                    }
                }

                alertList.alertDatas.Add(alertData);
                // Becomes true if any alert has published == 0, so at most one seen message is
                // sent per update.
                showAlertViewedMessage = showAlertViewedMessage || result.published == 0;
            }

            if(showAlertViewedMessage) {
                alertScreenModel.sendAlertsSeenMessage();        
            }

            screen.Initialize(alertList);
            // This runs on every update, so the handler is taken off before it is added again.
            screen.onAlertClicked -= HandleAlertClicked;
            screen.onAlertClicked += HandleAlertClicked;
        }

        /// <summary>
        /// alertData holds the alert type number at index 0, the object URI at index 1, the object
        /// category at index 2 and the published value at index 3. int.Parse throws on non-numeric
        /// text.
        /// </summary>
        void HandleAlertClicked (string[] alertData)
        {
            sceneScripts = GameObject.FindWithTag("Scene Scripts");
            var screenController = sceneScripts.GetComponentInChildren<ScreenController>();
            ScreenController.ScreenSetupData Data = new ScreenController.ScreenSetupData();
            int published;
            
            published = int.Parse(alertData[3]);
            
            // checking if the alert is not 'seen'
            // then acknowledge so I can set it to seen!
            if(published < 2) {
                EvleniaApiAlertAck apiAlertAck = new EvleniaApiAlertAck();
                apiAlertAck.init(alertData[1], int.Parse(alertData[0]));
                apiAlertAck.run();
            }
            
            // Types not listed leave Data at its defaults before GoToEntity is called.
            switch((AlertListScreen.AlertType) int.Parse(alertData[0]))
            {
                case AlertListScreen.AlertType.WishlistAvailable:
                    // A movie opens a movie details screen; any other category opens a TV details
                    // screen.
                    Data.detailsScreenType = (int.Parse(alertData[2]) == (int)HardCodedEvleniaData.EntityType.Movie) ? HardCodedEvleniaData.DetailsScreenType.Movie : HardCodedEvleniaData.DetailsScreenType.TV;
                    Data.detailControllerData = alertData[1];
                    break;
                case AlertListScreen.AlertType.FollowedYou:
                case AlertListScreen.AlertType.FriendJoined:
                    Data.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Lanrenia;
                    Data.detailControllerData = alertData[1];
                    Data.title = string.Empty;
                    break;
                case AlertListScreen.AlertType.YourChannelFollowed:
                    Data.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
                    Data.detailControllerData = alertData[1];
                    break;
            }
            
            screenController.GoToEntity(Data);
            
            // Ends navigation, which tears down this controller after the details screen is
            // opened.
            sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
        }

        void HandleCloseButtonClick (GameObject closeButton)
        {
            sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
        }

        /// <summary>
        /// Unsubscribes so the model no longer calls into a destroyed controller, and removes the
        /// screen that Awake created.
        /// </summary>
        void OnDestroy()
        {
            alertScreenModel.alertsUpdated -= OnAlertsUpdated;
            if(screen != null)
            {
                Destroy( screen.gameObject );
            }
        }
    }
}
