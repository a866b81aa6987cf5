/*
 * Runs the signup screen: Awake creates the screen from a prefab, points its inputs and buttons at
 * handlers here, and subscribes to the onboarding and validator models. Each edit sends the
 * field's text to the validator, whose valid or invalid events set that field's InputStatusIcon to
 * Approved or Declined. AttemptSignup reads those icon states rather than the text, and only calls
 * RegisterUser when all four are Approved. The registration result either broadcasts a login state
 * change or re-enables the signup button and queues a dialog. OnDestroy destroys the screen and
 * removes the model subscriptions that Awake added.
 */
using UnityEngine;
 
public class SignupScreenController : MonoBehaviour {
 
	public LayoutList	updateProfileLayout;
	
	SignupScreen screen;

	private OnBoardingModel							onBoardingModel;
	private GameObject sceneScripts;
	private GameObject globalScripts;
	
	private bool									screenNameAvailable = false;
	private bool 									screenNameDirty = false;
		
	private ScreenNameValidatorModel 				screenNameValidatorModel;

	private LoginModel								loginModel;

	private void Awake()
	{
		// Dialogs and state broadcasts all go through this object, so an object with this tag must
		// exist or the lookup on the next line throws.
		sceneScripts = GameObject.FindWithTag( "Scene Scripts" );
		globalScripts = GameObject.FindWithTag( "Global Scripts" );
		
		onBoardingModel = sceneScripts.GetComponentInChildren< OnBoardingModel >();
		
		// The validator is taken from the tagged object itself with GetComponent, while the other
		// models are searched for in its children.
		screenNameValidatorModel = GameObject.FindGameObjectWithTag( "Scene Scripts" ).GetComponent< ScreenNameValidatorModel >();
		loginModel = sceneScripts.GetComponentInChildren<LoginModel>();
		
		screen = UICamera.mainCamera.Create< SignupScreen >( LoginPrefabtory.instance.profileScreen );
		
		// Pointing each input's eventReceiver at this object is how OnEmailNext, OnPasswordNext,
		// OnPasswordConfirmNext and OnScreenNameGo, which are subscribed nowhere in this class,
		// can be reached by message name.
		screen.emailInput.eventReceiver			= gameObject;
		screen.passwordInput.eventReceiver		= gameObject;
		screen.passwordConfirmInput.eventReceiver	= gameObject;
		screen.screenNameInput.eventReceiver		= gameObject;
		
		// Every model subscription made here has a matching removal in OnDestroy; a new one needs
		// both.
		onBoardingModel.OnUserRegistrationSucceeded += HandleUserRegistrationSucceeded;
		onBoardingModel.OnUserRegistrationFailed += HandleUserRegistrationFailed;
		UIEventListener.Get( screen.signupButton.gameObject ).onClick += HandleSignupButtonClick;
		UIEventListener.Get( screen.backButton.gameObject ).onClick += HandleBackClick;
		UIEventListener.Get( screen.emailInput.gameObject ).onInput +=  HandleEmailAddressTextChange;
		UIEventListener.Get( screen.screenNameInput.gameObject ).onInput += HandleScreenNameTextChange;
		UIEventListener.Get( screen.passwordInput.gameObject ).onInput += HandleNewPasswordTextChange;
		UIEventListener.Get( screen.passwordConfirmInput.gameObject ).onInput += HandleConfirmPasswordTextChange;
		UIEventListener.Get( screen.facebookButton.gameObject ).onClick += HandleFacebookButtonClick;
		
		screenNameValidatorModel.OnValidEmailAddress += HandleValidEmailAddress;
		screenNameValidatorModel.OnValidScreenName += HandleValidScreenName;
		screenNameValidatorModel.OnValidNewPassword += HandleValidNewPassword;
		screenNameValidatorModel.OnValidConfirmPassword += HandleValidConfirmPassword;		
		
		screenNameValidatorModel.OnInvalidEmailAddress += HandleInvalidEmailAddress;
		screenNameValidatorModel.OnInvalidScreenName += HandleInvalidScreenName;
		screenNameValidatorModel.OnInvalidNewPassword += HandleInvalidNewPassword;
		screenNameValidatorModel.OnInvalidConfirmPassword += HandleInvalidConfirmPassword;				
	}
	
