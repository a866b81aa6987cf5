/*
 * Thin subclass of LanreniaProfileBaseModel that gives the profile screen named request methods.
 * Each Request method passes the uri to a base call (ProfilePage, FollowerList or FollowingList).
 * The follow, unfollow and follower-check overrides, along with Awake and Update, call their base
 * versions unchanged. Replies reach LanreniaProfileDetailController through events that this class
 * inherits rather than declares.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class LanreniaProfileModel : LanreniaProfileBaseModel
{
	//--------------------------------------------------------------------------
	public LanreniaProfileModel()
	{
	}

	//--------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
	}

	//--------------------------------------------------------------------------
	protected override void Update()
	{
		base.Update();
	}

	//--------------------------------------------------------------------------
	public void RequestLanreniaProfile(string uri)
	{
		ProfilePage(uri);
	}

	//--------------------------------------------------------------------------
	public void RequestLanreniaFollowerList(string uri)
	{
		FollowerList(uri);
	}

	//--------------------------------------------------------------------------
	public void RequestLanreniaFollowingList(string uri)
	{
		FollowingList(uri);
	}

	//  PUBLIC ACTIONS  //
	//--------------------------------------------------------------------------
	public override void FollowLanrenia(string uri)
	{
		base.FollowLanrenia(uri);
	}

	//--------------------------------------------------------------------------
	public override void UnfollowLanrenia(string uri)
	{
		base.UnfollowLanrenia(uri);
	}

	//  Getters  //

	//--------------------------------------------------------------------------
	public override bool IsCurrentlyFollowedBy(string uri)
	{
		// The profile screen calls this with the viewer's uri after the follower list arrives, to
		// set the follow button's starting state.
		return base.IsCurrentlyFollowedBy(uri);
	}
}
