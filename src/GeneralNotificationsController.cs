/*
 * Turns MyProfileModel result events into user feedback. Awake finds the scene-scripts object by
 * tag and subscribes handlers to the model's bio, password and screen-name events; OnDestroy
 * removes the same handlers. Most handlers send a localized CreateNotification message to the
 * scene-scripts object. A failed password change instead queues a two-button modal dialog, and its
 * second button broadcasts a navigation message toward the profile settings screen.
 */
using UnityEngine;


public class GeneralNotificationsController : MonoBehaviour {	
	
	GameObject sceneScripts;
	MyProfileModel myProfileModel;
	
	void Awake () {
		
		// Requires both the tagged object and a MyProfileModel under it. If either is missing, the
		// next line or the subscriptions throw.
		sceneScripts = GameObject.FindWithTag( ComponentTags.SceneScripts );
		
		myProfileModel = sceneScripts.GetComponentInChildren< MyProfileModel >();
		
		myProfileModel.OnUpdateBioSucceeded += HandleUpdateBioSucceed;
		myProfileModel.OnUpdateBioFailed += HandleUpdateBioFail;
		
		myProfileModel.OnUpdatePasswordSucceeded += HandleUpdatePasswordSucceed;
		myProfileModel.OnUpdatePasswordFailed += HandleUpdatePasswordFail;
		
		myProfileModel.OnUpdateScreenNameSucceeded += HandleUpdateScreenNameSucceed;
		myProfileModel.OnUpdateScreenNameFailed += HandleUpdateScreenNameFail;
	}
	
	void OnDestroy() {
		
		// Removing the handlers keeps the longer-lived model from calling into a destroyed
		// controller.
		myProfileModel.OnUpdateBioSucceeded -= HandleUpdateBioSucceed;
		myProfileModel.OnUpdateBioFailed -= HandleUpdateBioFail;
		
		myProfileModel.OnUpdatePasswordSucceeded -= HandleUpdatePasswordSucceed;
		myProfileModel.OnUpdatePasswordFailed -= HandleUpdatePasswordFail;
		
		myProfileModel.OnUpdateScreenNameSucceeded -= HandleUpdateScreenNameSucceed;
		myProfileModel.OnUpdateScreenNameFailed -= HandleUpdateScreenNameFail;
	}
	
	private void HandleUpdateBioSucceed() {
		
		sceneScripts.SendMessage( Messages.CreateNotification, Localization.instance.Get( "Bio Changed" ) ); 
	}
	
	private void HandleUpdateBioFail() {
		
		sceneScripts.SendMessage( Messages.CreateNotification, Localization.instance.Get( "Bio Not Changed" ) ); 
	}
	
	private void HandleUpdatePasswordSucceed() {
		
		sceneScripts.SendMessage( Messages.CreateNotification, Localization.instance.Get( "Password Changed" ) ); 
	}
	
	private void HandleUpdatePasswordFail() {
		
		ModalDialogController.DialogData dialogData = new ModalDialogController.DialogData();
		
		dialogData.message = Localization.instance.Get( "Password Not Changed" ); 
		dialogData.buttons = new string[2];
		dialogData.buttons[ 0 ] = Localization.instance.Get( "Ignore" ); 
		dialogData.buttons[ 1 ] = Localization.instance.Get( "Open Settings" ); 

		// The dialog reports the pressed button's index to HandleUpdatePasswordFailedDialog, which
		// matches it against the buttons array above.
		dialogData.onCloseDialog += HandleUpdatePasswordFailedDialog; 
	
		sceneScripts.GetComponentInChildren< ModalDialogController >().Enqueue( dialogData );
	}
	
	private void HandleUpdateScreenNameSucceed() {
		
		sceneScripts.SendMessage( Messages.CreateNotification, Localization.instance.Get( "Username Changed" ) ); 
	}
	
	private void HandleUpdateScreenNameFail() {
		
		sceneScripts.SendMessage( Messages.CreateNotification, Localization.instance.Get( "Username Not Changed" ) ); 	
	}
	
	private void HandleUpdatePasswordFailedDialog( int buttonIndex )
	{
		// Index 1 is buttons[1] above. Reordering the buttons means changing this check too.
		if( buttonIndex == 1 ) //"Open Settings" button
		{	
			// The string equals Messages.WindowNav, and the argument is the settings controller's
			// type name. With RequireReceiver, Unity logs an error when no component under
			// sceneScripts handles the message.
			sceneScripts.BroadcastMessage( "IntentWindowNavForward", typeof( ProfileSettingsController2 ).Name, SendMessageOptions.RequireReceiver );
		}
	}	
}