	/// <summary>
	/// The UIEventListener handlers are not removed here; they sit on the screen's objects, which
	/// are destroyed first.
	/// </summary>
	private void OnDestroy()
	{
	
		if (screen != null)
		{
			Destroy(screen.gameObject);
		}
		
		onBoardingModel.OnUserRegistrationSucceeded -= HandleUserRegistrationSucceeded;
		onBoardingModel.OnUserRegistrationFailed -= HandleUserRegistrationFailed;
		
		screenNameValidatorModel.OnValidEmailAddress -= HandleValidEmailAddress;
		screenNameValidatorModel.OnValidScreenName -= HandleValidScreenName;
		screenNameValidatorModel.OnValidNewPassword -= HandleValidNewPassword;
		screenNameValidatorModel.OnValidConfirmPassword -= HandleValidConfirmPassword;		
		
		screenNameValidatorModel.OnInvalidEmailAddress -= HandleInvalidEmailAddress;
		screenNameValidatorModel.OnInvalidScreenName -= HandleInvalidScreenName;
		screenNameValidatorModel.OnInvalidNewPassword -= HandleInvalidNewPassword;
		screenNameValidatorModel.OnInvalidConfirmPassword -= HandleInvalidConfirmPassword;				
								
	}

	void HandleSignupButtonClick (GameObject go)
	{

		AttemptSignup();
		
	}
	
	void HandleUserRegistrationFailed(string reason)
	{
		// AttemptSignup disabled the button before registering, and this is the only place it is
		// turned back on.
		screen.signupButton.isButtonEnabled = true;

		// The reason is put wherever the localized template has {0}; a template without that
		// placeholder shows no reason.
		ModalDialogController.DialogData dialogData = new ModalDialogController.DialogData
		{
			message = string.Format(Localization.instance.Get( "Registration Problem Message" ), reason),
			buttons = new string[] { Localization.instance.Get( "Okay" )  } 
		};
		
		sceneScripts.GetComponentInChildren<ModalDialogController>().Enqueue(dialogData);

	}
	
	void HandleUserRegistrationSucceeded ()
	{
		// BroadcastMessage reaches every script under the scene object, so the state controller
		// there switches to Services.
		sceneScripts.BroadcastMessage( Messages.ChangeLoginState, LoginScreenStateController.LoginState.Services );
	}
	
	void HandleBackClick(GameObject go)
	{
		sceneScripts.BroadcastMessage(Messages.ChangeLoginState, LoginScreenStateController.LoginState.Welcome);
	}
	
	void AttemptSignup()
	{
		// The checks run in a fixed order and only the first failure is reported; for example,
		// email Approved and password Declined shows the missing password message and the screen
		// name is never checked. A field never edited is still None, which also fails.
		if (screen.emailInput.GetComponent<InputStatusIcon>().status != InputStatusIcon.Status.Approved)
		{
			ShowErrorDialog(Localization.instance.Get( "Missing Email Error" ));
		}
		else if (screen.passwordInput.GetComponent<InputStatusIcon>().status != InputStatusIcon.Status.Approved)
		{
			ShowErrorDialog(Localization.instance.Get( "Missing Password" ));
		}
		else if (screen.passwordConfirmInput.GetComponent<InputStatusIcon>().status != InputStatusIcon.Status.Approved)
		{
			ShowErrorDialog(Localization.instance.Get( "Confirm Password Error" ));
		}
		else if (screen.screenNameInput.GetComponent<InputStatusIcon>().status != InputStatusIcon.Status.Approved)
		{
			ShowErrorDialog(Localization.instance.Get( "Missing Username" ));
		}
		else
		{
			// The button stays disabled while registration is pending so repeated clicks can't
			// send more requests.
			screen.signupButton.isButtonEnabled = false;
			onBoardingModel.RegisterUser(screen.emailInput.text.Trim(), screen.passwordInput.text.Trim(), screen.screenNameInput.text.Trim());
		}
	}
	
