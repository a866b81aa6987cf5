using UnityEngine;

/// <summary>
/// The first view of the login scene; WelcomeScreenController wires it.
/// </summary>
public class WelcomeScreen : MonoBehaviour
{
	public GameObject loginButton;
	public GameObject signUpButton;
	public UILabel versionLabel;
}
