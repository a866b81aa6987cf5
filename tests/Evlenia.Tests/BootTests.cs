/*
 * Boots the player through the harness, mostly with no backend, and checks what the first scenes
 * do: the splash and loading text, the move to the login scene, the startup tasks that differ by
 * build type, the version text, analytics calls and push registration. Device-side effects are
 * read from EngineHost.deviceLog, the on-screen text from GameObjects found by name, and time is
 * advanced with Frame, Run or Until.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	public class BootTests
	{
		[Fact]
		public void G1_Boot()
		{
			Harness.Boot();
			// A single frame is enough for the splash to draw its text and its 800-pixel inset,
			// centred on the origin.
			EngineHost.Frame();
			Assert.Equal("Loading Login...", GameObject.Find("GUI Text").GetComponent<GUIText>().text);
			Assert.Equal(new Rect(-400, -400, 800, 800), GameObject.Find("Splash").GetComponent<GUITexture>().pixelInset);

			Harness.Until(() => Application.loadedLevelName == "Evlenia Login");
			// The global scripts object survives the scene change, while the boot scene's loading
			// text does not.
			Assert.NotNull(GameObject.FindWithTag("Global Scripts"));
			Assert.Null(GameObject.Find("GUI Text"));
		}

		[Theory]
		[InlineData(Build.BuildTypes.DEV, "hours=1 ")]
		[InlineData(Build.BuildTypes.PROD, "hours=120 ")]
		public void G2_StartupTasks_ReviewPrompt(Build.BuildTypes type, string delay)
		{
			Harness.Boot(type);
			EngineHost.Run(1f);
			// Exactly one review prompt is logged, and its delay depends on the build type.
			string review = Assert.Single(EngineHost.deviceLog, l => l.StartsWith("askForReview"));
			Assert.Contains(delay, review);
		}

		[Fact]
		public void G2_StartupTasks_MinionHost()
		{
			Harness.Boot(Build.BuildTypes.MINION);
			EngineHost.Frame();
			Assert.Equal("minion.api.example", EvleniaPrefs.instance.apiHostName);
		}

		[Fact]
		public void G3_VersionText()
		{
			Harness.Boot(Build.BuildTypes.PROD);
			Assert.Equal("Version 1.2g\nwww.evlenia.example", GlobalInitalizer.About());

			Harness.Boot(Build.BuildTypes.DEV);
			EvleniaPrefs.instance.apiHostName = "127.0.0.1:5000";
			// The header instance is reset after the host changes and before About is read. DEV
			// text carries the build number and the host in place of the site line.
			EvleniaApiHttpHeader.instance.Reset();
			Assert.Equal("Version 1.2g (b57)\n127.0.0.1:5000", GlobalInitalizer.About());
		}
	
		[Fact]
		public void G10_Analytics()
		{
			Harness.Boot();
			EngineHost.Frame();
			Assert.Contains("flurry startSession YOUR_FLURRY_APP_ID", EngineHost.deviceLog);
			AnalyticsManager.trackShareEvent("movie", "m-0001");
			Assert.Contains("flurry Share service-type=movie, entity-uri=m-0001", EngineHost.deviceLog);
		}

		[Fact]
		public void G11_PushRegistration()
		{
			Harness.Boot();
			EngineHost.Run(0.2f);
			// With no token there is no registration, even 0.2 seconds into the run.
			Assert.DoesNotContain(EngineHost.deviceLog, l => l.StartsWith("register for notifications"));

			EvleniaServer.Backend backend = EvleniaServer.Backend.Start();
			try
			{
				Harness.Boot(Build.BuildTypes.DEV, backend);
				// Giving a token after boot is enough to start registration; the wait ends once
				// the server holds a device for u1001.
				EvleniaPrefs.instance.userFvAuthToken = backend.store.NewToken(backend.store.users["u1001"]);
				Harness.Until(() => backend.store.devices.ContainsKey("u1001"));
				Assert.Single(EngineHost.deviceLog, l => l.StartsWith("register for notifications"));
				// The id is the device token in BitConverter's hex form, and the same value is
				// kept in the prefs.
				Assert.Equal(System.BitConverter.ToString(NotificationServices.deviceToken), backend.store.devices["u1001"]);
				Assert.Equal(backend.store.devices["u1001"], EvleniaPrefs.instance.notificationDeviceId);
			}
			finally { backend.Stop(); }
		}
	}
}