	/// <summary>
	/// Unlike the registration failure dialog, this one's single button label is not passed through
	/// Localization.
	/// </summary>
	void ShowErrorDialog(string reason)
	{
		ModalDialogController.DialogData dialogData = new ModalDialogController.DialogData
		{
			message = reason,
			buttons = new string[] { "Okay" }
		};
		
		sceneScripts.GetComponentInChildren<ModalDialogController>().Enqueue(dialogData);		
	}
	
	/// <summary>
	/// Each Next handler moves focus to the following field: email, password, confirm, then screen
	/// name, whose Go submits.
	/// </summary>
	void OnEmailNext(string text)
	{
		screen.passwordInput.selected = true;
	}
	
	void OnPasswordNext(string text)
	{
		screen.passwordConfirmInput.selected = true;
	}

	void OnPasswordConfirmNext(string text)
	{
		screen.screenNameInput.selected = true;
	}
	
	void OnScreenNameGo(string text)
	{
		
		AttemptSignup();
	}

	
	void HandleEmailAddressTextChange (GameObject go, string text)
	{
		ValidateEmailAddress();		
	}
	
	/// <summary>
	/// Editing the password re-runs the password check, and the confirm check once the confirm
	/// field has been checked.
	/// </summary>
	void HandleNewPasswordTextChange (GameObject go, string text)
	{
		ValidateNewPassword();
		// None means the confirm field hasn't been checked yet, so it isn't marked Declined while
		// the first password is typed; once it has been checked, changing the password to "abcd"
		// after a confirm of "abc" re-runs the confirm check against the new text.
		if (screen.passwordConfirmInput.GetComponent<InputStatusIcon>().status != InputStatusIcon.Status.None)
			ValidateConfirmPassword();
	}

	void HandleConfirmPasswordTextChange (GameObject go, string text)
	{
		ValidateConfirmPassword();
	}

	void HandleScreenNameTextChange (GameObject go, string text)
	{
		ValidateScreenName();
	}
	
	/// <summary>
	/// These valid and invalid handlers drop the reason; the icon status is the only feedback, and
	/// AttemptSignup reads it.
	/// </summary>
	private void HandleValidEmailAddress()
	{
		screen.emailInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Approved;
	}
	
	private void HandleInvalidEmailAddress(string reason)
	{
		screen.emailInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Declined;
	}
	
	private void HandleValidNewPassword()
	{
		screen.passwordInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Approved;
	}
	
	private void HandleInvalidNewPassword(string reason)
	{
		screen.passwordInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Declined;
	}
	
	private void HandleValidConfirmPassword()
	{
		screen.passwordConfirmInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Approved;
	}	
	
	private void HandleInvalidConfirmPassword(string reason)
	{
		screen.passwordConfirmInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Declined;
	}	
	
	private void HandleValidScreenName(string obj)
	{
		screen.screenNameInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Approved;
	}
	
	private void HandleInvalidScreenName(string screenName, string reason)
	{
		screen.screenNameInput.GetComponent<InputStatusIcon>().status = InputStatusIcon.Status.Declined;
	}
	
	void HandleFacebookButtonClick(GameObject go)
	{
		// In the editor a dialog appears instead of starting the Facebook login.
		if (Application.isEditor)
		{

			ModalDialogController.DialogData dialogData = new ModalDialogController.DialogData
			{
				message = Localization.instance.Get( "Sam refuses to hook Facebook up to the editor." ),
				buttons = new string[] { "Who has the time?", "That's cuz he's lazy." } 
			};
		
			sceneScripts.GetComponentInChildren<ModalDialogController>().Enqueue(dialogData);
		}
		else
		{
			loginModel.FacebookLogin();
		}
	}
	
	private void ValidateEmailAddress()
	{
		screenNameValidatorModel.ValidateEmailAddress(screen.emailInput.text);
	}
	
	private void ValidateScreenName()
	{
		screenNameValidatorModel.ValidateScreenName(screen.screenNameInput.text);
	}
	
	private void ValidateNewPassword()
	{
		screenNameValidatorModel.ValidateNewPassword(screen.passwordInput.text);
	}
	
	private void ValidateConfirmPassword()
	{
		// Both texts are passed so the validator can compare the confirmation with the current
		// password.
		screenNameValidatorModel.ValidateConfirmPassword(screen.passwordInput.text, screen.passwordConfirmInput.text);
	}	
	
}
