/*
 * Creates the welcome screen, whose login and signup buttons broadcast a login state change to
 * Login or Profile through the scene scripts, and fills its version label by build type. OnDestroy
 * destroys the screen it created.
 */
using UnityEngine;
using System.IO;

public class WelcomeScreenController : MonoBehaviour
{
	private GameObject										sceneScripts;
	
	private WelcomeScreen									screen;
	private LoginScreenStateController loginScreenStateController;
	
	private void Awake()
	{
		sceneScripts = GameObject.FindWithTag( "Scene Scripts" );
		loginScreenStateController = sceneScripts.GetComponentInChildren<LoginScreenStateController>();

		screen = UICamera.mainCamera.Create< WelcomeScreen >( LoginPrefabtory.instance.welcomeScreen );
		UIEventListener.Get( screen.loginButton.gameObject ).onClick += HandleLoginClick;
		UIEventListener.Get( screen.signUpButton.gameObject ).onClick += HandleSignUpClick;

		// Dev builds show "v" plus the Version component's string from Global Scripts, while other
		// builds show GlobalInitalizer.About().
		if( Build.Instance.type == Build.BuildTypes.DEV )
		{
			string version = GameObject.FindWithTag( "Global Scripts" ).GetComponent<Version>().version;
			screen.versionLabel.text = "v" + version;
		}
		else
		{
			screen.versionLabel.text = GlobalInitalizer.About();
		}
	}
	
	private void OnDestroy()
	{
		if( screen != null )
		{
			Destroy(screen.gameObject);
		}
	}
	
	private void HandleLoginClick( GameObject go )
	{
		sceneScripts.BroadcastMessage( Messages.ChangeLoginState, LoginScreenStateController.LoginState.Login );

	}
		
	private void HandleSignUpClick( GameObject go )
	{
		sceneScripts.BroadcastMessage( Messages.ChangeLoginState, LoginScreenStateController.LoginState.Profile );
	}
	
}
