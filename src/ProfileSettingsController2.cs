/*
 * Runs the profile settings window, which covers screen name, password change and bio. Each input
 * change restarts a debounced Invoke that asks ScreenNameValidatorModel to check the field after
 * validateInputDelay. The validator's valid and invalid events then set status icons and show or
 * hide the info labels. Back, close, Android back and deep links all go through AttemptToGoBack or
 * AttemptToClose. These treat a visible info label as an error, offer to submit dirty fields, or
 * navigate at once, and the dialog callbacks submit through MyProfileModel before broadcasting the
 * navigation intent.
 */
using System;
using UnityEngine;

public class ProfileSettingsController2 : MonoBehaviour
{
	/// <summary>
	/// Tracks progress of an asynchronous field check. Checking is set on each keystroke and again
	/// when the delayed check fires; the validator's events move it to Valid or Invalid.
	/// </summary>
	public enum FieldValidity
	{
		NotChecked,
		Checking,
		Invalid,
		Valid
	}

	private ProfileSettingsScreen screen;
	private MyProfileModel myProfileModel;
	private ScreenNameValidatorModel screenNameValidatorModel;
	private GameObject sceneScripts;
	private BrowseModel browseModel;
	private FieldValidity newPasswordFieldValidity;
	private FieldValidity confirmPasswordFieldValidity;

	private void Awake()
	{
		sceneScripts = GameObject.FindWithTag("Scene Scripts");
		myProfileModel = sceneScripts.GetComponentInChildren<MyProfileModel>();
		screenNameValidatorModel = sceneScripts.GetComponentInChildren<ScreenNameValidatorModel>();
		browseModel = sceneScripts.GetComponent<BrowseModel>();

		browseModel.OnDeepLinking += OnDeepLink;

		screen = UICamera.mainCamera
			.Create<ProfileSettingsScreen>(Prefabtory.instance.settings.profileSettingsScreen);

		screen.oldPasswordInput.eventReceiver = gameObject;
		screen.newPasswordInput.eventReceiver = gameObject;

		// If profile data is already loaded, the screen is filled now; otherwise HandleBioData
		// fills it once OnBioData fires.
		if (myProfileModel.AboutReady) {
			InitializeScreen();
		}
		else {
			myProfileModel.OnBioData += HandleBioData;
		}

		// Buttons
		UIEventListener.Get(screen.backButton.gameObject).onClick += HandleBackClick;
		UIEventListener.Get(screen.closeButton.gameObject).onClick += HandleCloseClick;
		
		// Inputs
		UIEventListener.Get(screen.screenNameInput.gameObject).onInput += HandleScreenNameTextChange;
		UIEventListener.Get(screen.newPasswordInput.gameObject).onInput += HandleNewPasswordTextChange;
		UIEventListener.Get(screen.confirmPasswordInput.gameObject).onInput += HandleConfirmPasswordTextChange;
		
		
		// Screen Name Validation Responses
		screenNameValidatorModel.OnValidScreenName += HandleValidScreenName;
		screenNameValidatorModel.OnInvalidScreenName += HandleInvalidScreenName;
		
		// Password Validation Responses
		screenNameValidatorModel.OnValidNewPassword += HandleValidNewPassword;
		screenNameValidatorModel.OnInvalidNewPassword += HandleInvalidNewPassword;
		screenNameValidatorModel.OnValidConfirmPassword += HandleValidConfirmPassword;
		screenNameValidatorModel.OnInvalidConfirmPassword += HandleInvalidConfirmPassword;
	}
	
	
	private void OnDestroy()
	{
		browseModel.OnDeepLinking -= OnDeepLink;

		if (screen != null)
			Destroy(screen.gameObject);

		// Screen Name Validation Responses
		screenNameValidatorModel.OnValidScreenName -= HandleValidScreenName;
		screenNameValidatorModel.OnInvalidScreenName -= HandleInvalidScreenName;
		
		// Password Validation Responses
		screenNameValidatorModel.OnValidNewPassword -= HandleValidNewPassword;
		screenNameValidatorModel.OnInvalidNewPassword -= HandleInvalidNewPassword;
		screenNameValidatorModel.OnValidConfirmPassword -= HandleValidConfirmPassword;
		screenNameValidatorModel.OnInvalidConfirmPassword -= HandleInvalidConfirmPassword;

		// Removed unconditionally because HandleBioData may never have subscribed; removing a
		// handler that is not attached does nothing.
		myProfileModel.OnBioData -= HandleBioData;

		// Drops any debounced check still waiting for its delay.
		CancelInvoke("ValidateScreenName");
		CancelInvoke("ValidateNewPassword");
		CancelInvoke("ValidateConfirmPassword");
	}

