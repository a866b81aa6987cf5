using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EvleniaPlayer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evlenia.Tests
{
	/// <summary>Resets the engine stand-in and the app's singletons, then boots the player's scenes.</summary>
	public static class Harness
	{
		public static void Boot(Build.BuildTypes buildType = Build.BuildTypes.DEV)
		{
			EngineHost.Reset();
			foreach (Type t in typeof(Build).Assembly.GetTypes())
			{
				FieldInfo f = t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
				if (f != null && !t.ContainsGenericParameters) f.SetValue(null, null);
			}
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "evlenia-tests", Guid.NewGuid().ToString("N"));
			Application.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			Scenes.Register(buildType);
			EngineHost.LoadLevelNow(Scenes.Boot);
		}

		/// <summary>Starts the backend replacement on a free port and points the app at it.</summary>
		public static EvleniaServer.Backend StartServer()
		{
			EvleniaServer.Backend backend = EvleniaServer.Backend.Start();
			EvleniaPrefs.instance.apiHostName = backend.HostAndPort;
			EvleniaApiHttpHeader.instance.Reset();
			return backend;
		}

		/// <summary>Signs in through the app's API class and keeps the token, as LoginModel does.</summary>
		public static void SignIn(string email, string password)
		{
			EvleniaAuth auth = new EvleniaAuth();
			auth.login(email, password);
			List<string> reply = null;
			Until(() => (reply = auth.Dequeue()) != null);
			EvleniaPrefs.instance.userFvAuthToken = JsonFx.Json.JsonReader.Deserialize<RotorData.Login_Data>(reply[0]).data[0].authToken;
		}

		/// <summary>Runs frames until the condition holds, or fails after the given real time.</summary>
		public static void Until(Func<bool> condition, double seconds = 10)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.UtcNow < end, "timed out");
				EngineHost.Frame();
			}
		}
	}
}
