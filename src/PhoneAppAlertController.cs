/*
 * After a configurable delay, asks the profile model for the phoneAppAware preference. If it comes
 * back null or false, shows a two-button dialog that names the user. Closing the dialog with
 * either button stores the preference as true, so a later run skips the dialog.
 */
using UnityEngine;

public class PhoneAppAlertController : MonoBehaviour
{
    public MyProfileModel myProfileModel;
    public float delay;

    void Start()
    {
        this.myProfileModel.OnRequestUserPrefSucceeded += HandleUserPrefReceived;

        // Invoke calls the method by name, so renaming RequestUserPref breaks the delayed request
        // without a compile error.
        Invoke("RequestUserPref", this.delay);
    }

    private void RequestUserPref()
    {
        this.myProfileModel.RequestUserPref("phoneAppAware");
    }

    private void HandleUserPrefReceived(string name, object value)
    {
        if (name != "phoneAppAware")
        {
            return;
        }

        bool phoneAppAware = false;

        // The value is read as a boxed bool; null counts as not aware.
        if (value != null && (bool)value == true)
        {
            phoneAppAware = true;
        }

        if (phoneAppAware == false)
        {
            ModalDialogController.DialogData data = new ModalDialogController.DialogData();
            data.title = Localization.instance.Get("Phone App Dialog Title");
            data.message = string.Format(Localization.instance.Get("Phone App Dialog Message"), this.myProfileModel.AboutLanreniaData.screen_name);
            data.buttons = new string[2];
            data.buttons[0] = Localization.instance.Get("Phone App Dialog Email Button");
            data.buttons[1] = Localization.instance.Get("Phone App Dialog Okay Button");
            data.onCloseDialog += HandleDialogClosed;

            base.SendMessage("CreateGenericDialog", data, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void HandleDialogClosed(int buttonIndex)
    {
        this.myProfileModel.SetUserPref("phoneAppAware", true);
    }
}
