using System;
using System.Collections.Generic;
using UnityEngine;
using LanreniaProfile;

/// <summary>
/// Abstract base for a profile page's data. Subclasses call the protected request methods and
/// listen to the events. Results arrive only through Update, so the events are raised on Unity's
/// main thread.
/// </summary>
public abstract class LanreniaProfileBaseModel : MonoBehaviour
{
    #region Callback Events

    /// <summary>
    /// Fires when the lanrenia's bio data is loaded.
    /// </summary>
    public event Action OnBioData = null;

    /// <summary>
    /// Fires when the lanrenia's bio data failed to load.
    /// </summary>
    public event Action<EvleniaErrorCodes> OnBioDataFailed = null;

    /// <summary>
    /// Fires when the entities-by-rating query finishes.
    /// </summary>
    public event Action OnEntitiesByRatingData = null;

    /// <summary>
    /// Fires when the entities-by-genre query finishes.
    /// </summary>
    public event Action OnEntitiesByGenreData = null;

    /// <summary>
    /// Fires when the favorite-genres query finishes.
    /// </summary>
    public event Action OnFavoriteGenresData = null;

    /// <summary>
    /// Fires when following list is refreshed.
    /// </summary>
    public event Action OnFollowingList = null;

    /// <summary>
    /// Fires when follower list is refreshed.
    /// </summary>
    public event Action OnFollowerList = null;

    //lanrenia follow
    //The string parameter is the users_uri we successfully followed.
    public event Action<string> OnFollow = null;
    public event Action OnFollowFailed = null;

    //lanrenia unfollow
    //The string parameter is the users_uri we successfully unfollowed.
    public event Action<string> OnUnfollow = null;
    public event Action OnUnfollowFailed = null;

    /// <summary>
    /// Fires when the similar lanrenia list is refreshed.
    /// </summary>
    public event Action OnSimilarLanrenia = null;

    /// <summary>
    /// Fires when a similar lanrenia query failed.
    /// </summary>
    public event Action OnSimilarLanreniaFailed = null;

    #endregion

    //api calls
    EvleniaApiLanreniaProfile m_profile;
    EvleniaApiLanreniaFollower m_follower;
    EvleniaApiLanreniaFollowing m_following;
    EvleniaApiLanreniaRating m_rating;
    EvleniaApiLanreniaGenre m_genre;
    EvleniaApiLanreniaEntitiesByGenre m_genreEntity;
    EvleniaApiFollowLanrenia m_followLanrenia;
    EvleniaApiUnfollowLanrenia m_unfollowLanrenia;
    EvleniaApiLanreniaSimilar m_similarLanrenia;

    //current lanrenia uri
    protected string m_lanreniaUri;

    //lanrenia profile data
    Genre m_genreData;
    EntityDetail m_genreEntityData;
    EntityDetail m_ratingEntityData;
    AboutLanrenia m_aboutData;
    LanreniaFollowData m_followingData;
    LanreniaFollowData m_followerData;
    LanreniaSimilarData m_similarLanreniaData;

    //helpers
    /// <summary>
    /// A list of strings that contains the all the genres of the current lanrenia.
    /// </summary>
    public List<string> GenreList { get { return m_genreData.GetGenreList(); } }

    public GenreData[] GenreDataList { get { return m_genreData.GetGenreDataList(); } }

    /// <summary>
    /// Client-side flag to indicate if the favorite-genres data is available.
    /// </summary>
    public bool FavoriteGenresReady { get; private set; }

    public EntityDetail GenreEntityData { get { return m_genreEntityData; } }

    /// <summary>
    /// Client-side flag to indicate if the entities-by-genre data is available.
    /// </summary>
    public bool EntitiesByGenreReady { get; private set; }

    public EntityDetail RatingEntityData { get { return m_ratingEntityData; } }

    public LanreniaFollowData FollowingData { get { return m_followingData; } }
    public LanreniaFollowData FollowerData { get { return m_followerData; } }
    public LanreniaSimilarData SimilarLanreniaData { get { return m_similarLanreniaData; } }

    /// <summary>
    /// Client-side flag to indicate if the entities-by-rating data is available.
    /// </summary>
    public bool EntitiesByRatingReady { get; private set; }

    /// <summary>
    /// Client-side flag to indicate if we have lanrenia's following list available.
    /// </summary>
    public bool FollowingListReady { get; private set; }

    /// <summary>
    /// Client-side flag to indicate if we have lanrenia's follower list available.
    /// </summary>
    public bool FollowerListReady { get; private set; }

