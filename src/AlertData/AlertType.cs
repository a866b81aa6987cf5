/*
 * One alert entry and the subjects it names, with fields that AlertScreenController copies into
 * the alert list screen's own data types.
 */
using UnityEngine;

namespace AlertData
{
    public class AlertDetails
    {
        /// <summary>
        /// Cast straight to AlertListScreen.AlertType when the list is built.
        /// </summary>
        public int alert_type;
        public string created;
        public string object_uri;
        public string object_image;
        public string object_name;
        public int object_category;
        /// <summary>
        /// A value of 0 makes the controller send the alerts-seen message.
        /// </summary>
        public int published;
        public string users_uri;
        public SubjectDetails[] subjects;
    }

    public class SubjectDetails
    {
        public string name;
        public string uri;
    }
}
