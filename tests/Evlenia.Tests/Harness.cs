using System;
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
