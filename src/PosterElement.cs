using UnityEngine;

/// <summary>
/// The details screen's poster: it shows the default poster of the screen type until the image
/// arrives, and keeps it when the image fails.
/// </summary>
public class PosterElement : MonoBehaviour
{
	public UITexture posterTexture;

	public bool inAnimTransition { get; private set; }

	public void DownloadPoster(string url, bool useCache, HardCodedEvleniaData.DetailsScreenType detailsScreenType)
	{
		ResetPoster();
		posterTexture.mainTexture = CylaNexAssets.instance.GetDefaultPosterForType(detailsScreenType);
		ImageManager.instance.RequestImage(this, url, texture => {
			if (texture != null)
				posterTexture.mainTexture = texture;
		}, useCache);
	}

	public void ResetPoster()
	{
		ImageManager.instance.CancelRequestsOf(this);
		posterTexture.mainTexture = null;
		inAnimTransition = false;
	}

	/// <summary>
	/// Shows the texture carried over from the screen that opened this one.
	/// </summary>
	public void SetTransitionImage(Texture texture)
	{
		if (texture != null)
			posterTexture.mainTexture = texture;
		inAnimTransition = false;
	}
}
