/*
 * Awake builds the form from the login prefab under the UI camera. It subscribes to the form's
 * three buttons and to LoginModel's two failure events. OnDestroy destroys the form and drops the
 * model subscriptions. Both inputs send their events to this object. The sign-in button stays
 * disabled from a submit until a failure re-enables it.
 */
using UnityEngine;

/// <summary>
/// Drives the sign-in form: the sign-in button (or Go on the password field) calls
/// LoginModel.EvleniaLogin, and a failed sign-in is shown on the form's status label.
/// </summary>
public class LoginScreenController : MonoBehaviour
{
	private LoginScreen screen;
	private GameObject sceneScripts;
	private LoginModel loginModel;

	private void Awake()
	{
		// Awake needs an active object with this tag and a LoginModel among its active children;
		// without either, the lines below throw.
		sceneScripts = GameObject.FindWithTag( ComponentTags.SceneScripts );
		loginModel = sceneScripts.GetComponentInChildren<LoginModel>();

		screen = UICamera.mainCamera.Create< LoginScreen >( LoginPrefabtory.instance.loginScreen );
		screen.emailInput.eventReceiver = gameObject;
		screen.passwordInput.eventReceiver = gameObject;
		// Clears any text the prefab's status label carries, so the form opens with no message.
		screen.statusLabel.text = string.Empty;

		UIEventListener.Get( screen.signInButton.gameObject ).onClick += HandleSignInClick;
		UIEventListener.Get( screen.facebookButton.gameObject ).onClick += HandleFacebookClick;
		UIEventListener.Get( screen.backButton.gameObject ).onClick += HandleBackClick;
		// The model is not owned by this object, so these handlers are removed again in OnDestroy.
		loginModel.NotifyEvleniaLoginFailedEvent += HandleLoginFailed;
		loginModel.NotifyFacebookLoginFailedEvent += HandleFacebookLoginFailed;
	}

	private void OnDestroy()
	{
		// The form may already be gone, for example when the scene unloads, so it is destroyed
		// only if it still exists.
		if( screen != null )
		{
			Destroy( screen.gameObject );
		}
		loginModel.NotifyEvleniaLoginFailedEvent -= HandleLoginFailed;
		loginModel.NotifyFacebookLoginFailedEvent -= HandleFacebookLoginFailed;
	}

	private void HandleSignInClick( GameObject go )
	{
		SignIn();
	}

	private void OnEmailNext( string text )
	{
		screen.passwordInput.selected = true;
	}

	private void OnPasswordGo( string text )
	{
		SignIn();
	}

	private void SignIn()
	{
		screen.statusLabel.text = Localization.instance.Get( "Signing In" );
		// Prevents a second request while one is pending; only HandleLoginFailed turns the button
		// back on.
		screen.signInButton.isButtonEnabled = false;
		// The email is trimmed but the password is sent exactly as typed.
		loginModel.EvleniaLogin( screen.emailInput.text.Trim(), screen.passwordInput.text );
	}

	private void HandleFacebookClick( GameObject go )
	{
		loginModel.FacebookLogin();
	}

	private void HandleBackClick( GameObject go )
	{
		sceneScripts.BroadcastMessage( Messages.ChangeLoginState, LoginScreenStateController.LoginState.Welcome );
	}

	/// <summary>
	/// The error code is ignored: every failure shows the same localized message.
	/// </summary>
	private void HandleLoginFailed( EvleniaErrorCodes error )
	{
		screen.signInButton.isButtonEnabled = true;
		screen.statusLabel.text = Localization.instance.Get( "Login Failed Message" );
	}

	private void HandleFacebookLoginFailed( string error )
	{
		// Facebook errors show the model's text unchanged and leave the sign-in button as it is.
		screen.statusLabel.text = error;
	}
}
