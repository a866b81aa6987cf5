/*
 * Builds the list of alert buttons from an AlertList. For each AlertData, Initialize adds a prefab
 * instance under the layout list and colours its background by acknowledgement state. It then
 * fills the title, text and timestamp labels, and sets the button's content type and image path.
 * Each button's tag packs the alert type, uri, category and published value into one
 * semicolon-separated string. A click splits that tag back into parts and raises onAlertClicked
 * with them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlertListScreen : MonoBehaviour
{
	public class AlertList
	{
		public List<AlertData> alertDatas;
	}
	
	public class AlertData
	{
		public AlertType type;
		public string created; // ISO time string
		public string objectImage;
		public string objectName;
		public string objectUri;
		public int objectCategory;
		public int published; // 1 is unack'ed, 2 is ack'ed
		public List<SubjectData> subjects;
		/// <summary>
		/// For acknowledged alerts, this picks which of two background shades is used.
		/// </summary>
		public bool isOddNumber;
	}
	
	public class SubjectData
	{
		public string name;
		public string uri;
	}
	
	public enum AlertType
	{
		/// <summary>
		/// Numbering starts at 1, so the (int) cast written into the tag yields 1 to 4.
		/// </summary>
		WishlistAvailable = 1,
		FollowedYou,
		FriendJoined,
		YourChannelFollowed
	}

	public GameObject closeButton;
	public LayoutList alertListParent;
	public GameObject alertButtonPrefab;

	public event Action<string[]> onAlertClicked;

	/// <summary>
	/// Each call only adds buttons. Children already under alertListParent are not removed here.
	/// </summary>
	public void Initialize(AlertList data)
	{
		for (int i = 0; i < data.alertDatas.Count; i++)
		{
			AlertData alertData = data.alertDatas[i];
			

			GameObject alertButtonObj = NGUITools.AddChild(alertListParent.gameObject, alertButtonPrefab.gameObject);
			alertListParent.AddToList(alertButtonObj.transform);
			UIEventListener.Get(alertButtonObj).onClick += HandleAlertButtonClick;

			// Null or empty values stay null. Other values are used as Localization keys.
			string objectImage = string.IsNullOrEmpty(alertData.objectImage) ? null : Localization.instance.Get(alertData.objectImage);
			string objectName = string.IsNullOrEmpty(alertData.objectName) ? null : Localization.instance.Get(alertData.objectName);

			// For example, FollowedYou with uri "u", category 3 and published 1 gives "2;u;3;1".
			string tag = string.Format("{0};{1};{2};{3}", (int)alertData.type, alertData.objectUri, alertData.objectCategory, alertData.published);
			alertButtonObj.GetComponentInChildren<AlertButton>().tag = tag;

			UISprite background = alertButtonObj.transform.FindChild("0 Background").GetComponent<UISprite>();
			// Values below 2 are unacknowledged and get the highlight colour.
			if(alertData.published < 2)
			{
				background.color = new Color(255f/255f, 233f/255f, 137f/255f);
			}
			else
			{
				background.color = alertData.isOddNumber ? new Color(252f/255f, 249f/255f, 237f/255f) : new Color(249f/255f, 242f/255f, 218f/255);
			}

			ScaleToFitContent sizer = alertButtonObj.GetComponentInChildren<ScaleToFitContent>();
			sizer.MakeDirty();
			
			UILabel title		= alertButtonObj.transform.FindChild("2 Alert Title").GetComponent<UILabel>();
			title.text			= objectName;
			
			UILabel alertText	= alertButtonObj.transform.FindChild("3 Alert Text").GetComponent<UILabel>();
			alertText.text		= CreateButtonText(alertData.type, objectName, alertData.subjects);
			
			UILabel timestamp	= alertButtonObj.transform.FindChild("4 Alert Timestamp").GetComponent<UILabel>();
			timestamp.text		= CreateTimestampText(alertData.created);
			
			AlertButton entityButton = alertButtonObj.GetComponentInChildren<AlertButton>();
			// contentType must be set before buttonPath, since the buttonPath setter uses it to
			// choose a default poster.
			entityButton.contentType = DetermineButtonType(alertData.type);
			entityButton.buttonPath = objectImage;
		}
	}
	
	/// <summary>
	/// DateTime.Parse throws on a string it cannot read. The age is measured against local
	/// DateTime.Now. Under 60 seconds gives "Just now", then minutes, hours and days. Seven days or
	/// more always gives "Last week".
	/// </summary>
	string CreateTimestampText(string created)
	{
		DateTime then = DateTime.Parse(created);
		TimeSpan diff = DateTime.Now - then;
		
		if(diff < TimeSpan.FromSeconds(60))
		{
			return "Just now";
		}
		else if(diff < TimeSpan.FromMinutes(60))
		{
			// Within this branch the difference is under an hour, so the Minutes component equals
			// the whole minutes. For example, 150 seconds gives "2 minutes ago".
			return string.Format("{0} minutes ago", diff.Minutes);
		}
		else if(diff < TimeSpan.FromHours(24))
		{
			return string.Format("{0} hours ago", diff.Hours);
		}
		else if(diff < TimeSpan.FromDays(7))
		{
			// For example, 1 day 5 hours gives "1 day ago", and 3 days gives "3 days ago".
			return string.Format("{0} {1} ago", diff.Days, diff.Days == 1 ? "day" : "days");
		}
		else
		{
			return "Last week";
		}
	}
	
	/// <summary>
	/// Only WishlistAvailable and YourChannelFollowed read subjects. Any other value gives an empty
	/// string.
	/// </summary>
	string CreateButtonText(AlertType alertType, string objectName, List<SubjectData> subjects)
	{
		switch(alertType)
		{
		case AlertType.WishlistAvailable:
			return string.Format("is now available on {0}", CreateNameList(subjects));
		case AlertType.FollowedYou:
			return string.Format("has followed you.");
		case AlertType.FriendJoined:
			return string.Format("has joined Evlenia.");
		case AlertType.YourChannelFollowed:
			return string.Format("has been followed by {0}.", CreateNameList(subjects));
		default:
			return string.Empty;
		}
	}
	

	
	/// <summary>
	/// One subject yields its name, two yield "A and B", three or more yield "A, B, and C". An
	/// empty list falls through the loop and returns an empty string.
	/// </summary>
	string CreateNameList(List<SubjectData> subjects)
	{
		if (subjects.Count == 1)
		{
			return subjects[0].name;
		}
		if (subjects.Count == 2)
		{
			return string.Format("{0} and {1}", subjects[0].name, subjects[1].name);
		}

		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < subjects.Count; i++)
		{
			SubjectData subject = subjects[i];
			sb.Append(subject.name);
			// Every name except the last two is followed by a plain comma.
			if (i < (subjects.Count - 2))
			{
				sb.Append(", ");
			}
			// The second-to-last name is followed by ", and ", which joins it to the last name.
			if (i == (subjects.Count - 2))
			{
				sb.Append(", and ");
			}
		}
		
		return sb.ToString();
	}
	
	HardCodedEvleniaData.DetailsScreenType DetermineButtonType(AlertType alertType)
	{
		switch(alertType)
		{
		case AlertType.WishlistAvailable:
			return HardCodedEvleniaData.DetailsScreenType.Movie;
		case AlertType.FollowedYou:
		case AlertType.FriendJoined:
		case AlertType.YourChannelFollowed:
			return HardCodedEvleniaData.DetailsScreenType.Participant;
		default:
			return HardCodedEvleniaData.DetailsScreenType.Unknown;
		}
	}

	void HandleAlertButtonClick(GameObject button)
	{
		// The tag is read and split only when there is a subscriber.
		if (this.onAlertClicked != null)
		{
			var tag = button.GetComponentInChildren<AlertButton>().tag;
			var parts = tag.Split(';');
			this.onAlertClicked(parts);
		}
	}
}
