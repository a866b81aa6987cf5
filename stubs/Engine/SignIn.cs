// Stand-in for the device's sign-in services (the Facebook app and Netflix's OAuth page): the
// account signed in on the device answers, or the request is cancelled when none is. Each request
// is recorded in EngineHost.deviceLog.
using System;

namespace UnityEngine
{
	public class SignInService
	{
		public static readonly SignInService facebook = new SignInService("facebook");
		public static readonly SignInService netflix = new SignInService("netflix");

		readonly string provider;

		/// <summary>The account signed in on the device; null cancels every request.</summary>
		public string account;

		/// <summary>Permissions the user refuses when asked.</summary>
		public string refused = "";

		SignInService(string provider) { this.provider = provider; }

		/// <summary>Answers with an access token of the form "provider:account", or an error.</summary>
		public void Login(string permissions, Action<string, string> done)
		{
			EngineHost.deviceLog.Add(provider + " sign-in asked for " + permissions);
			if (account == null) done(null, "The user cancelled the sign-in.");
			else if (refused != "" && permissions.Contains(refused)) done(null, "The user refused " + refused + ".");
			else done(provider + ":" + account, null);
		}

		public void Logout() { EngineHost.deviceLog.Add(provider + " sign-out"); }

		public void Request(string to, string message) { EngineHost.deviceLog.Add(provider + " request to " + to + ": " + message); }

		internal void Reset() { account = null; refused = ""; }
	}
}
