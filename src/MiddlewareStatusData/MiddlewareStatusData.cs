/*
 * Data-only classes whose public fields hold middleware replies: a status with a message and a
 * code, the state of each linked service, and counters such as the cover art version and alerts.
 */
namespace MiddlewareStatusData
{
	public class Status
	{
		public string message;
		public int code;
	}
	
	public class MWStatusResponse
	{
		public Status status;
		public LinkData data;
	}
	
	public class LinkData
	{
		public LinkServices services;
		public int cover_art_version;
		public string service_images;
		public int alerts;
	}
	
	public class LinkServices
	{
		public FacebookService Facebook;
		public NetflixService Netflix;
	}
	
	public class FacebookService
	{
		public string message;
		public int code;
	}
	
	public class NetflixService
	{
		public string message;
		public int code;
	}
	
	public class UnlinkResponse
	{
		public Status status;
		
		public string message;
		public int code;
	}
}
