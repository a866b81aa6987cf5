/*
 * Holds the service linking widgets. Initialize marks each link button active when its service is
 * not linked and sets the permission toggle directly. It shows both service sections only when
 * isVisible is true.
 */
using UnityEngine;

public class LinkServicesSettingsScreen : MonoBehaviour {
	public GameObject facebookContentContainer;
	public GameObject netflixContentContainer;
	public EvleniaButton closeButton;
	public EvleniaButton backButton;
	public EvleniaButton facebookButton;
	public EvleniaButton facebookPermissionButton;
	public EvleniaButton netflixButton;

	public void Initialize(bool isLinkedToFacebook, bool facebookPostPermission, bool isLinkedToNetflix, bool isVisible) {
		facebookButton.isButtonActive = !isLinkedToFacebook;
		facebookPermissionButton.isButtonActive = facebookPostPermission;
		netflixButton.isButtonActive = !isLinkedToNetflix;

		facebookContentContainer.gameObject.SetActive(isVisible);
		netflixContentContainer.gameObject.SetActive(isVisible);
	}
}
