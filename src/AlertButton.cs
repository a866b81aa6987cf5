/*
 * Shows an image on a list button. Setting buttonPath either applies the default poster for
 * contentType or cancels any pending request and asks ImageManager for the image, whose callback
 * falls back to the same poster when the texture is null. Set contentType before buttonPath,
 * because the setter and the callback both read it.
 */
using UnityEngine;

public class AlertButton : MonoBehaviour
{
	ImageManager.ImageRequest buttonRequest;


	[System.NonSerialized]
	public HardCodedEvleniaData.DetailsScreenType contentType = HardCodedEvleniaData.DetailsScreenType.Unknown;
	public string tag;
	
	private string _buttonPath;
	public string buttonPath
	{
		set
		{
			_buttonPath = value;

			if(string.IsNullOrEmpty( _buttonPath))
			{
				SetTexture(CylaNexAssets.instance.GetDefaultPosterForType(contentType));
			}
			else
			{
				ImageManager.instance.CancelRequest(buttonRequest);
				buttonRequest = ImageManager.instance.RequestImage(this, _buttonPath, OnButtonImageDownloaded, true);
			}
		}
		get
		{
			return _buttonPath;
		}
	}
	private void OnButtonImageDownloaded(Texture2D newTexture)
	{
		buttonRequest = null;
		
		if (newTexture == null)
		{
			SetTexture(CylaNexAssets.instance.GetDefaultPosterForType(contentType));
		}
		else
		{
			SetTexture(newTexture);
		}
	}

	void SetTexture(Texture2D newTexture)
	{
		UITexture myTexture = GetComponentInChildren<UITexture>();
		myTexture.mainTexture = newTexture;
		// I couldn't get UITexture keepAspectRatio to work, so this hack should suffice.
		myTexture.transform.localScale = new Vector3(myTexture.transform.localScale.x, newTexture.height * (myTexture.transform.localScale.x / newTexture.width), myTexture.transform.localScale.z);

		ScaleToFitContent sizer = GetComponentInChildren<ScaleToFitContent>();
		// The texture size just changed, so the sizer is flagged to recompute its layout.
		sizer.MakeDirty();
	}
}
