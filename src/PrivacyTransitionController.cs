/*
 * Shows a one-time privacy prompt. After a delay it requests the privacyAware preference. If that
 * is not the string "true", a dialog offers private or public for the profile. Choosing public
 * also fetches the user's channels and, if any exist, asks the same question for them. The profile
 * choice is sent to the profile model and copied to the shared prefs. privacyAware is then stored
 * as "true", so later runs skip the prompt.
 */
using UnityEngine;

public class PrivacyTransitionController : MonoBehaviour
{
    public MyProfileModel myProfileModel;
    public float delay;
    public ChannelModel channelModel;

    void Start()
    {
        this.myProfileModel.OnRequestUserPrefSucceeded += HandleUserPrefReceived;

        Invoke("RequestPrivacyAwarePref", this.delay);
    }

    void OnDestroy()
    {
        this.myProfileModel.OnRequestUserPrefSucceeded -= HandleUserPrefReceived;
    }

    private void RequestPrivacyAwarePref()
    {
        this.myProfileModel.RequestUserPref("privacyAware");
    }

    private void HandleUserPrefReceived(string name, object value)
    {
        if (name != "privacyAware")
        {
            return;
        }

        bool hasKnownProfilePrivacyTransition = false;

        // Compared as the string "true", matching the value stored after the dialog closes; null
        // or any other value shows the dialog.
        if (value != null && (string)value == "true")
        {
            hasKnownProfilePrivacyTransition = true;
        }

        if (!hasKnownProfilePrivacyTransition)
        {
            ModalDialogController.DialogData data = new ModalDialogController.DialogData();
            data.title = string.Empty;
            data.message = string.Format(Localization.instance.Get("Profile Privacy Transition Dialog Message"), this.myProfileModel.AboutLanreniaData.screen_name);
            data.buttons = new string[2];
            data.buttons[0] = Localization.instance.Get("Profile Privacy Transition Dialog Private Button");
            data.buttons[1] = Localization.instance.Get("Profile Privacy Transition Dialog Public Button");
            data.onCloseDialog += HandleProfilePrivacyDialogClosed;

            base.SendMessage("CreateGenericDialog", data, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void HandleProfilePrivacyDialogClosed(int buttonIndex)
    {
        bool allowFollowMe = true;

        // Button 0 is the private choice; only the public choice goes on to the channel question.
        if (buttonIndex == 0)
        {
            allowFollowMe = false;
        }
        else
        {
            // Subscribed just before the fetch and removed in the handler, so only the first
            // channel list that follows is handled.
            this.channelModel.OnChannelsOfUserData += HandleChannelDataReceived;
            this.channelModel.FetchChannelsOfUser("me");
        }

        this.myProfileModel.UpdateMyPrivacySetting(allowFollowMe);
        EvleniaPrefs.instance.allowFollowMe = allowFollowMe;

        this.myProfileModel.SetUserPref("privacyAware", "true");
    }

    private void HandleChannelDataReceived(string userId, string uri)
    {
        this.channelModel.OnChannelsOfUserData -= HandleChannelDataReceived;
        // Counts the fetched channels for that user; with zero channels no second dialog appears.
        int numOfChannels = this.channelModel.GetChannelListing(userId).data.Length;

        if (numOfChannels > 0)
        {
            ModalDialogController.DialogData data = new ModalDialogController.DialogData();
            data.title = string.Empty;
            data.message = Localization.instance.Get("Channel Privacy Transition Dialog Message");
            data.buttons = new string[2];
            data.buttons[0] = Localization.instance.Get("Channel Privacy Transition Dialog Private Button");
            data.buttons[1] = Localization.instance.Get("Channel Privacy Transition Dialog Public Button");
            data.onCloseDialog += HandleChannelPrivacyDialogClosed;

            base.SendMessage("CreateGenericDialog", data, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void HandleChannelPrivacyDialogClosed(int buttonIndex)
    {
        bool friendsCanSeeIt = true;

        // Button 0 makes all channels private; any other index makes them visible.
        if (buttonIndex == 0)
        {
            friendsCanSeeIt = false;
        }

        this.channelModel.ChangeAllChannelsPrivacy(friendsCanSeeIt);
    }
}
