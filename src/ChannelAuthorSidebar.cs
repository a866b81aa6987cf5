using UnityEngine;

/// <summary>
/// The channel screen's sidebar element that shows the channel's owner: picture and name.
/// </summary>
public class ChannelAuthorSidebar : MonoBehaviour
{
	public class Data
	{
		public string imageUrl;
		public string authorName;
	}

	public UITexture authorImage;
	public UILabel authorNameLabel;

	public void SetData(Data data)
	{
		authorNameLabel.text = data.authorName;
		ImageManager.instance.RequestImage(this, data.imageUrl, texture => {
			if (texture != null)
				authorImage.mainTexture = texture;
		}, false);
	}
}