	private void InitializeScreen()
	{
		screen.Initialize(myProfileModel.AboutLanreniaData.screen_name,
		                  myProfileModel.AboutLanreniaData.about_me,
		                  string.IsNullOrEmpty(EvleniaPrefs.instance.userFbAuthToken));
	}

	#region Screen Name

	private void ValidateScreenName()
	{
		screenNameValidatorModel.ValidateScreenName(screen.screenNameInput.text);
	}

	#endregion

	#region Password Fields

	private void ValidateNewPassword()
	{
		newPasswordFieldValidity = FieldValidity.Checking;
		screenNameValidatorModel.ValidateNewPassword(screen.newPasswordInput.text);
	}

	private void ValidateConfirmPassword()
	{
		confirmPasswordFieldValidity = FieldValidity.Checking;
		// The confirm check gets both texts so the validator can compare them.
		screenNameValidatorModel.ValidateConfirmPassword(screen.newPasswordInput.text,
		                                                       screen.confirmPasswordInput.text);
	}

	#endregion

	#region Dirty Checks
	
	private bool IsUsernameDirty()
	{
		// Trimmed input is compared with the stored name, so surrounding spaces alone are not a
		// change: " bob " against "bob" is clean.
		return screen.screenNameInput.text.Trim() != myProfileModel.AboutLanreniaData.screen_name;
	}

	private bool IsPasswordDirty()
	{
		// A password change counts only when both the new and confirm fields have text; the old
		// password field is not checked here.
		return screen.newPasswordInput.text.Length > 0 && screen.confirmPasswordInput.text.Length > 0;
	}
	
	private bool IsBioDirty()
	{
		return screen.bioInput.text.Trim() != myProfileModel.AboutLanreniaData.about_me;
	}
	#endregion

	#region Dialog and Submission
	
	/// <summary>
	/// Button 0 is "No" and button 1 is "Yes"; HandleBackDialog and HandleCloseDialog rely on this
	/// order.
	/// </summary>
	private void ShowSubmitChangesDialog(ModalDialogController.CloseDialogDelegate onClose)
	{
		var dialogData = new ModalDialogController.DialogData();
		dialogData.message = Localization.instance.Get("Submit Profile Changes Message");
		dialogData.buttons = new[]
		{
			Localization.instance.Get("Submit Profile Changes No"),
			Localization.instance.Get("Submit Profile Changes Yes")
		};

		dialogData.onCloseDialog += onClose;

		GameObject.FindWithTag("Scene Scripts").GetComponent<ModalDialogController>().Enqueue(dialogData);
	}
	