    /// <summary>
    /// Client-side flag to indicate if we have lanrenia's similar lanrenia list available.
    /// </summary>
    public bool SimilarLanreniaReady { get; private set; }

    public Lanrenia AboutLanreniaData { get { return m_aboutData.data; } }
    public bool AboutReady { get; private set; }

    /// <summary>
    /// Current 'Lanrenia rated it' filter.
    /// </summary>
    public string currentRating { get; private set; }

    /// <summary>
    /// Current entity type filter on the selected 'Lanrenia rated it' panel.
    /// </summary>
    public string currentRatingEntityTypeFilter { get; private set; }

    /// <summary>
    /// Current Favorite Genre filter.
    /// </summary>
    public string currentGenre { get; private set; }

    /// <summary>
    /// Current entity type filter on the selected 'Favorite genre' panel.
    /// </summary>
    public string currentGenreEntityTypeFilter { get; private set; }

    /// <summary>
    /// Returns the current lanrenia's uri for the model.
    /// </summary>
    public string lanreniaUri { get { return m_lanreniaUri; } }

    /// <summary>
    /// Returns whether a lanrenia is public or private.
    /// </summary>
    public bool isPrivate { get; protected set; }

    /// <summary>
    /// Returns whether a lanrenia is public or private.
    /// </summary>
    public bool isPublic { get { return isPrivate == false; } protected set { isPrivate = !value; } }

    /// <summary>
    /// Subclasses that override Awake must call base.Awake. Otherwise the API objects stay null,
    /// and both Update and the request methods throw.
    /// </summary>
    protected virtual void Awake()
    {
        //init our global state vars
        initializePanelDataState();

        //init our default lanrenia uri to 'me'
        m_lanreniaUri = "me";

        //api calls
        m_profile = new EvleniaApiLanreniaProfile();
        m_follower = new EvleniaApiLanreniaFollower();
        m_following = new EvleniaApiLanreniaFollowing();
        m_rating = new EvleniaApiLanreniaRating();
        m_genre = new EvleniaApiLanreniaGenre();
        m_genreEntity = new EvleniaApiLanreniaEntitiesByGenre();
        m_followLanrenia = new EvleniaApiFollowLanrenia();
        m_unfollowLanrenia = new EvleniaApiUnfollowLanrenia();
        m_similarLanrenia = new EvleniaApiLanreniaSimilar();

        //defaults 
        currentRating = HardCodedEvleniaData.Ratings[HardCodedEvleniaData.Ratings.Length - 1].id;
        currentRatingEntityTypeFilter = HardCodedEvleniaData.MyRatingsPanelEntityFilters[0].id;
        currentGenreEntityTypeFilter = HardCodedEvleniaData.MyGenresPanelEntityFilters[0].id;
    }

    private void initializePanelDataState()
    {
        AboutReady = false;
        EntitiesByRatingReady = false;
        EntitiesByGenreReady = false;
        FavoriteGenresReady = false;
        FollowingListReady = false;
        FollowerListReady = false;
    }

    //all requests through yield during update
    protected virtual void Update()
    {
        // Dequeue returns null when nothing has arrived. Otherwise element 0 is the JSON body and
        // element 1 is the request path or uri that produced it.
        var responses = m_profile.Dequeue();
        if (responses != null)
        {
            m_aboutData = SafeJson.SafeJson<AboutLanrenia>.Deserialize(responses[0]);
            // isPublic is set from the bio, so isPrivate is only meaningful once AboutReady is
            // true.
            isPublic = m_aboutData.data.is_public;
            AboutReady = true;
            if (OnBioData != null)
                OnBioData();
        }

        // The error code is polled every frame, separately from any response. Resetting it to
        // NoError makes OnBioDataFailed fire once per reported error.
        if (m_profile.errorCode != EvleniaErrorCodes.NoError)
        {
            if (OnBioDataFailed != null)
                OnBioDataFailed(m_profile.errorCode);

            //clear out error code reported by the api
            m_profile.errorCode = EvleniaErrorCodes.NoError;
        }

        responses = m_rating.Dequeue();
        if (responses != null)
        {
            // The request path is split on '/', and segments 1 and 2 must be the rating id and the
            // filter id. For example, "x/5/music" gives "5" and "music". A response whose ids no
            // longer match the current filter was superseded by a newer request and is dropped, so
            // it cannot overwrite newer data. The path needs at least three segments, or the
            // indexing throws.
            var args = responses[1].Split('/');
            if (args[1] == currentRating && args[2] == currentRatingEntityTypeFilter)
            {
                try
                {
                    m_ratingEntityData = SafeJson.SafeJson<EntityDetail>.Deserialize(responses[0]);
                    EntitiesByRatingReady = true;
                    if (OnEntitiesByRatingData != null)
                        OnEntitiesByRatingData();
                }
                catch (Exception e)
                {
                    EvleniaLogger.instance.Log(e.ToString(), false);
                }
            }
        }

        responses = m_genre.Dequeue();
        if (responses != null)
        {
            try
            {
                m_genreData = SafeJson.SafeJson<Genre>.Deserialize(responses[0]);
                // The ready flag is set before the first genre is read. An empty data array
                // therefore leaves FavoriteGenresReady true, while currentGenre is unset and no
                // event fires; the exception is logged.
                FavoriteGenresReady = true;
                // The first favourite genre becomes the current one. GetEntitiesByGenre refuses to
                // run until this has been set.
                currentGenre = m_genreData.data[0].id;

                if (OnFavoriteGenresData != null)
                    OnFavoriteGenresData();
            }
            catch (Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString(), false);
            }
        }

