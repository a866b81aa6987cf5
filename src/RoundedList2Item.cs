using UnityEngine;

/// <summary>
/// This component manages the indidvidual child images of a prefab that is designed
/// to have a separate image for eagh of the RoundedList2 button types.
/// </summary>
public class RoundedList2Item : MonoBehaviour
{
	public UISprite topSprite;
	public UISprite middleSprite;
	public UISprite bottomSprite;

	public UISprite singleSprite;
	
	public void SetButtonType(RoundedList2.ButtonType buttonType)
	{
		// Exactly one sprite stays active, and top, middle and bottom must be assigned.
		topSprite.gameObject.SetActive(buttonType == RoundedList2.ButtonType.Top);
		
		middleSprite.gameObject.SetActive(buttonType == RoundedList2.ButtonType.Middle);
		
		bottomSprite.gameObject.SetActive(buttonType == RoundedList2.ButtonType.Bottom);
		
		// singleSprite is optional. Without it, a single-item list shows none of the sprites.
		if (singleSprite != null)
		{
			singleSprite.gameObject.SetActive(buttonType == RoundedList2.ButtonType.Single);
		}
	}
}
