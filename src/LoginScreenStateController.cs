/*
 * At most one child object holds the current state's controller, so that controller's Awake and
 * OnDestroy build and remove its screen. Each state change replaces that child. LoginModel's
 * events drive the first and last steps. OnBoardingModel's registration completion is forwarded
 * straight to LoginModel.
 */
using System;
using UnityEngine;

/// <summary>
/// Switches the login scene's screens: each state runs its screen controller on a child object.
/// It shows Welcome when sign-in is required and loads "CylaNex" when sign-in completes.
/// </summary>
public class LoginScreenStateController : MonoBehaviour
{
	public enum LoginState
	{
		Welcome,
		Login,
		Profile,
		Services
	}

	/// <summary>
	/// Indexed by the LoginState value, so the order must follow the enum: Profile gives
	/// SignupScreenController and Services gives PickServicesScreenController.
	/// </summary>
	private static readonly Type[] stateControllers = {
		typeof(WelcomeScreenController),
		typeof(LoginScreenController),
		typeof(SignupScreenController),
		typeof(PickServicesScreenController)
	};

	private GameObject stateObject;
	private LoginModel loginModel;
	private OnBoardingModel onBoardingModel;

	private void Awake()
	{
		// Both models must be on this object or an active child; otherwise the subscriptions below
		// throw.
		loginModel = GetComponentInChildren<LoginModel>();
		onBoardingModel = GetComponentInChildren<OnBoardingModel>();

		loginModel.NotifyLoginRequiredEvent += HandleLoginRequired;
		loginModel.NotifyLoginCompletedEvent += HandleLoginCompleted;
		onBoardingModel.OnUserRegistrationCompleted += loginModel.NotifySignupComplete;
	}

	private void OnDestroy()
	{
		loginModel.NotifyLoginRequiredEvent -= HandleLoginRequired;
		loginModel.NotifyLoginCompletedEvent -= HandleLoginCompleted;
		onBoardingModel.OnUserRegistrationCompleted -= loginModel.NotifySignupComplete;
	}

	private void OnChangeLoginStateIntent(LoginState state)
	{
		if (stateObject != null)
		{
			// Destroy is deferred, so the old and new controllers both exist until the frame ends.
			Destroy(stateObject);
		}

		// For example, LoginState.Login names the child "Login State".
		stateObject = new GameObject(state + " State");
		stateObject.transform.parent = transform;
		stateObject.AddComponent(stateControllers[(int)state]);
	}

	private void HandleLoginRequired()
	{
		OnChangeLoginStateIntent(LoginState.Welcome);
	}

	private void HandleLoginCompleted()
	{
		Application.LoadLevel("CylaNex");
	}
}