	/// <summary>
	/// The info label's text is passed to Localization as the key. Button 0 ("Close Anyway") leaves
	/// the window and button 1 ("Keep Editing") stays.
	/// </summary>
	private void ShowSubmissionErrorDialog(string message, ModalDialogController.CloseDialogDelegate onClose)
	{
		var dialogData = new ModalDialogController.DialogData();
		dialogData.message = Localization.instance.Get(message);
		dialogData.buttons = new[]
		{
			Localization.instance.Get("Close Anyway"),
			Localization.instance.Get("Keep Editing")
		};

		dialogData.onCloseDialog += onClose;

		GameObject.FindWithTag("Scene Scripts").GetComponent<ModalDialogController>().Enqueue(dialogData);
	}
	
	
	/// <summary>
	/// Each dirty field is sent as its own update, in the order name, password, bio. The password
	/// update passes the new password first, then the old one.
	/// </summary>
	private void SubmitChangesForDirtyFields()
	{
		if (IsUsernameDirty())
		{
			myProfileModel.UpdateMyScreenName(screen.screenNameInput.text.Trim());
		}

		if (IsPasswordDirty())
		{
			myProfileModel.UpdateMyPassword(screen.newPasswordInput.text,
			                                screen.oldPasswordInput.text);
		}

		if (IsBioDirty())
		{
			myProfileModel.UpdateMyBio(screen.bioInput.text.Trim());
		}
	}
	#endregion

	private void HandleBackClick(GameObject go)
	{
		AttemptToGoBack();
	}

	private void OnDeepLink()
	{
		// Deep links use the close path, so unsaved or invalid edits raise a dialog before the
		// window terminates.
		AttemptToClose();
	}

	private void HandleCloseClick(GameObject go)
	{
		AttemptToClose();
	}

	public void HandleAndroidBack()
	{
		AttemptToGoBack();
	}

	private void HandleScreenNameTextChange(GameObject go, string text)
	{
		// Each keystroke cancels the pending check and restarts the delay, so validation runs only
		// once typing pauses for validateInputDelay.
		CancelInvoke("ValidateScreenName");
		Invoke("ValidateScreenName", screen.validateInputDelay);
		
		screen.screenNameInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Loading;
		// With the label hidden, a pending check does not count as an error in AttemptToGoBack or
		// AttemptToClose until a result arrives.
		screen.screenNameInfoLabel.gameObject.SetActive(false);
		screen.updateProfileLayout.MakeDirty();
	}

	private void HandleValidScreenName(string screenName)
	{
		screen.screenNameInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Approved;
		screen.screenNameInfoLabel.gameObject.SetActive(false);
		screen.updateProfileLayout.MakeDirty();
	}
	
	private void HandleInvalidScreenName(string screenName, string reason)
	{
		screen.screenNameInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Declined;
		screen.screenNameInfoLabel.gameObject.SetActive(true);
		screen.screenNameInfoLabel.text = reason;
	}
	
	private void HandleBioData()
	{
		// Unsubscribes itself so a later OnBioData event cannot reset the inputs the user is
		// editing.
		myProfileModel.OnBioData -= HandleBioData;
		InitializeScreen();
	}
	
	private void HandleNewPasswordTextChange(GameObject go, string text)
	{
		CancelInvoke("ValidateNewPassword");
		Invoke("ValidateNewPassword", screen.validateInputDelay);
		
		// Unlike the screen name path, the password info label stays visible while the new check
		// is pending.
		newPasswordFieldValidity = FieldValidity.Checking;
		
		screen.newPasswordInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Loading;
		screen.updateProfileLayout.MakeDirty();
	}

	private void HandleConfirmPasswordTextChange(GameObject go, string text)
	{
		CancelInvoke("ValidateConfirmPassword");
		Invoke("ValidateConfirmPassword", screen.validateInputDelay);
		
		confirmPasswordFieldValidity = FieldValidity.Checking;
		
		screen.confirmPasswordInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Loading;
		screen.updateProfileLayout.MakeDirty();
	}
	
	private void HandleValidNewPassword()
	{
		newPasswordFieldValidity = FieldValidity.Valid;
		
		screen.newPasswordInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Approved;
		screen.passwordInfoLabel.gameObject.SetActive(false);
		screen.updateProfileLayout.MakeDirty();
	}
	
