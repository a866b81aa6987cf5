/*
 * Caches entity details, one entry per uri, and tracks each detail request until Update sees it
 * finish or fail. RequestEntityDetail starts a request. Update polls every pending request each
 * frame. For each response it parses the data, trims and defaults fields, replaces the cached
 * entry and raises onEntityDetailResponse with the uri. Rating and wishlist calls change the
 * cached entry at once and then send the change, so GetEntityDetails and IsOnWishlist see the
 * local edit right away.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class EntityDetailModel : MonoBehaviour
{
    private List<EvleniaApiEntityDetail> entityDetailRequests = new List<EvleniaApiEntityDetail>();
    private List<EntityDetailData.EntityDetail> entityResponses = new List<EntityDetailData.EntityDetail>();

    // Events
    public event Action<string> onEntityDetailResponse;
    public event Action<EvleniaErrorCodes> onEntityDetailFailed;

    /// <summary>
    /// Each read builds a new array, so changing the returned array does not affect later calls. A
    /// rating's index is its rank, from "not_rated" at 0 to "alltimefayve" at 5.
    /// </summary>
    public static string[] orderedRatings
    {
        get { return new string[] { "not_rated", "worstever", "blech", "meh", "evlenia", "alltimefayve" }; }
    }

    /// <summary>
    /// Example: "meh" returns 3. An id not in the list, or null, returns -1.
    /// </summary>
    public static int GetIntRating(string ratingId)
    {
        for (int i = 0; i < orderedRatings.Length; ++i)
        {
            if (orderedRatings[i] == ratingId)
            {
                return i;
            }
        }

        return -1;
    }
	

	void Update ()
    {
        for (int i = 0; i < entityDetailRequests.Count; ++i)
        {
            var api = entityDetailRequests[i];
            var result = api.Dequeue();
            if (result != null)
            {
                EntityDetailData.EntityDetail entityDetailData = JsonFx.Json.JsonReader.Deserialize<EntityDetailData.EntityDetail>(result[0]);
                // The entry for this uri is dropped before the new one is added. This keeps at
                // most one cached detail per uri.
                entityResponses.RemoveAll((entity) => entity.data.uri == entityDetailData.data.uri);
                entityResponses.Add(entityDetailData);
                

                if (entityDetailData.data.consumable_actions != null)
                {
                    // Offers whose id equals the literal below are removed from the response's
                    // action array before listeners see it.
                    var offers = entityDetailData.data.consumable_actions.ToList();
                    offers.RemoveAll((consumable) => consumable.id == "Netflix");
                    entityDetailData.data.consumable_actions = offers.ToArray();
                }

                // A missing rating becomes "not_rated". This lets rating screens read my_rating.id
                // without a null check.
                if (entityDetailData.data.my_rating ==  null)
                {
                    entityDetailData.data.my_rating = new EntityDetailData.CommunityRating();
                    entityDetailData.data.my_rating.id = "not_rated";
                }

                if (onEntityDetailResponse !=  null)
                    onEntityDetailResponse(entityDetailData.data.uri);
                entityDetailRequests.Remove(api);
            }

            // A request with an error code reports it through onEntityDetailFailed and is dropped
            // from polling.
            if (api.errorCode != EvleniaErrorCodes.NoError)
            {
                if (onEntityDetailFailed != null)
                    onEntityDetailFailed(api.errorCode);
                entityDetailRequests.Remove(api);
            }
        }
	}

    public void RequestEntityDetail(String uri)
    {
        EvleniaApiEntityDetail api = new EvleniaApiEntityDetail();
        // The request is added to the list before it runs, so Update can find its response.
        entityDetailRequests.Add(api);
        api.init(uri);
        api.run();
    }

    //get the response for a particular uri
    public EntityDetailData.EntityDetail GetEntityDetails(String uri)
    {
        return entityResponses.Where(entity =>entity.data.uri == uri).FirstOrDefault();
    }

    /// <summary>
    /// The cached entity is changed only if it is already cached. The rating post is sent either
    /// way.
    /// </summary>
    public void RateEntity(string uri, string rating)
    {
        EntityDetailData.EntityDetail entity = GetEntityDetails(uri);
        if (entity != null)
        {
            if (entity.data.my_rating == null)
                entity.data.my_rating = new EntityDetailData.CommunityRating();

            entity.data.my_rating.id = rating;
        }

        EvleniaApiRating api = new EvleniaApiRating();
        api.post(uri, rating);
    }

    public void AddToWishlist(string uri)
    {
        EntityDetailData.EntityDetail entity = GetEntityDetails(uri);
        if (entity != null)
        {
            if (entity.data.tag == null)
                entity.data.tag = new EntityDetailData.Tag();

            entity.data.tag.Wishlist = "Wishlist";
        }
        EvleniaApiRating api = new EvleniaApiRating();
        api.post(uri, "Wishlist");
    }

    public void RemoveFromWishlist(string uri)
    {
        EntityDetailData.EntityDetail entity = GetEntityDetails(uri);
        if (entity != null)
        {
            // The whole tag object is cleared, not only its Wishlist field.
            entity.data.tag = null;
        }

        EvleniaApiRemoveWishlist api = new EvleniaApiRemoveWishlist();
        api.init(uri);
        api.run();
    }

    public bool IsOnWishlist(string uri)
    {
        EntityDetailData.EntityDetail entity = GetEntityDetails(uri);
        // An entity is on the wishlist only when it is cached and its tag's Wishlist field equals
        // "Wishlist".
        if (entity == null || entity.data.tag == null || entity.data.tag.Wishlist != "Wishlist")
            return false;
        return true;
    }
}
