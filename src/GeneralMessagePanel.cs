/*
 * Writes a message into the label after replacing each variable key that appears in the text with
 * its value's string form.
 */
using UnityEngine;
using System.Collections;

public class GeneralMessagePanel : PanelContent {

    public UILabel messageLabel;

    public void SetMessage(string message, Hashtable variables) {
        foreach (string variableString in variables.Keys) {
            message = message.Replace(variableString, variables[variableString].ToString());
        }

        messageLabel.text = message;
    }
}
