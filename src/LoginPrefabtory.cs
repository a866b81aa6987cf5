using UnityEngine;

/// <summary>
/// The login scene's prefabs of its screens, reached through the static instance.
/// </summary>
public class LoginPrefabtory : MonoBehaviour
{
	public GameObject welcomeScreen;
	public GameObject loginScreen;
	public GameObject profileScreen;
	public GameObject servicesScreen;

	private static LoginPrefabtory _instance;
	public static LoginPrefabtory instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}
}
