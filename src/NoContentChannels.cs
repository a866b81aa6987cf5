using UnityEngine;

/// <summary>
/// Script for the preview where the user tries to access a page of channel.
/// </summary>
public class NoContentChannels : NoContentMessage
{
	#region Inspector Hooks
	public string imageResource;
	public UITexture texture;
	#endregion
	
	protected override void Start()
	{
		base.Start();
		
		// Starts hidden. Each fade step then sets the texture alpha, and fade completion forces it
		// fully opaque.
		texture.alpha = 0.0f;
		texture.mainTexture = (Texture2D)Resources.Load(imageResource);
	}
	
	protected override void HandleFadeInComplete()
	{
		texture.alpha = 1f;
	}
	
	protected override void FadeNoContentPanel(float value)
	{		texture.alpha = value;
		
		base.FadeNoContentPanel(value);
	}
}
