/*
 * Shows a friend's name and photo on a rotary slide built from NGUI parts. OnSetSize sizes the
 * background from the slide size. It makes the photo a square scaled from the background's width
 * and places the name just below it. Slide data sets the name and requests the photo for any name
 * other than "all", with the default image shown until then. Null data clears the name and shows
 * the default image.
 */
using UnityEngine;

public class FriendSlideNGUI : RotarySlide {
	public UISprite background;
	public UISprite defaultImage;
	public UITexture image;
	public UILabel nameLabel;
	public float meshScale;
	public float photoToBackgroundScaleWidth;
	
	private FriendSlideData data;
	
	protected override void OnSetSize(){
		Vector3 backgroundScale = background.transform.localScale;
		backgroundScale.x = SlideWidth * meshScale;
		backgroundScale.y = SlideHeight * meshScale;
		background.transform.localScale = backgroundScale;
		
		Vector3 imageScale = backgroundScale;
		imageScale.x *= photoToBackgroundScaleWidth;
		// The photo stays square. For example, a background 2 wide with
		// photoToBackgroundScaleWidth 0.5 gives a 1 × 1 photo.
		imageScale.y = imageScale.x;
		defaultImage.transform.localScale = imageScale;
		image.transform.localScale = imageScale;
		
		Vector3 namePosition = nameLabel.transform.localPosition;
		// The label goes half the photo's height below centre, plus a small gap; with the 1 × 1
		// photo above, it sits at y = -0.51.
		namePosition.y = -imageScale.y/2 - .01f;
		nameLabel.transform.localPosition = namePosition;
	}
	
	protected override void OnSlideData(object slideData){
		data = slideData as FriendSlideData;
		
		// ToLower makes the match case-insensitive, so "All" also shows the default image and
		// starts no download.
		bool defaultImageVisible = data.friendName.ToLower() == "all";
		
		nameLabel.text = data.friendName;
		image.gameObject.SetActive(false);
		defaultImage.gameObject.SetActive(defaultImageVisible);
		if(!defaultImageVisible){
			// The request is not kept or cancelled, so a late callback for data the slide no longer
			// holds is ignored.
			FriendSlideData requested = data;
			ImageManager.instance.RequestImage(this, data.photoURL, (Texture2D texture) => {
				if(data != requested) return;
				// A null texture keeps the photo hidden and leaves the default image showing.
				image.gameObject.SetActive(texture != null);
				defaultImage.gameObject.SetActive(texture == null);
				if(texture != null){
					image.mainTexture = texture;
				}
			}, true);
		}
	}

	protected override void OnNullSlideData(){
		data = null;
		nameLabel.text = string.Empty;
		image.gameObject.SetActive(false);
		defaultImage.gameObject.SetActive(true);
	}
	
	
	public class FriendSlideData
	{
		public string photoURL;
		public string friendName;
	}
}
