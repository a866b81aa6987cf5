/*
 * Polls three background fetchers in Update on every frame. It turns their queued JSON text into
 * the plain action detail, the TV season list and the filtered episode list, and raises one event
 * per kind so controllers can then read the matching property. Callers choose a service and season
 * through the selected properties and start requests with the Fetch methods. Those methods need
 * Start to have created the fetchers first. Season and episode fetches clear their property first,
 * so the has checks stay false until a fresh reply is parsed; the plain action fetch keeps the
 * previous detail until it is replaced.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// View model for EntityAction controllers. 
/// </summary>
public class EntityActionModel : MonoBehaviour {

    public event Action OnEntityActionData;
    public event Action OnEntityActionTvSeasonData;
    public event Action OnEntityActionTvEpisodeData;

    /// <summary>
    /// Created in Start. Their worker threads queue replies that only Update reads, so parsing and
    /// event calls happen on Unity's main thread.
    /// </summary>
    EvleniaApiAction m_entityAction;
    EvleniaApiActionTvSeason m_entityTvSeason;
    EvleniaApiActionTvEpisode m_entityTvEpisode;

    // actionDetail/ActionData is used for Seasons and Plans Entities. 
    public EntityActionData.ActionDetail actionDetail { get; private set; }

    // seasonGroup/TvSeasonGroup is used for Tv Series Entities.
    public EntityActionTvData.TvSeasonGroup seasonGroup { get; private set; }

    // episode group holds the array of actions to display for an episode.
    public List<EntityActionTvData.TvEpisode> episodeGroup { get; private set; }

    // store the selected details for tv action
    public int selectedEpisode { get; set; }
    /// <summary>
    /// Set only by FetchTvEpisodeActionDetail, and compared in Update with the season the episode
    /// fetcher sends back, so that stale replies can be dropped.
    /// </summary>
    public int selectedSeason { get; private set; }
    /// <summary>
    /// Read when a reply is processed, not when it was requested, so episodes are filtered with
    /// whatever service is selected at that moment.
    /// </summary>
    public string selectedService { get; set; }

    void Start()
    {
        m_entityAction = new EvleniaApiAction();
        m_entityTvSeason = new EvleniaApiActionTvSeason();
        m_entityTvEpisode = new EvleniaApiActionTvEpisode();
    }

    void Update()
    {
        var data = m_entityAction.Dequeue();
        if(data != null)
        {
            try
            {
                // Only the first queued string, the response body, is parsed. If parsing throws,
                // the error is logged, the previous actionDetail stays and no event is raised.
                actionDetail = SafeJson.SafeJson<EntityActionData.ActionDetail>.Deserialize(data[0]);
                if(OnEntityActionData != null)
                {
                    OnEntityActionData();
                }
            }
            catch(Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString());
            }
        }

        data = m_entityTvSeason.Dequeue();
        if(data != null)
        {
            try
            {
                // seasonGroup is assigned before the data check, so a reply without data still
                // makes hasSeasonData true but raises no event.
                seasonGroup = SafeJson.SafeJson<EntityActionTvData.TvSeasonGroup>.Deserialize(data[0]);
                if(seasonGroup.data != null)
                {
                    if(seasonGroup.data.Length > 0)
                    {
                        if(seasonGroup.data[0] != null)
                        {
                            // Overwrites the group's entityUri with the first season's entity_uri;
                            // with an empty data array the parsed value is kept.
                            seasonGroup.entityUri = seasonGroup.data[0].entity_uri;
                        }
                    }

                    if(OnEntityActionTvSeasonData != null)
                    {
                        OnEntityActionTvSeasonData();
                    }
                }
            }
            catch(Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString());
            }
        }

        data = m_entityTvEpisode.Dequeue();
        if(data != null)
        {
            try
            {
                // data[1] is the season number as text, which the episode fetcher adds next to the
                // body.
                EntityActionTvData.TvEpisodeGroup tvData = SafeJson.SafeJson<EntityActionTvData.TvEpisodeGroup>.Deserialize(data[0]);

                if(tvData.data != null)
                {
                    // check the data we got is for the season we requested
                    // there is a small race with request order/return order.
                    if(selectedSeason.ToString().Equals(data[1]))
                    {
                        // Example: requesting season 2 and then season 3 leaves selectedSeason at
                        // 3, so a late reply tagged "2" fails the check and is dropped, and
                        // episodeGroup stays null. The result here is an empty list rather than
                        // null, so hasEpisodeData can be true with zero episodes.
                        episodeGroup = tvData.GetTvEpisodeForService(selectedService);
                        if(OnEntityActionTvEpisodeData != null)
                        {
                            OnEntityActionTvEpisodeData();
                        }
                    }
                }
            }
            catch(Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString());
            }
        }
    }

    #region PUBLIC HELPERS

    // checks the various action data
    public bool hasSeriesActions
    {
        // This and hasMovieActions test the same actionDetail, so both report the same value for
        // any fetched entity.
        get { return (actionDetail != null); }
    }

    public bool hasMovieActions
    {
        get { return (actionDetail != null); }
    }

    public bool hasSeasonData
    {
        get { return (seasonGroup != null); }
    }

    public bool hasEpisodeData
    {
        get { return (episodeGroup != null); }
    }

    public List<EntityActionTvData.TvSeason> GetTvSeasonsForService()
    {
        // Needs seasonGroup to be loaded (hasSeasonData) and selectedService to be set. The list
        // is rebuilt and sorted on every call.
        return seasonGroup.GetTvSeasonsForService(selectedService);
    }

    public List<EntityActionData.ServiceAction> GetSelectedServiceActions()
    {
        return actionDetail.GetActionsForService(selectedService);
    }

    public EntityActionTvData.TvSeason GetSelectedSeasonData()
    {
        // Linear search by sequence over the seasons offered for the service. Returns null when
        // the selected season is not among them, for example selectedSeason 4 with seasons 1 to 3.
        List<EntityActionTvData.TvSeason> seasons = GetTvSeasonsForService();
        foreach(EntityActionTvData.TvSeason season in seasons)
        {
            if(season.sequence == selectedSeason)
            {
                return season;
            }
        }

        return null;
    }

    public void FetchActionDetail(string uri)
    {
        m_entityAction.init(uri);
        m_entityAction.run();
    }

    public void FetchTvSeasonActionDetail(string uri)
    {
        // Cleared so that hasSeasonData reads false until this request's reply is parsed in
        // Update.
        seasonGroup = null;

        m_entityTvSeason.init(uri);
        m_entityTvSeason.run();
    }

    public void FetchTvEpisodeActionDetail(string uri, int season)
    {
        episodeGroup = null;
        // Set before the request starts, so the season echoed back with the reply matches it in
        // Update.
        selectedSeason = season;

        m_entityTvEpisode.init(uri, season);
        m_entityTvEpisode.run();
    }

    #endregion
}
