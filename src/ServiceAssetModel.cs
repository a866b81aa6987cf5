using UnityEngine;
using System.Collections.Generic;

public class ServiceAssetModel : MonoBehaviour 
{
	public enum IconStyle {
		MyServiceSettings
	}

	[System.Serializable]
	public class Service {
		public string middlewareId;
		public string clientId;
	}

	public Service[] services;



	Dictionary <IconStyle, string> iconTypeString;

	void Awake () 
	{
		iconTypeString = new Dictionary<IconStyle, string>();
		iconTypeString.Add(IconStyle.MyServiceSettings, "My Service Settings");
	}

	public Texture2D LoadIcon (Service service, IconStyle iconStyle)
	{
		// Path is "<style folder>/<clientId>" under Resources, without the file's extension. For
		// example, "My Service Settings/abc". A style missing from iconTypeString throws
		// KeyNotFoundException.
		string iconPath = string.Format("{0}/{1}", iconTypeString[iconStyle], service.clientId);
		return Resources.Load (iconPath, typeof (Texture2D)) as Texture2D;
	}

}