        responses = m_genreEntity.Dequeue();
        if (responses != null)
        {
            var args = responses[1].Split('/');
            // This uses the same stale-response check as the rating results, with segment 1 as the
            // genre id and segment 2 as the filter id.
            if (args[1] == currentGenre && args[2] == currentGenreEntityTypeFilter)
            {
                try
                {
                    m_genreEntityData = SafeJson.SafeJson<EntityDetail>.Deserialize(responses[0]);
                    EntitiesByGenreReady = true;

                    if (OnEntitiesByGenreData != null)
                        OnEntitiesByGenreData();
                }
                catch (Exception e)
                {
                    EvleniaLogger.instance.Log(e.ToString(), false);
                }
            }
        }

        responses = m_follower.Dequeue();
        if (responses != null)
        {
            // The flag is set before parsing, so it is true even when the body fails to
            // deserialize and FollowerData keeps its previous value.
            FollowerListReady = true;
            try
            {
                m_followerData = SafeJson.SafeJson<LanreniaFollowData>.Deserialize(responses[0]);

                if (OnFollowerList != null)
                    OnFollowerList();
            }
            catch (Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString(), false);
            }
        }

        responses = m_following.Dequeue();
        if (responses != null)
        {
            // As with followers, the flag becomes true even if parsing fails.
            FollowingListReady = true;
            try
            {
                m_followingData = SafeJson.SafeJson<LanreniaFollowData>.Deserialize(responses[0]);

                if (OnFollowingList != null)
                    OnFollowingList();
            }
            catch (Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString(), false);
            }
        }

        responses = m_followLanrenia.Dequeue();
        if (responses != null)
        {
            try
            {
                var json = SafeJson.SafeJson<LanreniaResponse>.Deserialize(responses[0]);
                // Only status code 200 counts as success, and any other code raises
                // OnFollowFailed. A body that does not parse raises neither event and is only
                // logged.
                if (json.status.code == 200)
                {
                    if (OnFollow != null)
                        OnFollow(responses[1]); //users_uri resp[1]
                }
                else
                {
                    if (OnFollowFailed != null)
                        OnFollowFailed();
                }
            }
            catch (Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString(), false);
            }


        }

        responses = m_unfollowLanrenia.Dequeue();
        if (responses != null)
        {
            try
            {
                var json = SafeJson.SafeJson<LanreniaResponse>.Deserialize(responses[0]);
                // This has the same rule as follow: 200 means success, other codes mean failure,
                // and parse errors are only logged.
                if (json.status.code == 200)
                {
                    if (OnUnfollow != null)
                        OnUnfollow(responses[1]); //users_uri resp[1]
                }
                else
                {
                    if (OnUnfollowFailed != null)
                        OnUnfollowFailed();
                }
            }
            catch (Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString(), false);
            }
        }

        responses = m_similarLanrenia.Dequeue();
        if (responses != null)
        {
            try
            {
                m_similarLanreniaData = SafeJson.SafeJson<LanreniaSimilarData>.Deserialize(responses[0]);
                // Ready is set for any parsed response, including non-200 ones, so check status
                // before using the data.
                SimilarLanreniaReady = true;
                if (m_similarLanreniaData.status.code == 200)
                {
                    if (OnSimilarLanrenia != null)
                        OnSimilarLanrenia();
                }
                else
                {
                    if (OnSimilarLanreniaFailed != null)
                        OnSimilarLanreniaFailed();
                }
            }
            catch (Exception e)
            {
                EvleniaLogger.instance.Log(e.ToString(), false);
            }

        }
    }

    /// <summary>
    /// Returns a list of filters. This list is used to populate the filter button list
    /// for the selected rating ('Lanrenia rated it' panel). The button order in the FilterButtonList
    /// MUST match the filter button order in the returned list.
    /// </summary>
    public object[] GetEntityTypeFilters()
    {
        return null;
    }
    /// <summary>
    /// Requests the profile data and refreshes the UI.
    /// </summary>
    protected void ProfilePage(string uri)
    {
        // A new uri resets all panel flags and requests only the bio and the genres. The follower,
        // following, rating and similar lists must be requested separately.
        m_lanreniaUri = uri;
        initializePanelDataState();
        m_profile.init(uri);
        m_profile.run();
        m_genre.init(uri);
        m_genre.run();
    }

    /// <summary>
    ///  Requests the following list and refreshes the UI.
    /// </summary>
    protected void FollowingList(string uri)
    {
        FollowingListReady = false;
        // The request uses the uri stored by ProfilePage, so ProfilePage must have run first.
        m_following.init(m_lanreniaUri);
        m_following.run();
    }
    /// <summary>
    /// Requests the follower list and refreshes the UI.
    /// </summary>
    protected void FollowerList(string uri)
    {

        FollowerListReady = false;
        // This targets the uri stored by the last ProfilePage call.
        m_follower.init(m_lanreniaUri);
        m_follower.run();
    }
    /// <summary>
    ///  Requests the rating data and refreshes the UI.
    /// </summary>
    public void GetEntitiesByRating(string ratingId, string filterId)
    {
        // The current filter is stored before the request is sent. Update then discards any
        // response whose path does not match these ids.
        EntitiesByRatingReady = false;
        currentRating = ratingId;
        currentRatingEntityTypeFilter = filterId;

        m_rating.init(m_lanreniaUri, currentRating, currentRatingEntityTypeFilter);
        m_rating.run();
    }
    /// <summary>
    ///  Requests the genre data and refreshes the UI.
    /// </summary>
    public void GetEntitiesByGenre(string genreId, string filterId)
    {
        EntitiesByGenreReady = false;
        // An empty currentGenre means the favourite genres have not arrived yet. The ready flag
        // has already been cleared by this point.
        if (string.IsNullOrEmpty(currentGenre))
        {
            EvleniaLogger.instance.Log("Cannot get entities by genre because we have not collected 'Fayvorite Genre' data yet.", false);
            return;
        }

        // The ids are stored before the request, so older responses fail the match in Update.
        currentGenre = genreId;
        currentGenreEntityTypeFilter = filterId;

        m_genreEntity.init(m_lanreniaUri, currentGenre, currentGenreEntityTypeFilter);
        m_genreEntity.run();
    }

    /// <summary>
    /// Follows the requested lanrenia.
    /// </summary>
    public virtual void FollowLanrenia(string uri)
    {
        // Follow and unfollow take an explicit uri rather than the profile's own, so another
        // member can be followed from this page.
        m_followLanrenia.init(uri);
        m_followLanrenia.run();
    }

    /// <summary>
    /// Unfollows the requested lanrenia.
    /// </summary>
    public virtual void UnfollowLanrenia(string uri)
    {
        m_unfollowLanrenia.init(uri);
        m_unfollowLanrenia.run();
    }

    /// <summary>
    /// Returns true if the specified user is already following this lanrenia.
    /// </summary>
    public virtual bool IsCurrentlyFollowedBy(string uri)
    {
        bool b = false;

        // FollowerData is null until a follower list has been parsed, so call this only after
        // FollowerListReady and OnFollowerList. The comparison is an exact string match on
        // users_uri.
        foreach (FollowData fd in FollowerData.data)
        {
            if (fd.users_uri == uri)
            {
                b = true;
                break;
            }
        }
        return b;
    }

    /// <summary>
    /// Requests a list of similar lanrenia and updates the UI when the query completes.
    /// </summary>
    public virtual void RequestSimilarLanrenia(string uri)
    {
        // Like the other lists, readiness is cleared here and restored by Update when the response
        // is parsed.
        SimilarLanreniaReady = false;
        m_similarLanrenia.init(uri);
        m_similarLanrenia.run();
    }
}
