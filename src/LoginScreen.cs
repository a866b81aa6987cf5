using UnityEngine;

/// <summary>
/// The sign-in form; LoginScreenController wires it.
/// </summary>
public class LoginScreen : MonoBehaviour
{
	public UIInput emailInput;
	public UIInput passwordInput;
	public EvleniaButton signInButton;
	public EvleniaButton facebookButton;
	public EvleniaButton backButton;
	public UILabel statusLabel;
}
