/*
 * Drives the login scene end to end through simulated clicks, typing and frames, against an
 * in-process backend whose store the tests seed and read. xUnit builds a new class instance for
 * each test, so each test gets its own backend: the constructor starts it and Dispose stops it.
 * SignUpForm reaches a filled sign-up form, Mark reads a field's validation mark, and Global
 * fetches a component from the object tagged as global scripts. Steps that depend on the server
 * wait with Harness.Until. The tests then assert on both the screen and the backend store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvleniaPlayer;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	/// <summary>The login scene's jobs, driven through the player's touch and keys.</summary>
	public class LoginTests : IDisposable
	{
		EvleniaServer.Backend backend;

		public LoginTests()
		{
			backend = EvleniaServer.Backend.Start();
			// Boot is given this backend, so the player's requests in every test reach the same
			// store that the assertions read.
			Harness.Boot(Build.BuildTypes.DEV, backend);
		}

		public void Dispose() { backend.Stop(); }

		/// <summary>
		/// True once the main scene has loaded, so it is the wait condition after every successful
		/// sign-in.
		/// </summary>
		static bool InCylaNex() { return Application.loadedLevelName == "CylaNex"; }

		/// <summary>
		/// Looks up the tagged object on every call. If no object carries the tag, the GetComponent
		/// call throws.
		/// </summary>
		static T Global<T>() where T : Component { return GameObject.FindWithTag(ComponentTags.GlobalScripts).GetComponent<T>(); }

		/// <summary>
		/// Leaves the four fields filled but unsubmitted, so callers can wait on the live checks
		/// first. The frame after the Sign Up click lets the form appear before typing starts.
		/// </summary>
		void SignUpForm(string email, string password, string confirm, string screenName)
		{
			Harness.ToLoginScene();
			Drive.Click("Sign Up Button");
			EngineHost.Frame();
			Drive.Type("Email Input", email);
			Drive.Type("Password Input", password);
			Drive.Type("Confirm Password Input", confirm);
			Drive.Type("Screen Name Input", screenName);
		}

		static string Mark(string input)
		{
			Transform field = Drive.Find(input).transform;
			// Tries Approved, then Declined, and returns the first whose child object is active.
			// "None" matches without calling Find, so a field with neither mark active yields
			// "None". Both child objects must exist, or Find returns null and the dereference
			// throws.
			return new[] { "Approved", "Declined", "None" }.First(mark => mark == "None" || field.Find(mark).gameObject.activeSelf);
		}

		[Fact]
		public void L1_RestoreSavedSession()
		{
			Harness.ToLoginScene();
			// With no saved token, the welcome screen offers its Login button.
			Assert.True(Harness.Shown("Login Button"));

			// Each phase boots again against the same backend, so the store's users and tokens
			// carry over while the player restarts.
			Harness.Boot(Build.BuildTypes.DEV, backend);
			EvleniaPrefs.instance.EvleniaVersion = "1.2";
			// A token the store issued for u1001 makes the scene skip the welcome buttons and go
			// straight to the main scene.
			EvleniaPrefs.instance.userFvAuthToken = backend.store.NewToken(backend.store.users["u1001"]);
			Harness.ToLoginScene();
			Assert.False(Harness.Shown("Login Button"));
			Harness.Until(InCylaNex);

			Harness.Boot(Build.BuildTypes.DEV, backend);
			EvleniaPrefs.instance.EvleniaVersion = "1.2";
			// An unknown app token plus a saved Facebook token: the scene must sign in through
			// Facebook instead, and the app token it stores must map to u1002.
			EvleniaPrefs.instance.userFvAuthToken = "stale";
			EvleniaPrefs.instance.userFbAuthToken = "facebook:ann.fb";
			Harness.ToLoginScene();
			Harness.Until(InCylaNex);
			Assert.Same(backend.store.users["u1002"], backend.store.tokens[EvleniaPrefs.instance.userFvAuthToken]);
		}

		[Fact]
		public void L2_WelcomeScreen()
		{
			Harness.ToLoginScene();
			// The welcome screen shows the version with a leading "v", and the sign-in form must
			// hide it.
			Assert.Equal("v1.2", Harness.Text("Version"));
			Drive.Click("Sign Up Button");
			EngineHost.Frame();
			Assert.True(Harness.Shown("Screen Name Input"));
			Drive.Click("Back Button");
			EngineHost.Frame();
			Drive.Click("Login Button");
			EngineHost.Frame();
			Assert.True(Harness.Shown("Sign In Button"));
			Assert.False(Harness.Shown("Version"));
		}

		[Fact]
		public void L3_SignInWithEmail()
		{
			Harness.ToLoginScene();
			Drive.Click("Login Button");
			EngineHost.Frame();
			Drive.Type("Email Input", "bob@mail.example");
			Drive.Type("Password Input", "wrong1");
			Drive.Click("Sign In Button");
			Harness.Until(() => Harness.Text("Status") == Localization.instance.Get("Login Failed Message"));
			// A failed sign-in leaves the stored token empty.
			Assert.Equal("", EvleniaPrefs.instance.userFvAuthToken);

			// Six backspaces erase the six characters of "wrong1". Submitting the field then signs
			// in without the button.
			Drive.Type("Password Input", "\b\b\b\b\b\bheist123");
			Drive.Submit("Password Input");
			Harness.Until(InCylaNex);
			Assert.Same(backend.store.users["u1001"], backend.store.tokens[EvleniaPrefs.instance.userFvAuthToken]);
		}

		[Fact]
		public void L4_SignInWithFacebook_WithPublishPermission()
		{
			EvleniaPrefs.instance.publishEvleniaPosts = true;
			Harness.ToLoginScene();
			Drive.Click("Login Button");
			EngineHost.Frame();
			Drive.Click("Facebook Button");
			// With no account set on SignInService.facebook, the press reports a cancellation and
			// the scene stays put.
			Assert.Equal("The user cancelled the sign-in.", Harness.Text("Status"));

			SignInService.facebook.account = "ann.fb";
			Drive.Click("Facebook Button");
			Harness.Until(InCylaNex);
			Assert.True(EvleniaPrefs.instance.userFBWritePermission);
			// Because publishEvleniaPosts was on, the sign-in must request publish permission and
			// record it in the prefs.
			Assert.Contains("facebook sign-in asked for publish_actions", EngineHost.deviceLog);
			Assert.Same(backend.store.users["u1002"], backend.store.tokens[EvleniaPrefs.instance.userFvAuthToken]);
		}

		[Fact]
		public void L5_SignUpWithLiveChecks()
		{
			// Every field starts invalid, including a screen name that u1001 already holds.
			SignUpForm("dave@mail", "abc", "abd", "Bob");
			// The screen-name mark is awaited first; once it is Declined, the other three marks
			// are asserted without waiting.
			Harness.Until(() => Mark("Screen Name Input") == "Declined");
			Assert.Equal(new[] { "Declined", "Declined", "Declined" }, new[] { "Email Input", "Password Input", "Confirm Password Input" }.Select(Mark));
			Drive.Click("Sign Up Button");
			// Submitting an invalid form opens a dialog with the missing-email text, and Dialog
			// Button 0 closes it.
			Assert.Equal(Localization.instance.Get("Missing Email Error"), Harness.Text("Dialog Message"));
			Drive.Click("Dialog Button 0");
			EngineHost.Frame();

			Drive.Type("Email Input", ".com");
			Drive.Type("Password Input", "123");
			Drive.Type("Confirm Password Input", "\bc123");
			Drive.Type("Screen Name Input", "\b\b\bDave");
			Harness.Until(() => new[] { "Email Input", "Password Input", "Confirm Password Input", "Screen Name Input" }.All(i => Mark(i) == "Approved"));
			// Editing the password checks the confirmation again.
			Drive.Type("Password Input", "4");
			Harness.Until(() => Mark("Confirm Password Input") == "Declined");
			Drive.Type("Password Input", "\b");
			Harness.Until(() => Mark("Confirm Password Input") == "Approved");
			Drive.Click("Sign Up Button");
			Harness.Until(() => Harness.Shown("Done Button"));
			// The new user reaches the store with exactly the edited values.
			Assert.Contains(backend.store.users.Values, u => u.email == "dave@mail.com" && u.screen_name == "Dave" && u.password == "abc123");
		}

		[Fact]
		public void L6_PickServicesAtOnboarding()
		{
			// A service listed under two presets.
			backend.store.seed.servicePresets[1].service_filters.Add("Hulu:sub");
			SignUpForm("erin@mail.com", "secret9", "secret9", "Erin");
			Harness.Until(() => Mark("Screen Name Input") == "Approved");
			Drive.Click("Sign Up Button");
			Harness.Until(() => Harness.Shown("Hulu Plus"));
			Drive.Click("Hulu Plus");
			// A single click leaves the service unselected, so it started selected, and it must be
			// missing from the saved services.
			Assert.Equal("unselected", Drive.Find("Hulu Plus/Selected").GetComponent<UISprite>().spriteName);
			Drive.Click("Done Button");
			Harness.Until(InCylaNex);
			EvleniaServer.User erin = backend.store.users.Values.Single(u => u.email == "erin@mail.com");
			// The three remaining selections reach the store asynchronously, so the count is
			// awaited before the sorted list is compared.
			Harness.Until(() => erin.myservices.Count == 3);
			Assert.Equal(new[] { "Amazon:rent", "Netflix:iw", "Vudu:buy" }, erin.myservices.OrderBy(s => s));
		}

		[Fact]
		public void G12_Images()
		{
			Harness.ToLoginScene();
			ImageManager images = Global<ImageManager>();
			string url = "http://" + backend.HostAndPort + "/img/m-0001/medium.png";
			Texture2D fromWeb = null, fromDisk = null;
			images.RequestImage(images, url, texture => fromWeb = texture);
			// The cached copy is a file under persistentDataPath named by the URL's MD5 hash, and
			// both the texture and the file are awaited.
			Harness.Until(() => fromWeb != null && System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, images.CalculateMD5Hash(url))));
			Assert.Equal(new[] { 16, 24 }, new[] { fromWeb.width, fromWeb.height });

			// With the server stopped, a second request for the same URL can only be answered from
			// the disk cache.
			backend.Stop();
			images.RequestImage(images, url, texture => fromDisk = texture);
			Harness.Until(() => fromDisk != null);

			bool failed = false;
			// An uncached URL with the server down must still call back, with a null texture.
			images.RequestImage(images, "http://" + backend.HostAndPort + "/img/other.png", texture => failed = texture == null);
			Harness.Until(() => failed);

			images.ClearImageCache();
			Assert.Empty(System.IO.Directory.GetFiles(Application.persistentDataPath));
		}

		[Fact]
		public void G6_ServiceCatalogueAndMyServices()
		{
			Harness.ToLoginScene();
			Harness.SignIn("bob@mail.example", "heist123");
			ServiceFilterModel services = Global<ServiceFilterModel>();
			services.RequestServiceFilterData();
			Harness.Until(() => services.modelIsReady);
			// Excluding the two named presets leaves subscription and rental, in that order.
			Assert.Equal(new[] { "subscription", "rental" }, services.GetServicePresetsExcept("myservices", "all-services").Select(p => p.id));
			Assert.True(services.IsServiceInPreset("Netflix:iw", "myservices"));
			Assert.False(services.IsServiceInPreset("Hulu:sub", "myservices"));

			// Selecting updates the local preset at once and the server copy later, hence an
			// assertion and then a wait.
			services.SetServiceSelected(new Dictionary<string, bool> { { "Hulu:sub", true } });
			Assert.True(services.IsServiceInPreset("Hulu:sub", "myservices"));
			Harness.Until(() => backend.store.users["u1001"].myservices.Contains("Hulu:sub"));

			services.visibleMediaType = ServiceFilterModel.VisibleMediaType.TV;
			// The setter writes the enum's int value through to the prefs.
			Assert.Equal((int)ServiceFilterModel.VisibleMediaType.TV, EvleniaPrefs.instance.visibleMediaType);
		}
	}
}
