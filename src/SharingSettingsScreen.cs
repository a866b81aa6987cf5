/*
 * Holds the sharing-settings UI references. Initialize shows or hides the option list and sets the
 * public and Facebook buttons' active states from the given flags.
 */
using UnityEngine;

public class SharingSettingsScreen : MonoBehaviour
{
	public GameObject optionList;
	public EvleniaButton publicButton;
	public EvleniaButton facebookPermissionButton;
	public EvleniaButton closeButton;
	public EvleniaButton backButton;

	public void Initialize(bool showScreen, bool isUserPublic, bool facebookPostPermission)
	{
		optionList.gameObject.SetActive(showScreen);
		publicButton.isButtonActive = isUserPublic;
		facebookPermissionButton.isButtonActive = facebookPostPermission;
	}
}
