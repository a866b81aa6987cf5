using P31RestKit;
using UnityEngine;

/// <summary>
/// Component for the Sign Up Screen in LoginPrefabtory
/// </summary>
public class SignupScreen : MonoBehaviour
{
	/// <summary>
	/// Description text shown on the screen
	/// </summary>
    public UILabel signupDescription;

    /// <summary>
    /// Input for the user's email
    /// </summary>
    public UIInput emailInput;

    /// <summary>
    /// Input for the user's password
    /// </summary>
    public UIInput passwordInput;

    /// <summary>
    /// Input for the user's password confirm
    /// </summary>
    public UIInput passwordConfirmInput;

    /// <summary>
    /// Input for the user's name
    /// </summary>
    public UIInput screenNameInput;

    /// <summary>
    /// Button that asks the Controller to test our email and password
	/// and if successful register a user with the middleware
    /// </summary>
    public EvleniaButton signupButton;

    /// <summary>
    /// Button that asks the Controller to go back to the Gate screen
    /// </summary>
    public EvleniaButton backButton;

    /// <summary>
    /// Layout for the profile update part of the form.
    /// </summary>
    public LayoutList updateProfileLayout;

    /// <summary>
    /// Button for signing up through Facebook.
    /// </summary>
    public EvleniaButton facebookButton;

    /// <summary>
    /// Delays for non-immediate validation
    /// </summary>
    public float validateInputDelay;
}
