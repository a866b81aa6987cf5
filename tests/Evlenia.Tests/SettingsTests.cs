/*
 * Tests the settings panel opened from the HUD: its section list and history, toggles kept in
 * EvleniaPrefs, the profile form's live checks and save dialog, account links, and the debug-only
 * section. OpenSettings loads the main scene against the test backend and opens the panel, and
 * every test starts there. Results are checked through marks and ScreenDump lines, pref values,
 * the backend store, and device log entries such as OpenURL and Quit.
 */
using System.Linq;
using EvleniaPlayer;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	/// <summary>Settings and navigation, from the HUD's settings button.</summary>
	public class SettingsTests : MainSceneTests
	{
		void OpenSettings()
		{
			Harness.ToCylaNex(backend);
			Harness.Until(() => Harness.Shown("Settings Button"));
			Click("Settings Button");
		}

		[Fact]
		public void S1_ForwardBackAndCloseKeepTheHistory()
		{
			OpenSettings();
			// A section's line has the same text as its name. For example, "button  General:
			// General" gives the name between column 8 and the colon, "General", and it is kept
			// because the line ends with ": General".
			string[] sections = ScreenDump.Lines().Where(l => l.StartsWith("button  ") && l.EndsWith(": " + l.Substring(8, l.IndexOf(':') - 8))).Select(l => l.Substring(8, l.IndexOf(':') - 8)).ToArray();
			Assert.Equal(new[] { "General", "Debug", "Profile", "My Services", "Link Services", "Sharing", "About" }, sections);
			Click("General");
			Assert.True(Harness.Shown("Show Titles Button"));
			Click("Back Settings Button");
			Click("About");
			Click("Back Settings Button");
			// Back returns to the section list, which holds the Log Out button. Close then hides
			// the whole panel.
			Assert.True(Harness.Shown("Log Out Button"));
			Click("Close Settings Button");
			Assert.False(Harness.Shown("Log Out Button"));
		}

		[Fact]
		public void S2_TitlesInRotorsCarouselFeedbackAndRefresh()
		{
			OpenSettings();
			Click("General");
			// One click each turns titles off and rotation on, so titles started on and rotation
			// started off.
			Click("Show Titles Button");
			Assert.False(EvleniaPrefs.instance.showTitlesInRotors);
			Assert.Equal("unselected", Drive.Find("Show Titles Button/Selected").GetComponent<UISprite>().spriteName);
			Click("Rotate Rotors Button");
			Assert.True(EvleniaPrefs.instance.carouselRotation);
			Assert.Equal("selected", Drive.Find("Rotate Rotors Button/Selected").GetComponent<UISprite>().spriteName);
			Click("Feedback Button");
			Assert.Contains("OpenURL http://" + backend.HostAndPort + "/feedback", EngineHost.deviceLog);
			int loads = 0;
			// Only loads after this point are counted, so Refresh must reload the main scene
			// exactly once.
			EngineHost.LevelLoaded += name => loads++;
			Click("Refresh Button");
			Assert.Equal(1, loads);
			Assert.Equal("CylaNex", Application.loadedLevelName);
		}

		[Fact]
		public void S3_TakenNameAndBadPasswordsShowTheirStatus_ValidChangesReachTheServer()
		{
			OpenSettings();
			Click("Profile");
			Click("Back Settings Button");
			Assert.False(Harness.Shown("Dialog Button 1"));
			Click("Profile");
			// Three backspaces remove "Bob" and type a name that the server reports as taken.
			Drive.Type("Screen Name Input", "\b\b\bAnn");
			Harness.Until(() => Shows("label   Screen Name Status: That screen name is taken"));
			Drive.Type("New Password Input", "abc");
			Drive.Type("Confirm Password Input", "abd");
			Harness.RealTime(1);
			// After a real second, three Declined sprites show: one for the screen name and one
			// for each password field.
			Assert.Equal(3, ScreenDump.Lines().Count(l => l == "sprite  Declined: declined"));

			Click("Back Settings Button");
			// Dialog Button 0 discards the edits, so the server keeps the old name.
			Click("Dialog Button 0");
			Assert.Equal("Bob", backend.store.users["u1001"].screen_name);
			Click("Profile");
			Drive.Type("Old Password Input", "heist123");
			Drive.Type("New Password Input", "newpass1");
			Drive.Type("Confirm Password Input", "newpass1");
			// Dialog Button 1 saves. Only the password changes, while the name and bio stay as
			// they were.
			Click("Back Settings Button");
			Click("Dialog Button 1");
			Harness.Until(() => backend.store.users["u1001"].password == "newpass1");
			Assert.Equal(("Bob", "I like heists"), (backend.store.users["u1001"].screen_name, backend.store.users["u1001"].about_me));
			Click("Profile");
			Drive.Type("Screen Name Input", "\b\b\bRobert");
			Drive.Type("Bio Input", new string('\b', 13) + "Heists and capers");
			Harness.Until(() => Shows("sprite  Approved: approved"));
			Click("Back Settings Button");
			Click("Dialog Button 1");
			Harness.Until(() => backend.store.users["u1001"].screen_name == "Robert" && backend.store.users["u1001"].about_me == "Heists and capers");
			// A name change is confirmed by a toast, which is recorded in the device log.
			Harness.Until(() => EngineHost.deviceLog.Contains("com.sytarix.utils.SytarixUtilsPlugin.showToast(Username Changed)"));
			// The password from the earlier save survives a save that changed only the name and
			// bio.
			Assert.Equal("newpass1", backend.store.users["u1001"].password);
		}

		[Fact]
		public void S4_PublicOrPrivateProfileAndFacebookSharing()
		{
			OpenSettings();
			Click("Sharing");
			Harness.Until(() => Drive.Find("Public Profile Button/Selected").GetComponent<UISprite>().spriteName == "selected");
			Click("Public Profile Button");
			// Making the profile private first goes through a dialog. Turning it public again
			// needs no dialog.
			Click("Dialog Button 1");
			Harness.Until(() => !backend.store.users["u1001"].is_public);
			Assert.Equal("unselected", Drive.Find("Public Profile Button/Selected").GetComponent<UISprite>().spriteName);
			Click("Public Profile Button");
			Harness.Until(() => backend.store.users["u1001"].is_public);
			Click("Share On Facebook Button");
			Harness.Until(() => Drive.Find("Share On Facebook Button/Selected").GetComponent<UISprite>().spriteName == "selected");
			Assert.True(EvleniaPrefs.instance.publishEvleniaPosts);
		}

		[Fact]
		public void S5_LinkAndUnlinkChangeTheStatusTheServerReports()
		{
			OpenSettings();
			Click("Link Services");
			SignInService.netflix.account = "bob.nf";
			Click("Netflix Link Button");
			// Linking sets the store's netflixCode to 4 and unlinking returns it to 0. While the
			// service is linked, the button's mark reads unselected.
			Harness.Until(() => backend.store.users["u1001"].netflixCode == 4);
			Harness.Until(() => Drive.Find("Netflix Link Button/Selected").GetComponent<UISprite>().spriteName == "unselected");
			Click("Netflix Link Button");
			Harness.Until(() => backend.store.users["u1001"].netflixCode == 0);

			SignInService.facebook.account = "bob.fb";
			Click("Facebook Link Button");
			Harness.Until(() => backend.store.users["u1001"].facebookCode == 4);
			Harness.Until(() => Drive.Find("Facebook Link Button/Selected").GetComponent<UISprite>().spriteName == "unselected");
			int loads = 0;
			// Closing settings here loads a scene once, and the Facebook link must still show
			// after the panel reopens.
			EngineHost.LevelLoaded += name => loads++;
			Click("Close Settings Button");
			Harness.Until(() => loads == 1 && Harness.Shown("Settings Button"));
			Click("Settings Button");
			Click("Link Services");
			Harness.Until(() => Drive.Find("Facebook Link Button/Selected").GetComponent<UISprite>().spriteName == "unselected");
			Click("Facebook Link Button");
			Harness.Until(() => backend.store.users["u1001"].facebookCode == 0);
		}

		[Fact]
		public void S6_MyServicesChangeTheServersPresetAndTheRows()
		{
			OpenSettings();
			Click("My Services");
			Harness.Until(() => Harness.Shown("Hulu Plus"));
			Click("Hulu Plus");
			Click("Done Button");
			Harness.Until(() => backend.store.users["u1001"].myservices.Contains("Hulu:sub"));
			Assert.False(Harness.Shown("Done Button"));
		}

		[Fact]
		public void S7_VersionPrivacyAndTerms()
		{
			OpenSettings();
			Click("About");
			// The About text joins the version, the build label and the API host.
			Assert.Contains("label   About Evlenia: Version 1.2g (b57) " + backend.HostAndPort, ScreenDump.Lines());
			Click("Privacy Policy Button");
			Click("Terms Button");
			Assert.Contains("OpenURL http://" + backend.HostAndPort + "/privacy", EngineHost.deviceLog);
			Assert.Contains("OpenURL http://" + backend.HostAndPort + "/terms", EngineHost.deviceLog);
		}

		[Fact]
		public void S8_DebugSectionChangesTheApiHostAndLogsOut_ClosesOnADeepLink_NotShownInProd()
		{
			OpenSettings();
			Click("Close Settings Button");
			// The build type is read when settings open, so PROD hides Debug and switching back to
			// DEV shows it again.
			Build.Instance.type = Build.BuildTypes.PROD;
			Click("Settings Button");
			Assert.True(Harness.Shown("General"));
			Assert.False(Harness.Shown("Debug"));
			Click("Close Settings Button");
			Build.Instance.type = Build.BuildTypes.DEV;
			Click("Settings Button");
			Click("Debug");
			// A deep link followed by regaining focus opens the film's page and closes the debug
			// section.
			Drive.DeepLink("/movie/laugh-track/m-0003");
			Drive.Focus();
			Harness.Until(() => Shows("label   Header Title: Laugh Track"));
			Assert.False(Harness.Shown("Debug Input"));
			Click("Close Button");
			Click("Settings Button");
			Click("Debug");
			Assert.True(Shows("input   Debug Input: " + backend.HostAndPort));
			Drive.Type("Debug Input", "\b\b\b\b\b5080");
			Click("Back Settings Button");
			Harness.Until(() => Application.loadedLevelName == "Evlenia Login");
			// Leaving Debug with a changed host stores the new host, clears the token and loads
			// the login scene.
			Assert.Equal("127.0.0.1:5080", EvleniaPrefs.instance.apiHostName);
			Assert.Equal("", EvleniaPrefs.instance.userFvAuthToken);
		}

		[Fact]
		public void S9_LogOutForgetsTheSession()
		{
			OpenSettings();
			Click("Log Out Button");
			Harness.Until(() => Application.loadedLevelName == "Evlenia Login");
			EngineHost.Frame();
			Assert.True(Harness.Shown("Login Button"));
			Assert.Equal("", EvleniaPrefs.instance.userFvAuthToken);
		}

		[Fact]
		public void G7_BackWalksTheHistoryThenLeavesTheApp()
		{
			OpenSettings();
			Click("General");
			// Each Back press moves up one level, with a second of engine time before each check:
			// General to the list, list closed, then Quit is logged.
			Drive.Back();
			EngineHost.Run(1f);
			Assert.True(Harness.Shown("Log Out Button"));
			Drive.Back();
			EngineHost.Run(1f);
			Assert.False(Harness.Shown("Log Out Button"));
			Assert.DoesNotContain("Quit", EngineHost.deviceLog);
			Drive.Back();
			Assert.Contains("Quit", EngineHost.deviceLog);
		}
	}
}
