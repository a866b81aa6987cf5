/*
 * Manages a user's channels through a set of request objects. Each is set up by init and started
 * by run in a public method, and its result is picked up by Update through Dequeue. Update reads
 * the JSON in entry 0 of each result list and ids from the later entries, stores data in
 * dictionaries and raises the matching event. Per-user channel lists, per-channel entity listings
 * and per-channel selections live here, and the cache getters read them back. Deleting entities is
 * a two-step exchange: DeleteChannelEntity records the uris to keep, and the update result later
 * trims the cached listing with that same list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using SafeJson;
using LanreniaProfile;
using ChannelDataNS;

/// <summary>
/// Awake must run before any public method or Update, because every request object and most caches
/// are created there. All events are raised from Update or from the selection methods, so handlers
/// run inside this component's frame callbacks.
/// </summary>
public class ChannelModel : MonoBehaviour
{
	// Callbacks
	public event Action<string> OnChannelDetailData;
	/// <summary>
	/// Gets the user id from entry 1 of the result list, plus the uri of the first channel in the
	/// new listing, or null when the listing is empty.
	/// </summary>
	public event Action<string, string> OnChannelsOfUserData;
	public event Action<string, string> OnChannelDeleted;
	public event Action<string, string> OnEntityAddedToChannel;
	public event Action<string, string> OnChannelCreated;
	public event Action<string> OnEntitiesDeleted;
	public event Action<string, string> OnEntitySelected;
	public event Action<string, string> OnEntityDeselected;
	public event Action<string> OnChannelFollowersData;
	public event Action<bool> OnChannelPrivacyUpdated;
	public event Action OnChannelFollowed;
	public event Action OnChannelUnFollowed;
	public event Action OnChannelUpdatePrivacyBulk;
	public event Action<string> OnChannelFollowing;

	/// <summary>
	/// One request object per kind of call, reused for every call of that kind. A new init and run
	/// on the same object replaces its parameters before the next result is dequeued.
	/// </summary>
	private EvleniaApiChannelByUser mChannelAPI;
	private EvleniaApiChannelDetail mChannelDetailAPI;
	private EvleniaApiChannelUpsert mChannelCreateAPI;
	private EvleniaApiChannelDelete mChannelDeleteAPI;
	private EvleniaApiChannelUpdate mChannelUpdateAPI;
	private EvleniaApiChannelAddEntity mChannelAddEntityAPI;
	private EvleniaApiChannelUpdateMeta mChannelUpdateMetadataAPI;
	private EvleniaApiChannelFollowers mChannelFollowersAPI;
	private EvleniaApiFollowChannel mFollowChannel;
	private EvleniaApiUnFollowChannel mUnFollowChannel;
	/// <summary>
	/// A second instance of the meta-update type. Privacy results are dequeued apart from
	/// description and title results, which go through mChannelUpdateMetadataAPI.
	/// </summary>
	private EvleniaApiChannelUpdateMeta mChannelPrivacyUpdateAPI;
	private EvleniaApiChannelPrivacyUpdateBulk mChannelPrivacyUpdateBulk;
	private EvleniaApiChannelFollowing mChannelFollowing;


	/// <summary>
	/// Keyed by user id. Each fetch replaces the whole listing for that user, so entries returned
	/// earlier by GetChannelSummary stop being part of the cache.
	/// </summary>
	private Dictionary<string, ChannelDataListing> mMasterChannelListing;
	/// <summary>
	/// Keyed by the hash of the channel id string from GetMasterLookupKey, so every read and write
	/// must go through that helper to hit the same entry.
	/// </summary>
	private Dictionary<int, ChannelEntityListing> mMasterChannelEntityListing;
	/// <summary>
	/// Set by DeleteChannelEntity and read by UpdateChannelListing when the update result arrives.
	/// A second delete call before that result overwrites it.
	/// </summary>
	private List<string> mMasterEntitiesToKeep;
	/// <summary>
	/// Channel id maps to the entity ids selected in that channel. It is filled by
	/// ToggleChannelEntitySelection and emptied by ResetSelectedEntities or by any entity-delete
	/// result.
	/// </summary>
	private Dictionary<string, List<string>> mMasterChannelEntitySelection;

	/// <summary>
	/// Not keyed by channel or user: each followers or following result overwrites the single
	/// stored listing, so it holds whatever arrived last.
	/// </summary>
	private ChannelDataListing channelFollowersListing;
	private ChannelDataListing channelFollowingListing;
	
	public ChannelDataListing ChannelFollowersListing 
	{ 
		get { return channelFollowersListing; } 
		set { channelFollowersListing = value; } 
	}

	public ChannelDataListing ChannelFollowingListing 
	{ 
		get { return channelFollowingListing; } 
		set { channelFollowingListing = value; } 
	}
	
	private void Awake()
	{
		mChannelAPI = new EvleniaApiChannelByUser();
		mChannelDetailAPI = new EvleniaApiChannelDetail();
		mChannelCreateAPI = new EvleniaApiChannelUpsert();
		mChannelDeleteAPI = new EvleniaApiChannelDelete();
		mChannelUpdateAPI = new EvleniaApiChannelUpdate();
		mChannelAddEntityAPI = new EvleniaApiChannelAddEntity();
		mChannelUpdateMetadataAPI = new EvleniaApiChannelUpdateMeta();
		mChannelFollowersAPI = new EvleniaApiChannelFollowers();
		mFollowChannel = new EvleniaApiFollowChannel();
		mUnFollowChannel = new EvleniaApiUnFollowChannel();
		mChannelPrivacyUpdateAPI = new EvleniaApiChannelUpdateMeta();
		mChannelPrivacyUpdateBulk = new EvleniaApiChannelPrivacyUpdateBulk();
		mChannelFollowing = new EvleniaApiChannelFollowing();
		mMasterChannelListing = new Dictionary<string, ChannelDataListing>();
		mMasterChannelEntityListing = new Dictionary<int, ChannelEntityListing>();
		mMasterChannelEntitySelection = new Dictionary<string, List<string>>();
	}

	/// <summary>
	/// Polls every request once per frame in a fixed order, so at most one result per request is
	/// handled in a frame. A rethrown exception leaves Update early, and the requests after it wait
	/// until the next frame.
	/// </summary>
	private void Update()
	{
		List<string> response = null;

		response = mChannelAPI.Dequeue();
		if( response != null )
		{
			try
			{
				ChannelDataListing channelDataListing = SafeJson< ChannelDataListing >.Deserialize( response[ 0 ] );
				string userId = response[ 1 ];

				// Cache the screen and data
				if( mMasterChannelListing.ContainsKey( userId ) )
					mMasterChannelListing.Remove( userId );
				// The entry was removed just above because Dictionary.Add throws on an existing
				// key. Together the two steps replace the user's listing with the fresh one.
				mMasterChannelListing.Add( userId, channelDataListing );


				if( OnChannelsOfUserData != null )
				{
					// An empty data array gives subscribers a null uri. For example, a user with
					// no channels raises (userId, null).
					string firstChannelUri = channelDataListing.data.Length > 0 ? channelDataListing.data[ 0 ].channel_uri : null;
					OnChannelsOfUserData( userId, firstChannelUri );
				}
			}
			catch( Exception e )
			{
				// The exception is logged and then thrown again, so it leaves Update and is not
				// swallowed here.
				EvleniaLogger.instance.Log( e.ToString(), false );
				throw e;
			}
		}

		// Channel Details
		response = mChannelDetailAPI.Dequeue();
		if( response != null )
		{
			try
			{
				ChannelEntityListing entityList = SafeJson< ChannelEntityListing >.Deserialize( response[ 0 ] );
				string channelId = response[ 1 ];

				// The id from entry 1 of the result is hashed. Callers of GetChannelDetail must
				// pass the same string to find this listing.
				int key = GetMasterLookupKey( channelId );

				// Cache the screen and data
				if( mMasterChannelEntityListing.ContainsKey( key ) )
					mMasterChannelEntityListing.Remove( key );
				mMasterChannelEntityListing.Add( key, entityList );

				if( OnChannelDetailData != null )
					OnChannelDetailData( channelId );
			}
			catch( Exception e )
			{
				EvleniaLogger.instance.Log( e.ToString(), false );
				throw e;
			}
		}

		// Create new Channel
		response = mChannelCreateAPI.Dequeue();
		if( response != null )
		{
			// The response body is not parsed and no cache changes. Only the user id and channel
			// name from entries 1 and 2 reach subscribers.
			string userId = response[ 1 ];
			string channelName = response[ 2 ];
			if( OnChannelCreated != null )
				OnChannelCreated( userId, channelName );
		}

		// Add Entity to Channel
		response = mChannelAddEntityAPI.Dequeue();
		if( response != null )
		{
			string userId = response[ 1 ];
			string channelId = response[ 2 ];
			if( OnEntityAddedToChannel != null )
				OnEntityAddedToChannel( userId, channelId );
		}

		// Delete Entity
		response = mChannelUpdateAPI.Dequeue();
		// Entity-removal result. The cached detail is trimmed to mMasterEntitiesToKeep, then every
		// channel's selection is cleared, not only this channel's.
		if( response != null )
		{
			string channelId = response[ 1 ];
			// For example, a cached listing [a, b, c] with a keep list [a, c] becomes [a, c]
			// before OnEntitiesDeleted fires.
			UpdateChannelListing( channelId );
			// The selections are dropped without raising OnEntityDeselected, unlike
			// ResetSelectedEntities.
			mMasterChannelEntitySelection.Clear();

			if( OnEntitiesDeleted != null )
				OnEntitiesDeleted( channelId );
		}

		// Delete Channel
		response = mChannelDeleteAPI.Dequeue();
		// Channel-delete result. Neither cache is changed here; callers can drop the channel from
		// a listing array with RemoveChannelFromList.
		if( response != null )
		{
			string userId = response[ 1 ];
			string channelId = response[ 2 ];

			if( OnChannelDeleted != null )
				OnChannelDeleted( userId, channelId );
		}
		
		//Fetch Channel Followers
		response = mChannelFollowersAPI.Dequeue();
		if( response != null )
		{
			try
			{
				// Replaces ChannelFollowersListing whatever channel it belongs to. Subscribers get
				// the channel id from entry 1 to tell which one arrived.
				ChannelFollowersListing = SafeJson< ChannelDataListing >.Deserialize( response[ 0 ] );
				string channelId = response[ 1 ];
				if( OnChannelFollowersData != null )
					OnChannelFollowersData( channelId );
			}
			catch( Exception e )
			{
				EvleniaLogger.instance.Log( e.ToString(), false );
				throw e;
			}
		}
		
		//Follow Channel
		response = mFollowChannel.Dequeue();
		if( response != null )
		{
			try
			{
				LanreniaProfile.ChannelFollowResponse channelFollowResponseData = SafeJson< LanreniaProfile.ChannelFollowResponse >.Deserialize( response[ 0 ] );
				// OnChannelFollowed fires only when the parsed status code is 200. Any other code
				// is dropped with no event and no log.
				if ( channelFollowResponseData.status.code == 200 )
				{
					if( OnChannelFollowed != null )
						OnChannelFollowed();
				}
			}
			catch( Exception e )
			{
				EvleniaLogger.instance.Log( e.ToString(), false );
				throw e;
			}
		}

		//UnFollow Channel
		response = mUnFollowChannel.Dequeue();
		if( response != null )
		{
			try
			{
				LanreniaProfile.ChannelFollowResponse channelFollowResponseData = SafeJson< LanreniaProfile.ChannelFollowResponse >.Deserialize( response[ 0 ] );
				if ( channelFollowResponseData.status.code == 200 )
				{
					if( OnChannelUnFollowed != null )
						OnChannelUnFollowed();
				}
			}
			catch( Exception e )
			{
				EvleniaLogger.instance.Log( e.ToString(), false );
				throw e;
			}
		}

		// Update Single Channel Privacy
		response = mChannelPrivacyUpdateAPI.Dequeue();
		if ( response != null )
		{
			try
			{
				LanreniaProfile.LanreniaPrivacyResponse channelPrivacyResponseData = SafeJson< LanreniaProfile.LanreniaPrivacyResponse >.Deserialize( response[ 0 ] );
				// On a 200 status, subscribers get the is_public value read from the response
				// body, not the value that was requested.
				if ( channelPrivacyResponseData.status.code == 200 )
				{
					if( OnChannelPrivacyUpdated != null )
						OnChannelPrivacyUpdated( channelPrivacyResponseData.data.is_public );
				}
			}
			catch( Exception error )
			{
				EvleniaLogger.instance.Log( error.ToString(), false );
				throw error;
			}
		}

		// Update All Channels Privacy
		response = mChannelPrivacyUpdateBulk.Dequeue();
		// Bulk privacy result. The body is not parsed and no cached ChannelData is updated.
		if ( response != null )
		{
			if( OnChannelUpdatePrivacyBulk != null )
				OnChannelUpdatePrivacyBulk();
		}

		//Fetch Channel Followed
		response = mChannelFollowing.Dequeue();
		if( response != null )
		{
			try
			{
				// Like the followers listing, this single field is overwritten by each following
				// result. The user id comes from entry 1.
				ChannelFollowingListing = SafeJson< ChannelDataListing >.Deserialize( response[ 0 ] );
				string userId = response[ 1 ];

				if( OnChannelFollowing != null )
					OnChannelFollowing( userId );
			}
			catch( Exception e )
			{
				EvleniaLogger.instance.Log( e.ToString(), false );
				throw e;
			}
		}
	}

	// -- Channel - API Functions --

	/** Channel information is expected to be received through a callback */
	public void FetchChannelsOfUser( string userId )
	{
		// The result comes later through OnChannelsOfUserData, after which GetChannelListing and
		// GetChannelSummary can find the user's channels.
		mChannelAPI.init( userId );
		mChannelAPI.run();	
	}
	
	/// <summary>
	/// The result comes through OnChannelDetailData and is cached under the hash of the id returned
	/// in the response.
	/// </summary>
	public void FetchChannelDetails( string channelUri )
	{
		mChannelDetailAPI.init( channelUri, 0, 1000 );
		mChannelDetailAPI.run();
	}

	public void FollowChannel( string channelUri )
	{
		mFollowChannel.init( channelUri );
		mFollowChannel.run();
	}

	public void UnFollowChannel( string channelUri )
	{
		mUnFollowChannel.init( channelUri );
		mUnFollowChannel.run();
	}

	public void FetchChannelFollowers( string channelId )
	{
		mChannelFollowersAPI.init( channelId );
		mChannelFollowersAPI.run();
	}

	public void FetchChannelFollowing( string userId )
	{
		mChannelFollowing.init ( userId );
		mChannelFollowing.run ();
	}

	/// <summary>
	/// entityIds may be empty. The create result does not refresh any cache.
	/// </summary>
	public void CreateNewChannel( string userId, string channelName, params string[] entityIds )
	{
		mChannelCreateAPI.init( userId, channelName, entityIds );
		mChannelCreateAPI.run();
	}

	public void PostEntityToChannel( string userId, string channelId, string entityUri )
	{
		mChannelAddEntityAPI.init( userId, channelId, entityUri );
		mChannelAddEntityAPI.run();
	}

	public void DeleteChannel( string userId, string channelId )
	{
		mChannelDeleteAPI.init( userId, channelId );
		mChannelDeleteAPI.run();
	}

	/// <summary>
	/// Sends the full list of uris to keep, not the ones to delete, so the channel detail must
	/// already be cached; with no cached titles nothing is sent.
	/// </summary>
	public void DeleteChannelEntity( string userId, string channelId, params string[] entitiesToDelete )
	{		
		// Collects the uris of the cached detail in listing order. Without a cached detail, or
		// with an empty one, the method returns before any request.
		var channelEntityUris = new List<string>();
		ChannelEntityListing existingChannel = GetChannelDetail( channelId );
		if( existingChannel != null && existingChannel.data != null )
		{
			foreach( ChannelEntity entity in existingChannel.data )
				channelEntityUris.Add( entity.uri );
		}
		if( channelEntityUris.Count == 0 )
			return;

		// Stored in the field, not a local, so UpdateChannelListing can trim the cache with
		// exactly the list that was sent.
		mMasterEntitiesToKeep = GlobalInitalizer.ExclusionList( channelEntityUris, entitiesToDelete.ToList() );

		mChannelUpdateAPI.init( userId, channelId, mMasterEntitiesToKeep.ToArray() );
		mChannelUpdateAPI.run();
	}


	/// <summary>
	/// Does nothing unless the user's channel listing is cached and contains channelId.
	/// </summary>
	public void SetChannelDescription( string userId, string channelId, string description )
	{
		var channelData = GetChannelSummary( userId, channelId );
		if( channelData != null )
		{
			// Resends the cached name and privacy with the new description. The cached description
			// is not changed locally.
			mChannelUpdateMetadataAPI.init( userId, channelData.name, channelData.is_public, description, channelId );
			mChannelUpdateMetadataAPI.run();	
		}
	}

	public void SetChannelPrivacy( string userId, string channelId, bool isPublic )
	{
		var channelData = GetChannelSummary( userId, channelId );
		if( channelData != null )
		{
			mChannelPrivacyUpdateAPI.init( userId, channelData.name, isPublic, channelData.description, channelId );
			mChannelPrivacyUpdateAPI.run();
			// The cache is changed as soon as the request starts, before any result.
			// GetChannelSummary shows the new privacy even if the server later answers with an
			// error.
			channelData.is_public = isPublic;
		}
	}

	// Cache methods

	public ChannelDataListing GetChannelListing( string userId )
	{
		// Returns null for a user whose channels were never fetched.
		if( mMasterChannelListing.ContainsKey( userId ) )
			return mMasterChannelListing[ userId ];

		return null;
	}

	/// <summary>
	/// Returns null until a detail result for this channel id has been handled in Update.
	/// </summary>
	public ChannelEntityListing GetChannelDetail( string channelId )
	{
		int key = GetMasterLookupKey( channelId );
		
		if( mMasterChannelEntityListing.ContainsKey( key ) )
			return mMasterChannelEntityListing[ key ];

		return null;
	}

	/// <summary>
	/// Searches the cached detail from the start and returns the first entity whose uri equals
	/// entityId. Returns null when no such channel is cached or no entity matches.
	/// </summary>
	public ChannelEntity GetEntity( string userId, string channelId, string entityId )
	{		
		int key = GetMasterLookupKey( channelId );
		
		if( mMasterChannelEntityListing.ContainsKey( key ) )
		{
			ChannelEntityListing entityList = mMasterChannelEntityListing[ key ];
			foreach( ChannelEntity entity in entityList.data )
			{
				if( entity.uri.Equals( entityId ) )
				{
					return entity;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns the cached ChannelData object itself, so changes made to it, as in SetChannelPrivacy
	/// and ChangeChannelTitle, change the cache.
	/// </summary>
	public ChannelData GetChannelSummary( string userId, string channelId )
	{
		if( mMasterChannelListing.ContainsKey( userId ) )
		{
			ChannelDataListing channelList = mMasterChannelListing[ userId ];
			foreach( ChannelData channelData in channelList.data )
			{
				if( channelData.channel_uri.Equals( channelId ) )
				{
					return channelData;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Builds a new array and leaves the input untouched. Every entry with the uri is dropped: [a,
	/// b, a] without a gives [b].
	/// </summary>
	public ChannelData[] RemoveChannelFromList( ChannelData[] channelListing, string channelUri )
	{
		var outList = new List<ChannelData>();
		foreach( ChannelData listingItem in channelListing )
		{
			if( listingItem.channel_uri.Equals( channelUri ) )
				continue;
			outList.Add( listingItem );
		}
		return outList.ToArray();
	}


	// A collection of channelIds and entity values
	public void ToggleChannelEntitySelection( string channelId, string entity )
	{
		// A channel's list is created on first use and kept even after it becomes empty.
		List<string> list = null;

		if( !mMasterChannelEntitySelection.ContainsKey( channelId ))
		{
			list = new List<string>() ;
			mMasterChannelEntitySelection.Add( channelId, list );
		}
		else
		{
			list = mMasterChannelEntitySelection[ channelId ];
		}

		// Toggles the entity: a second call with the same entity removes it and raises
		// OnEntityDeselected instead of OnEntitySelected.
		if( list.Contains( entity ))
		{
			list.Remove( entity );
			if( OnEntityDeselected != null )
				OnEntityDeselected( channelId, entity );
		}
		else
		{
			list.Add( entity );
			if( OnEntitySelected != null )
				OnEntitySelected( channelId, entity );
		}
	}

	/// <summary>
	/// Returns null for a channel never toggled, and an empty array for one whose entities were all
	/// deselected again.
	/// </summary>
	public string[] GetSelectedEntities( string channelId )
	{
		if( mMasterChannelEntitySelection.ContainsKey( channelId ))
		{
			return mMasterChannelEntitySelection[ channelId ].ToArray();
        }

		return null;
	}

	public void ResetSelectedEntities()
	{
		if( mMasterChannelEntitySelection != null )
		{
			// OnEntityDeselected fires once per selected entity, before anything is cleared. A
			// handler that toggles selections here would change the dictionary while it is being
			// enumerated, which throws.
			foreach( var pair in mMasterChannelEntitySelection )
			{
				for( int i = 0; i < pair.Value.Count; ++i )
				{
					if( OnEntityDeselected != null )
						OnEntityDeselected( pair.Key, pair.Value[ i ] );
				}
			}
			
			mMasterChannelEntitySelection.Clear();
		}
	}

	/// <summary>
	/// Like SetChannelPrivacy: it sends the cached privacy and description with the new title, then
	/// updates the cached name at once.
	/// </summary>
	public void ChangeChannelTitle( string userId, string channelId, string title )
	{
		var channelData = GetChannelSummary( userId, channelId );
		if( channelData != null )
		{
			mChannelUpdateMetadataAPI.init( userId, title, channelData.is_public, channelData.description, channelId );
			mChannelUpdateMetadataAPI.run();	
			channelData.name = title;
		}
	}

	public void ChangeAllChannelsPrivacy( bool isPublic )
	{
		// Sends the literal "me" as the user argument rather than a user id, and touches no cached
		// ChannelData.
		mChannelPrivacyUpdateBulk.init( "me", isPublic );
		mChannelPrivacyUpdateBulk.run();
	}

	// Private Methods

	private int GetMasterLookupKey( string channelId )
	{
		// A given string always yields the same key within a run, which lets the update and the
		// lookup methods find the same entry.
		return channelId.GetHashCode();
	}

	/// <summary>
	/// Keeps the cached entities whose uri is in mMasterEntitiesToKeep, in their cached order, and
	/// writes the result back into the listing. Without a cached detail nothing changes.
	/// </summary>
	private void UpdateChannelListing( string channelId )
	{
		var entities = new List< ChannelEntity >();

		ChannelEntityListing cached = GetChannelDetail( channelId );
		if( cached != null && cached.data != null )
		{
			foreach( ChannelEntity entity in cached.data )
			{
				if( mMasterEntitiesToKeep.Contains( entity.uri ) )
					entities.Add( entity );
			}

			cached.data = entities.ToArray();
		}
	}
}
