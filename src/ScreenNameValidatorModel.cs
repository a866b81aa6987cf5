/*
 * Checks sign-up fields and reports each result through events instead of return values. Email and
 * password checks run locally and raise their valid or invalid event at once. Screen names get
 * local length and first-character checks, and only names that pass go to the server request.
 * Update polls that request each frame and matches the reply against screenNameToValidate before
 * raising OnValidScreenName or OnInvalidScreenName.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using System.Collections.Generic;
using SafeJson;

using System.Text.RegularExpressions;

public class ScreenNameValidatorModel : MonoBehaviour {

    private const int _minScreenNameLength = 2;
    private const int _maxScreenNameLength = 50;
    
    public event Action OnValidEmailAddress;
    public event Action<string> OnInvalidEmailAddress;
    public event Action<string> OnValidScreenName;
    public event Action<string,string> OnInvalidScreenName;
    public event Action OnValidNewPassword;
    public event Action<string> OnInvalidNewPassword;
    public event Action OnValidConfirmPassword;
    public event Action<string> OnInvalidConfirmPassword;

    private EvleniaApiValidateScreenName validateApi;
    
    /// <summary>
    /// The trimmed name from the latest ValidateScreenName call; replies for any other name are
    /// ignored.
    /// </summary>
    private string screenNameToValidate;

    Regex emailRegex;
    Regex passwdRegex;

    void Start() {
        validateApi = new EvleniaApiValidateScreenName();

        // Accepts letters, digits and ._%+- before the @, then a domain ending in 2 to 6 letters.
        // IsMatch with \b finds this pattern anywhere in the text.
        string patternEmail = @"\b[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,6}\b";        
        emailRegex = new Regex(patternEmail);        

        string patternPasswd = @"^.*(?=.{6,})(?=.*[a-zA-Z])(?=.*\d)";
        passwdRegex = new Regex(patternPasswd);
    }

    void Update() {
        List<string> results = validateApi.Dequeue();
        if (results != null) {
            try {
                ValidateScreenNameResult result = SafeJson<ValidateScreenNameResult>.Deserialize(results[0]);
                // Only a 200 reply for the most recently requested name is used. A reply for an
                // older name, for example one sent before the user kept typing, is dropped.
                if (result.status.code == 200 && result.data.screen_name.Equals( screenNameToValidate )) {
                    if (result.data.is_available) {
                        if (OnValidScreenName != null) {
                            OnValidScreenName( result.data.screen_name );
                        }
                    }
                    else {
                        if (OnInvalidScreenName != null) {
                            OnInvalidScreenName( result.data.screen_name, result.data.reason );
                        }
                    }
                }
            }
            catch ( Exception e ) {
                // Parse errors and missing fields are logged, and the reply is dropped without
                // raising any event.
                EvleniaLogger.instance.Log( e.ToString(), false );
            }
        }
    }

    public void ValidateScreenName(string screenName) {
        // The trimmed value is checked and kept for matching the reply, but the invalid events
        // pass the untrimmed input.
        screenNameToValidate = screenName.Trim();

        // Allowed lengths are 2 to 50 after trimming. For example, " a " trims to length 1 and
        // fails the minimum.
        if (screenNameToValidate.Length < _minScreenNameLength) {
            OnInvalidScreenName(screenName, Localization.instance.Get("Minimum Screen Name Length"));
        }
        else if (screenNameToValidate.Length > _maxScreenNameLength) {
            OnInvalidScreenName(screenName, Localization.instance.Get("Maximum Screen Name Length"));
        }
        else if (!char.IsLetterOrDigit(screenNameToValidate[0])) {
            OnInvalidScreenName(screenName, Localization.instance.Get("Alphanum Screen Name"));
        }
        else {
            validateApi.init(screenNameToValidate);
            validateApi.run();
        }
    }
    
    public void ValidateEmailAddress(string text) {

        if (emailRegex.IsMatch(text.Trim())) {
            if (OnValidEmailAddress != null) {
                OnValidEmailAddress();
            }
        }
        else {
            if (OnInvalidEmailAddress != null) {
                OnInvalidEmailAddress(text);
            }
        }
    }

    /// <summary>
    /// Only the length is checked here: at least 6 characters after trimming.
    /// </summary>
    public void ValidateNewPassword(string text) {
        text = text.Trim();

        if (text.Length < 6) {
            if (OnInvalidNewPassword != null) {
                OnInvalidNewPassword(Localization.instance.Get("New Password Too Short"));
            }
        }

        else {
            if (OnValidNewPassword != null) {
                OnValidNewPassword();
            }
        }
    }
    
    /// <summary>
    /// Length is checked before equality, so a short password is reported as too short even when
    /// both entries match.
    /// </summary>
    public void ValidateConfirmPassword(string newPassword, string confirmPassword) {
        newPassword = newPassword.Trim();
        confirmPassword = confirmPassword.Trim();

        if (newPassword.Length < 6) {
            if (OnInvalidConfirmPassword != null) {
                OnInvalidConfirmPassword(Localization.instance.Get("New Password Too Short"));
            }
        }

        else if (newPassword != confirmPassword) {
            if (OnInvalidConfirmPassword != null) {
                OnInvalidConfirmPassword(Localization.instance.Get("Passwords Do Not Match Message"));
            }
        }

        else {
            if (OnValidConfirmPassword != null) {
                OnValidConfirmPassword();
            }
        }
    }

    class ValidateScreenNameResult {
        public Status status;
        public Data data;
    }

    class Status {
        public string message;
        public int code;
    }

    class Data {
        public bool is_available;
        public string screen_name;
        public string reason;
    }
}
