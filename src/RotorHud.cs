/*
 * Holds inspector references to the rotor HUD's buttons, search field, profile image, default
 * profile texture, loading spinner and return-to-top button.
 */
using UnityEngine;

public class RotorHud : MonoBehaviour 
{
    public ReturnToTopButton returnToTopButton;
	public SearchField searchField;

    public EvleniaButton profileButton;
    public Texture2D defaultProfileImage;

    public EvleniaButton settingsButton;
    public EvleniaButton searchButton;
    public UITexture profileImage;
    public LoadingSpinner loadingSpinner;
	public EvleniaButton filterButton;
	public EvleniaButton alertsButton;
}