	private void HandleInvalidNewPassword(string reason)
	{
		newPasswordFieldValidity = FieldValidity.Invalid;
		
		screen.newPasswordInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Declined;
		screen.passwordInfoLabel.gameObject.SetActive(true);
		screen.passwordInfoLabel.text = reason;
	}
	
	private void HandleValidConfirmPassword()
	{
		confirmPasswordFieldValidity = FieldValidity.Valid;
		
		screen.confirmPasswordInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Approved;
		// Both valid-password handlers hide the shared passwordInfoLabel, even if the label
		// currently shows the other field's error.
		screen.passwordInfoLabel.gameObject.SetActive(false);
		screen.updateProfileLayout.MakeDirty();
	}
	
	private void HandleInvalidConfirmPassword(string reason)
	{
		confirmPasswordFieldValidity = FieldValidity.Invalid;
		
		screen.confirmPasswordInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Declined;
		screen.passwordInfoLabel.gameObject.SetActive(true);
		screen.passwordInfoLabel.text = reason;
	}

	private void HandleBackDialog(int buttonIndex)
	{
		// Index 1 is "Yes", so dirty fields are submitted; the window goes back whichever button
		// was pressed.
		if (buttonIndex == 1)
		{
			SubmitChangesForDirtyFields();
		}

		sceneScripts.BroadcastMessage("IntentWindowNavBack");
	}

	private void HandleCloseDialog(int buttonIndex)
	{
		if (buttonIndex == 1)
		{
			SubmitChangesForDirtyFields();
		}

		sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
	}

	private void HandleBackSubmissionErrorDialog(int buttonIndex)
	{
		// Index 0 is "Close Anyway"; any other button keeps the window open for editing.
		if (buttonIndex == 0)
		{
			sceneScripts.BroadcastMessage("IntentWindowNavBack");
		}
	}

	private void HandleCloseSubmissionErrorDialog(int buttonIndex)
	{
		if (buttonIndex == 0)
		{
			sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
		}
	}

	private void HandleOldPasswordTab()
	{
		screen.newPasswordInput.selected = true;
	}

	private void HandleNewPasswordTab()
	{
		screen.confirmPasswordInput.selected = true;
	}

	private void AttemptToGoBack()
	{
		// A visible screen name error is checked before a password error, and either error comes
		// before the submit prompt. So the submit prompt appears only when neither info label is
		// visible.
		if (screen.screenNameInfoLabel.gameObject.activeInHierarchy)
		{
			ShowSubmissionErrorDialog(screen.screenNameInfoLabel.text, HandleBackSubmissionErrorDialog);
		}
		else if (screen.passwordInfoLabel.gameObject.activeInHierarchy)
		{
			ShowSubmissionErrorDialog(screen.passwordInfoLabel.text, HandleBackSubmissionErrorDialog);
		}
		else if(IsUsernameDirty() || IsPasswordDirty() || IsBioDirty())
		{
			ShowSubmitChangesDialog(HandleBackDialog);
		}
		else
		{
			sceneScripts.BroadcastMessage("IntentWindowNavBack");
		}
	}

	/// <summary>
	/// Runs the same checks as AttemptToGoBack, but each outcome terminates the window instead of
	/// stepping back.
	/// </summary>
	private void AttemptToClose()
	{
		if (screen.screenNameInfoLabel.gameObject.activeInHierarchy)
		{
			ShowSubmissionErrorDialog(screen.screenNameInfoLabel.text, HandleCloseSubmissionErrorDialog);
		}
		else if (screen.passwordInfoLabel.gameObject.activeInHierarchy)
		{
			ShowSubmissionErrorDialog(screen.passwordInfoLabel.text, HandleCloseSubmissionErrorDialog);
		}
		else if (IsUsernameDirty() || IsPasswordDirty() || IsBioDirty())
		{
			ShowSubmitChangesDialog(HandleCloseDialog);
		}
		else
		{
			sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
		}
	}
}
