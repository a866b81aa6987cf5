using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		public static void Boot(Build.BuildTypes buildType = Build.BuildTypes.DEV, EvleniaServer.Backend backend = null)
		{
			EngineHost.Reset();
			foreach (Type t in typeof(Build).Assembly.GetTypes())
			{
				FieldInfo f = t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic) ?? t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
				if (f != null && !t.ContainsGenericParameters && t != typeof(EvleniaLogger)) f.SetValue(null, null);
			}
			// The device's back button and sign-in page reach the app through a manager object that
			// its class sets up once a process: each test's app gets its own, with no old listeners.
			foreach (FieldInfo e in typeof(SytarixUtilsAndroidManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
				e.SetValue(null, null);
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "evlenia-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Application.persistentDataPath);
			Application.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (backend != null) EvleniaPrefs.instance.apiHostName = backend.HostAndPort;
			Scenes.Register(buildType);
			EngineHost.LoadLevelNow(Scenes.Boot);
			Prime31.AbstractManager.initialize(typeof(SytarixUtilsAndroidManager));
			// The logger goes last: a worker thread of the previous test that logs on its way out
			// keeps the old one until the new build exists.
			typeof(EvleniaLogger).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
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

		/// <summary>Runs the boot scene into the login scene, whose models then start.</summary>
		public static void ToLoginScene()
		{
			Until(() => Application.loadedLevelName == "Evlenia Login");
			EngineHost.Frame();
		}

		/// <summary>A saved session of the user, which the login scene restores into CylaNex.</summary>
		public static void ToCylaNex(EvleniaServer.Backend backend, string user = "u1001")
		{
			EvleniaPrefs.instance.userFvAuthToken = backend.store.NewToken(backend.store.users[user]);
			EvleniaPrefs.instance.EvleniaVersion = "1.2";
			ToLoginScene();
			Until(() => Application.loadedLevelName == "CylaNex");
			// The first frames in real time, as on a device: the one-time notices, due a second or
			// two after the scene starts, expect the profile to have arrived by then.
			MyProfileModel profile = GameObject.FindWithTag(ComponentTags.SceneScripts).GetComponent<MyProfileModel>();
			for (DateTime end = DateTime.UtcNow.AddSeconds(5); !profile.AboutReady && DateTime.UtcNow < end; System.Threading.Thread.Sleep((int)(Time.deltaTime * 1000)))
				EngineHost.Frame();
		}

		/// <summary>The screen's line for a rotor, or null when it is not shown.</summary>
		public static string Row(string rotor)
		{
			return ScreenDump.Lines().FirstOrDefault(l => l.StartsWith("rotor   " + rotor + ":") || l.StartsWith("rotor   " + rotor + " ("));
		}

		/// <summary>Waits for the rotor to show the text, then for it to settle in place.</summary>
		public static void UntilRow(string rotor, string text)
		{
			Until(() => Row(rotor) != null && Row(rotor).Contains(text));
			EngineHost.Run(1f);
		}

		/// <summary>Frames for a span of real time, for what the server would answer by then.</summary>
		public static void RealTime(double seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			Until(() => DateTime.UtcNow > end);
		}

		/// <summary>True when an object of that name is shown.</summary>
		public static bool Shown(string name)
		{
			return Drive.Lookup(name) != null;
		}

		public static string Text(string path)
		{
			GameObject go = Drive.Find(path);
			return go.GetComponent<UIInput>() != null ? go.GetComponent<UIInput>().text : go.GetComponent<UILabel>().text;
		}

		/// <summary>Runs frames until the condition holds, or fails after the given real time.</summary>
		public static void Until(Func<bool> condition, double seconds = 10)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.UtcNow < end, "timed out on this screen:\n" + string.Join("\n", ScreenDump.Lines()));
				EngineHost.Frame();
			}
		}
	}

	/// <summary>A backend of its own for each test, and a booted player whose rows do not turn by themselves.</summary>
	public abstract class MainSceneTests : IDisposable
	{
		protected EvleniaServer.Backend backend;

		protected MainSceneTests()
		{
			backend = EvleniaServer.Backend.Start();
			Harness.Boot(Build.BuildTypes.DEV, backend);
			EvleniaPrefs.instance.carouselRotation = false;
		}

		public void Dispose() { backend.Stop(); }

		/// <summary>True when the screen has the line.</summary>
		protected static bool Shows(string line) { return ScreenDump.Lines().Contains(line); }

		/// <summary>A touch, and a second of the app's time for what it starts.</summary>
		protected static void Click(string name) { Drive.Click(name); EngineHost.Run(1f); }

		/// <summary>Searches from the HUD and waits for the first row to show what is expected.</summary>
		protected static void Search(string term, string expectedRow)
		{
			Click("Search Button");
			Drive.Type("Search Field", term);
			Drive.Submit("Search Field");
			Harness.UntilRow("Film Rotor 0", expectedRow);
		}
	}
}
