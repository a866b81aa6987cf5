/*
 * Handles deep links in two steps: DeepLinking stores a path in EvleniaPrefs, and DeepLinkingProxy
 * later takes it, clears it and parses it. A /type/name/id path opens a movie, show, channel or
 * person details screen through the scene's ScreenController; anything else is only logged.
 */
using UnityEngine;
using System;
using Prime31;
using System.Text.RegularExpressions;

public class NativeRequestManager : AbstractManager
{
	public NativeRequestManager()
	{
		
	}
	
	public void DeepLinkingProxy()
	{
		CachedDeepLinking();
	}
	
	void CachedDeepLinking()
	{
		string path = EvleniaPrefs.instance.deepLinking;
		
		if(!string.IsNullOrEmpty(path))
		{
			// Cleared before processing, so a repeat proxy call, or an exception while processing,
			// does not replay the same link.
			EvleniaPrefs.instance.deepLinking = string.Empty;
			ProcessDeepLinking(path);
		}
	}
	
	private void ProcessDeepLinking(string path)
	{
		EvleniaLogger.instance.Log("plugin: "+path, true);
		
		ScreenController.ScreenSetupData detailsView = null;
		
		// Only the first match is used; for example "/movie/some-title/123?ref=a" yields
		// "/movie/some-title/123", because the last group stops at '?'.
		MatchCollection matches = Regex.Matches(path, @"/([A-Za-z]+)/([A-Za-z0-9.-]+)/([^\?]+)");
		
		string fbDeepLink = string.Empty;
		
		foreach (Match match in matches) 
		{
			fbDeepLink = match.Value;
			EvleniaLogger.instance.Log("FB DeepLinking: "+fbDeepLink, true);
			break;
		}
		
		string[] sections = fbDeepLink.Split(new char[]{'/'});
		// The leading '/' makes sections[0] empty, so four sections means type, name and id; a
		// last group containing '/' gives more sections and falls through to logging.
		if (sections.Length == 4)
		{
			string contentType = sections[1].ToLower();
			string contentName = sections[2];
			string contentId = sections[3];
			
			detailsView = new ScreenController.ScreenSetupData();
		
			switch (contentType)
			{
			case "movie":
				detailsView.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Movie;
				break;
			case "show":
				detailsView.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.TV;
				break;
			case "channel":
				detailsView.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Channel;
				break;
			case "person":
				detailsView.detailsScreenType = HardCodedEvleniaData.DetailsScreenType.Participant;
				break;
			default:
				detailsView = null;
				break;
			}
			
			if (detailsView != null)
			{
				detailsView.detailControllerData = contentId;
				detailsView.title = contentName;
				detailsView.makeBreadcrumb = true;
				
				GameObject.FindGameObjectWithTag("Scene Scripts").GetComponent<ScreenController>().GoToEntity(detailsView);
				
			}
		}
		
		if (detailsView == null)
		{
			foreach (string section in sections)
			{
				EvleniaLogger.instance.Log(section, true);
			}
			
		}
	}
	
	public void DeepLinking(string path)
	{
		EvleniaPrefs.instance.deepLinking = path;
	}
	
	private bool UserLoggedIn()
	{
		BrowseModel browseModel = GameObject.FindGameObjectWithTag("Scene Scripts").GetComponent<BrowseModel>();
		return (browseModel != null);
	}
}
