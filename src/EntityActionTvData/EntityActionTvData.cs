/*
 * Serializable shapes for TV season and episode action replies, plus filters that keep only the
 * seasons or episodes usable with one service id. TvSeasonGroup filters seasons by their
 * consumable_episode_actions ids. TvSeries filters by the service_filter_id on each episode's
 * actions and falls back to season-level actions. TvEpisodeGroup filters the episodes of one
 * season by their actions. The two season filters return their matches sorted by sequence. Each
 * filter returns a new list, which is empty when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace EntityActionTvData
{
    /// <summary>
    /// Holds the same message and code pair as EntityDetailData.Status but is a separate type in
    /// this namespace.
    /// </summary>
    [Serializable]
    public class Status
    {
        public string message;
        public int code;
    }


    // TvSeries holds the Entity View information for TV Service Sequences.
    [Serializable]
    public class TvSeries
    {
        public string entityUri;
        public TvSeason[] data;
        public Status status;

        public List<TvSeason> GetTvSeasonsForService(string serviceId) {
            List<TvSeason> subSet = new List<TvSeason>();
            
            // No null checks here: data, each season's episode and action arrays, and each
            // episode's action array must all be present, or the loop throws.
            for(int index = 0; index < data.Length; index++)
            {
                List<TvEpisode> subEpisodes = new List<TvEpisode>();
                foreach(TvEpisode episode in data[index].episode)
                {
                    foreach(EntityActionData.ServiceAction action in episode.action)
                    {
                        // Compares string values. The break stops an episode from being added
                        // twice when several of its actions name the same service.
                        if(action.service_filter_id == serviceId)
                        {
                            subEpisodes.Add(episode);
                            break;
                        }
                    }
                }

                // This mutates the shared TvSeason, so the list from an earlier call with another
                // service is overwritten, with an empty list where no episode matches.
                data[index].actionableEpisodeList = subEpisodes;
                if(subEpisodes.Count > 0)
                {
                    subSet.Add(data[index]);
                }
                else
                {
                    // Fallback check on actions
                    foreach(EntityActionData.ServiceAction action in data[index].action)
                    {
                        // Reached only when no episode matched. A season whose own action list
                        // names the service is still kept, with an empty actionableEpisodeList.
                        if(action.service_filter_id == serviceId)
                        {
                            subSet.Add(data[index]);
                            break;
                        }
                    }
                }
            }

            // sort the list by sequence number
            subSet.Sort((TvSeason p1, TvSeason p2) =>
                               {
                // Example: matching seasons with sequences 3, 1 and 2 come back as 1, 2, 3.
                return p1.sequence.CompareTo(p2.sequence);
            }
            );

            return subSet;
        }
    }


    // TvSeasonGroup holds the Entity View information for TV Seasons.
    [Serializable]
    public class TvSeasonGroup
    {
        public string entityUri;
        public TvSeason[] data;
        public Status status;

        public List<TvSeason> GetTvSeasonsForService(string serviceId) {
            List<TvSeason> subSet = new List<TvSeason>();

            for(int index = 0; index < data.Length; index++)
            {
                // Matches on season-level ids, so no episodes are inspected and
                // actionableEpisodeList is left untouched.
                foreach(String serviceAction in data[index].consumable_episode_actions)
                {
                    if(serviceAction == serviceId)
                    {
                        subSet.Add(data[index]);
                        break;
                    }
                }
            }

            // sort the list by sequence number
            subSet.Sort((TvSeason p1, TvSeason p2) =>
                               {
                // List.Sort is not stable, so seasons that share a sequence number may come back
                // in any order.
                return p1.sequence.CompareTo(p2.sequence);
            }
            );

            return subSet;
        }
    }


    /// <summary>
    /// Adds no members; it is TvData under the name used for entries in season lists.
    /// </summary>
    [Serializable]
    public class TvSeason : TvData
    {

    }


    [Serializable]
    public class TvEpisodeGroup
    {
        public string entityUri;
        /// <summary>
        /// A single season rather than an array, since an episode reply covers the one requested
        /// season.
        /// </summary>
        public TvData data;
        public Status status;
        
        public List<TvEpisode> GetTvEpisodeForService(string serviceId) {
            List<TvEpisode> subSet = new List<TvEpisode>();
            
            // A missing data or episode array yields an empty list, but an episode whose action
            // array is null still throws in the inner loop.
            if(data != null && data.episode != null)
            {
                foreach(TvEpisode episode in data.episode)
                {
                    foreach(EntityActionData.ServiceAction action in episode.action)
                    {
                        if(action.service_filter_id == serviceId)
                        {
                            subSet.Add(episode);
                            break;
                        }
                    }
                }
            }

            return subSet;
        }
    }


    [Serializable]
    public class TvEpisode
    {
        public string name;
        public string description;
        public string short_description;
        public string air_date;
        public string entity_uri;
        public int sequence;
        public EntityActionData.ServiceAction[] action;

        public List<string> episodeActions;
    }


    [Serializable]
    public class TvData
    {
        public string name;
        public string air_date;
        public string entity_uri;
        public string season_uri;
        public int sequence;
        public string[] consumable_season_actions;
        /// <summary>
        /// These are the service ids that TvSeasonGroup.GetTvSeasonsForService matches against.
        /// </summary>
        public string[] consumable_episode_actions;
        public EntityActionData.ServiceAction[] action;
        public TvEpisode[] episode;
        // internal helper data
        public List<TvEpisode> actionableEpisodeList; // Extraction of episodes with actions.
        public Self self;
    }

    [Serializable]
    public class Self
    {
        /// <summary>
        /// Has only href, unlike the four-field Self in EntityDetailData, which is a different
        /// type.
        /// </summary>
        public string href;
    }
}
