using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ProfileSettingsScreen : MonoBehaviour
{
	public GameObject updateProfileContent;
	public EvleniaButton closeButton;
	public EvleniaButton backButton;
	public UIInput screenNameInput;
	public UILabel screenNameInfoLabel;
	public UILabel passwordTitleLabel;
	public UIInput oldPasswordInput;
	public UIInput newPasswordInput;
	public UIInput confirmPasswordInput;
	public UILabel passwordInfoLabel;
	public UIInput bioInput;

	public float validateInputDelay;
	
	public LayoutList updateProfileLayout;
	
	private bool isInitialized;

	private void Awake()
	{
		// Update profile content is turned off by default because there are reactions that occur
		// when the update profile content is active which depend on the startup time of
		// other scene elements. Making this hidden until we have received data from those scene
		// elements should prevent issues.
		
		if (!isInitialized)
			updateProfileContent.SetActive(false);
	}

	public void Initialize(string screenName, string bio, bool showPasswordFields)
	{
		updateProfileContent.SetActive(true);
		screenNameInput.text = screenName;
		// Both info labels start hidden, because the controller reads a visible label as an
		// unresolved error.
		screenNameInfoLabel.gameObject.SetActive(false);
		// The password title and all three password inputs share one visibility flag.
		passwordTitleLabel.gameObject.SetActive(showPasswordFields);
		oldPasswordInput.gameObject.SetActive(showPasswordFields);
		newPasswordInput.gameObject.SetActive(showPasswordFields);
		confirmPasswordInput.gameObject.SetActive(showPasswordFields);
		passwordInfoLabel.gameObject.SetActive(false);
		bioInput.text = bio;

		isInitialized = true;
	}
}
