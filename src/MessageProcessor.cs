/*
 * Handles app-wide intents as private methods whose names match strings in Messages, which Unity's
 * SendMessage and BroadcastMessage can call by name. Awake caches the tagged global and scene
 * objects and the status and filter models the handlers use. The handlers reload the main scene,
 * log out by clearing stored credentials and loading the login scene, open feedback or legal pages
 * built from format strings and the host name, and start linking or unlinking external services
 * unless the current status rules it out.
 */
using UnityEngine;

using SafeJson;

public class MessageProcessor : MonoBehaviour
{	
	/// <summary>
	/// Format strings: {0} is replaced with EvleniaApiHttpHeader.instance.HostName when opened.
	/// </summary>
	public string feedbackPath;
	public string privacyPolicyPath;
	public string termsOfServicePath;

	GameObject globalScripts;
	GameObject sceneScripts;

	MiddlewareStatusModel middlewareStatusModel;
	ServiceFilterModel serviceFilterModel;

	void Awake()
	{
		globalScripts = GameObject.FindWithTag( ComponentTags.GlobalScripts );
		sceneScripts = GameObject.FindWithTag( ComponentTags.SceneScripts );
		
		middlewareStatusModel = globalScripts.GetComponentInChildren< MiddlewareStatusModel >();
		serviceFilterModel = globalScripts.GetComponentInChildren< ServiceFilterModel >();
	}
	
	private void IntentRefreshScene()
	{
		// The shared header state is reset before the scene reload.
		EvleniaApiHttpHeader.instance.Reset();
		Application.LoadLevel( "CylaNex" );
	}
	
	// Send this message for a complete reload sequence of the game
	private void IntentLogout()
	{
		// Tokens and the write flag are cleared, then the header and filter data, all before the
		// login scene loads, so nothing from the old session is used after the scene change.
		EvleniaPrefs.instance.userFbAuthToken = string.Empty;
		EvleniaPrefs.instance.userFvAuthToken = string.Empty;
		EvleniaPrefs.instance.userFBWritePermission = false;

		EvleniaApiHttpHeader.instance.Reset();

		serviceFilterModel.ClearData();
		Application.LoadLevel( "Evlenia Login" );
	}
	
	private void IntentLaunchFeedback()
	{
		AnalyticsManager.trackFeedbackAction();
        // The feedback action is tracked before the page opens; the privacy and terms pages are
        // not tracked.
        Application.OpenURL( string.Format( feedbackPath, EvleniaApiHttpHeader.instance.HostName ) );
	}
	
	private void IntentLaunchPrivacyPolicy()
	{		
        Application.OpenURL( string.Format( privacyPolicyPath, EvleniaApiHttpHeader.instance.HostName ) )	;
}
	
	private void IntentLaunchTermsOfService()
	{
		Application.OpenURL( string.Format( termsOfServicePath, EvleniaApiHttpHeader.instance.HostName ) );
	}
	
	private void IntentLinkFacebook() {
		
		// Link requests are ignored while there is no connection or while linking is already in
		// progress, which stops duplicate requests from repeated taps.
		if( middlewareStatusModel.facebookStatus == MiddlewareStatusModel.ServiceStatus.NoConnection || middlewareStatusModel.facebookStatus == MiddlewareStatusModel.ServiceStatus.Linking ) {
			return;
		}
		
		middlewareStatusModel.LinkFacebook();
	}
	
	private void IntentUnlinkFacebook() {
		
		// Unlink requests are ignored when the account is already unlinked or unlinking.
		if( middlewareStatusModel.facebookStatus == MiddlewareStatusModel.ServiceStatus.Unlinked || middlewareStatusModel.facebookStatus == MiddlewareStatusModel.ServiceStatus.Unlinking )
			return;
		
		middlewareStatusModel.UnLinkFacebook();
	}
	
	private void LaunchInstallFacebookSuggestion()	{
		
		ModalDialogController.DialogData dialogData = new ModalDialogController.DialogData();
		
		dialogData.message = Localization.instance.Get( "FBApp Warning Message" );
		dialogData.buttons = new string[1];
		dialogData.buttons[ 0 ] = Localization.instance.Get( "Okay" );
		
		// Unlike GeneralNotificationsController, this looks up ModalDialogController on
		// sceneScripts itself, not on its children.
		sceneScripts.GetComponent<ModalDialogController>().Enqueue( dialogData );
	}
	
	private void IntentLinkNetflix() {
		
		if( middlewareStatusModel.netflixStatus == MiddlewareStatusModel.ServiceStatus.NoConnection || middlewareStatusModel.netflixStatus == MiddlewareStatusModel.ServiceStatus.Linking ) {
			return;
		}
		
		middlewareStatusModel.LinkNetflix();
	}
	
	private void IntentUnlinkNetflix() {
		
		if( middlewareStatusModel.netflixStatus == MiddlewareStatusModel.ServiceStatus.Unlinked || middlewareStatusModel.netflixStatus == MiddlewareStatusModel.ServiceStatus.Unlinking )
			return;
		
		middlewareStatusModel.UnLinkNetflix();
	}
}
