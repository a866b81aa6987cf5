using UnityEngine;

/// <summary>
/// The sidebar's follow toggle for a user or a channel; its label shows the state.
/// </summary>
public class FollowButton : MonoBehaviour
{
	public enum State
	{
		NotFollowing,
		Following,
		Loading
	}

	public UILabel label;

	private State _state;

	public State state
	{
		get { return _state; }
		set
		{
			_state = value;
			label.text = Localization.instance.Get(_state == State.Following ? "Following" : _state == State.Loading ? "Loading" : "Follow");
		}
	}

	public bool isFollowing
	{
		get { return _state == State.Following; }
		set { state = value ? State.Following : State.NotFollowing; }
	}
}
