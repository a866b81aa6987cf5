/*
 * Holds the default poster textures for each details-screen type, plus a white fill texture, on
 * one shared scene instance. The first instance to run Awake becomes the shared one that other
 * code reaches through the static accessor.
 */
using UnityEngine;

public class CylaNexAssets : MonoBehaviour
{
	public Texture2D defaultChannelPoster;
	public Texture2D defaultLanreniaPoster;
	public Texture2D defaultMePoster;
	public Texture2D defaultMoviePoster;
	public Texture2D defaultParticipantPoster;
	public Texture2D defaultTVPoster;

	public Texture2D whiteFill;

	private static CylaNexAssets _instance;

	public void Awake()
	{
		// A later duplicate destroys its whole GameObject, so the first instance's textures stay
		// in use.
		if( _instance != null )
		{
			Destroy( this.gameObject );
		}
		else
		{
			_instance = this;
		}
	}

	/// <summary>
	/// This is null until some instance's Awake has run.
	/// </summary>
	public static CylaNexAssets instance { get { return _instance; } }

	public Texture2D GetDefaultPosterForType( HardCodedEvleniaData.DetailsScreenType type )
	{
		Texture2D res = null;
		switch( type )
		{
		case HardCodedEvleniaData.DetailsScreenType.Channel:
			res = defaultChannelPoster;
			break;
		case HardCodedEvleniaData.DetailsScreenType.Lanrenia:
			res = defaultLanreniaPoster;
			break;
		case HardCodedEvleniaData.DetailsScreenType.Me:
			res = defaultMePoster;
			break;
		case HardCodedEvleniaData.DetailsScreenType.Movie:
			res = defaultMoviePoster;
			break;
		case HardCodedEvleniaData.DetailsScreenType.Participant:
			res = defaultParticipantPoster;
			break;
		case HardCodedEvleniaData.DetailsScreenType.TV:
			res = defaultTVPoster;
			break;
		// Types not listed here fall through, so the method returns null.
		default:
			break;
		}

		return res;
	}
}
