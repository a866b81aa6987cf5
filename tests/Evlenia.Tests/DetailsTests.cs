/*
 * The details screens for titles and people, opened from the rows, a search or a deep-link file,
 * and the actions on them: availability, rating, wishlist, launching a service, TV seasons,
 * sharing, expanding the synopsis, the photo viewer and recovery after going offline. Open lands
 * on a title by the "Award Winners" preset, or by a genre when one is given, and waits until the
 * panel and its service icons have loaded. OpenPerson pivots from that title to a cast member.
 * Results are read from ScreenDump lines, from the backend's store and from EngineHost.deviceLog,
 * where launches, shares, toasts and analytics events are logged.
 */
using System;
using System.Linq;
using EvleniaPlayer;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	/// <summary>The details screens: a signed-in user opens titles and people from the rows and acts on them.</summary>
	public class DetailsTests : MainSceneTests
	{
		/// <summary>Taps a title at the front of a row, on the "Award Winners" preset or a genre's rows, and waits for its details and their pictures.</summary>
		void Open(string title, string genre = null)
		{
			// The preset is only forced when no genre is given; with a genre, the genre rotor
			// picks the rows.
			if (genre == null) EvleniaPrefs.instance.lastSelectedPreset = "award-winners";
			Harness.ToCylaNex(backend);
			if (genre != null)
			{
				Harness.UntilRow("Genre Rotor", genre);
				Click(genre);
			}
			// Any film row will do, as long as the title is its bracketed front slide.
			Harness.Until(() => ScreenDump.Lines().Any(l => l.StartsWith("rotor   Film Rotor") && l.Contains("[" + title + "]")));
			// A second to let the row settle before the tap lands.
			EngineHost.Run(1f);
			Drive.Click(title);
			// Also waits until every service icon line ends in "/icon", so that no icon is still
			// loading.
			Harness.Until(() => Shows("label   Header Title: " + title) && Shows("label   Title: Cast and Crew") && !ScreenDump.Lines().Any(l => l.StartsWith("button  Service(Clone): ") && !l.EndsWith("/icon")));
		}

		void OpenPerson()
		{
			Open("Night Vault");
			Drive.Click("Alan Pace as Vincent Marsh");
			// The poster line is awaited as well, since D10 taps it.
			Harness.Until(() => Shows("label   Header Title: Alan Pace") && Shows("label   Title: Mediagraphy") && Shows("button  Poster Image: p-0017/hd"));
		}

		[Fact]
		public void D1_MovieShowsAvailabilitySynopsisCastAndSimilar()
		{
			Open("Night Vault");
			string[] screen = ScreenDump.Lines().ToArray();
			Assert.Contains("label   Service Section Label: MY SERVICES", screen);
			Assert.Contains("button  Service(Clone): Netflix-iw/icon", screen);
			Assert.Contains("button  Service(Clone): Amazon-rent/icon", screen);
			Assert.Contains("label   Metadata: Action, Crime 1995 | 170 min", screen);
			Assert.Contains("label   Description: A crew plans one last bank job while...", screen);
			Assert.Contains("button  Cast Member: Alan Pace as Vincent Marsh", screen);
			Assert.Contains("button  Item: Long Road North", screen);
			Assert.Contains("button  Item: Heist Night", screen);
			// No film row is shown while the details panel is open.
			Assert.Null(Harness.Row("Film Rotor 0"));
		}

		[Fact]
		public void D2_PersonShowsBioRatingsAndMediagraphy()
		{
			Harness.ToCylaNex(backend);
			Harness.UntilRow("Film Rotor 0", "(Action Movies");
			Search("pace", "(People: People matching \"pace\"): - | [Alan Pace] | (end)");
			Drive.Click("Alan Pace");
			Harness.Until(() => Shows("label   Title: Mediagraphy"));
			string[] screen = ScreenDump.Lines().ToArray();
			Assert.Contains("label   Metadata: Born: 04/25/1940 Birthname: Alan James Pace Actor, Producer", screen);
			Assert.Contains("label   Description: A stage and screen actor.", screen);
			Assert.Contains("label   Consensus Rating: Not Rated", screen);
			Assert.Contains("button  Item: The Quiet Harbor", screen);
			Assert.Contains("button  Item: Meg Rowe", screen);

			// A birth date that has only its year.
			backend.store.entities["p-0019"].date_of_birth = "1961";
			Drive.Click("Meg Rowe");
			Harness.Until(() => Shows("label   Metadata: Born: 1961 Birthname: Margaret Rowe Actress, Writer"));
		}

		[Fact]
		public void D3_PivotPushesABreadcrumb_BackReturns_CloseShowsTheRows()
		{
			OpenPerson();
			// A pivot pushes exactly one breadcrumb, and Back removes it.
			Assert.Equal(1, ScreenDump.Lines().Count(l => l.StartsWith("button  Breadcrumb:")));
			Click("Back Button");
			Harness.Until(() => Shows("label   Header Title: Night Vault") && Shows("label   Title: Cast and Crew"));
			Assert.DoesNotContain(ScreenDump.Lines(), l => l.StartsWith("button  Breadcrumb:"));
			Click("Close Button");
			// Close dismisses the panel altogether, uncovering the rows.
			Assert.False(Harness.Shown("Header Title"));
			Assert.NotNull(Harness.Row("Film Rotor 0"));
		}

		[Fact]
		public void D4_RatingIsStoredAndToasted()
		{
			Open("Night Vault");
			Assert.Contains("button  Rating Slider: All-time Evlenia", ScreenDump.Lines());
			// A 120-point drag to the left moves the slider to "meh", which the server stores
			// against the (user, title) pair.
			Drive.Drag("Rating Slider -120 0");
			Harness.Until(() => backend.store.ratings[("u1001", "m-0001")] == "meh");
			Assert.Contains("button  Rating Slider: Meh", ScreenDump.Lines());
			Assert.Contains(EngineHost.deviceLog, l => l.Contains("showToast(You rated Night Vault: Meh.)"));
		}

		[Fact]
		public void D5_WishlistAddAndRemove()
		{
			Open("Night Vault");
			Click("Wishlist Button");
			Harness.Until(() => backend.store.wishlist.Contains(("u1001", "m-0001")));
			// The wishlist state shows in the sprite name of the button's Selected child.
			Assert.Equal("selected", Drive.Find("Wishlist Button/Selected").GetComponent<UISprite>().spriteName);
			Click("Wishlist Button");
			Harness.Until(() => !backend.store.wishlist.Contains(("u1001", "m-0001")));
			Assert.Equal("unselected", Drive.Find("Wishlist Button/Selected").GetComponent<UISprite>().spriteName);
		}

		[Fact]
		public void D6_ServiceActionLaunchesOnTheDevice()
		{
			Open("Night Vault");
			// Tapping a service icon offers that service's action, which is then launched through
			// OpenURL and closes once used.
			Drive.Click("Netflix-iw/icon");
			Harness.Until(() => Harness.Shown("Watch on Netflix"));
			Click("Watch on Netflix");
			Assert.Contains("OpenURL http://" + backend.HostAndPort + "/store/netflix", EngineHost.deviceLog);
			Assert.False(Harness.Shown("Watch on Netflix"));
		}

		[Fact]
		public void D7_TvSeasonThenEpisodeThenLaunch()
		{
			Open("Chemistry Class", "Drama");
			Drive.Click("Netflix-iw/icon");
			Harness.Until(() => Harness.Shown("Season 2"));
			Drive.Click("Season 1");
			Harness.Until(() => Harness.Shown("Crazy Handful"));
			// Choosing Season 1 lists only its episodes.
			Assert.False(Harness.Shown("Seven Thirty-Seven"));
			Drive.Click("Pilot");
			Harness.Until(() => Harness.Shown("Watch on Netflix"));
			Click("Watch on Netflix");
			Assert.Contains("OpenURL http://" + backend.HostAndPort + "/store/netflix", EngineHost.deviceLog);
			// The launch is also logged as an analytics event naming the action.
			Assert.Contains(EngineHost.deviceLog, l => l.Contains("action-name=Watch on Netflix"));
		}

		[Fact]
		public void D8_ShareAsksTheDevice()
		{
			Open("Night Vault");
			Click("Share Button");
			// The share carries the title's web link and its name.
			Assert.Contains(EngineHost.deviceLog, l => l.Contains("share(http://" + backend.HostAndPort + "/movie/m-0001, Night Vault,"));
		}

		[Fact]
		public void D9_SynopsisExpandsAndCollapses_PopularityAndRatingsShow()
		{
			Open("Night Vault");
			Click("Read More Button");
			Assert.Contains("label   Description: A crew plans one last bank job while a patient detective closes in.", ScreenDump.Lines());
			Click("Read More Button");
			// Read More toggles between the full synopsis and the shortened one that ends in
			// "...".
			Assert.Contains("label   Description: A crew plans one last bank job while...", ScreenDump.Lines());
			string[] screen = ScreenDump.Lines().ToArray();
			Assert.Contains("button  Popularity Filter: GENRE", screen);
			Assert.Contains("label   Rank Label: #1", screen);
			Assert.Contains("label   Critics Score: 80%", screen);
			Assert.Contains("label   Consensus Rating: All-time Evlenia", screen);
			Assert.Contains("button  Rater: Ann", screen);
		}

		[Fact]
		public void D10_PhotosPageInTheViewer()
		{
			OpenPerson();
			// Seen a second time, the poster still opens one viewer.
			Click("Back Button");
			Drive.Click("Alan Pace as Vincent Marsh");
			Harness.Until(() => Shows("label   Header Title: Alan Pace") && Shows("button  Poster Image: p-0017/hd"));
			// Only one viewer opens, judged by its single close button.
			Click("p-0017/hd");
			Assert.Single(ScreenDump.Lines(), l => l.StartsWith("button  Close Photos Button"));
			Click("Photo Background");
			Assert.Contains("label   Photo Number: 1 Of 3", ScreenDump.Lines());
			// A drag of 1300 to the left moves to the next photo, so the counter and the caption
			// follow it.
			Drive.Drag("Photo(Clone) -1300 0");
			EngineHost.Frame();
			Assert.Contains("label   Photo Number: 2 Of 3", ScreenDump.Lines());
			Assert.Contains("label   Caption: Alan Pace, photo 2", ScreenDump.Lines());
		}

		[Fact]
		public void G4_OfflineThenBackOnlineRefreshesTheOpenScreen()
		{
			Open("Night Vault");
			NetworkConnStateController network = GameObject.FindWithTag(ComponentTags.GlobalScripts).GetComponent<NetworkConnStateController>();
			// The port is kept so that the restarted backend listens where the app already points.
			int port = int.Parse(backend.HostAndPort.Split(':')[1]);
			backend.Stop();
			// Regaining focus makes the app test its connection, which now fails.
			Drive.Focus();
			Harness.Until(() => !network.isConnected);

			int opened = EngineHost.deviceLog.Count(l => l.Contains("Details entity-type=movie, entity-uri=m-0001"));
			backend = EvleniaServer.Backend.Start(port);
			// The new backend starts without the old tokens, so the stored token is given back to
			// u1001.
			backend.store.tokens[EvleniaPrefs.instance.userFvAuthToken] = backend.store.users["u1001"];
			Drive.Focus();
			Harness.Until(() => network.isConnected);
			// Going back online refreshes the open title once, counted by its analytics event.
			Assert.Equal(opened + 1, EngineHost.deviceLog.Count(l => l.Contains("Details entity-type=movie, entity-uri=m-0001")));
			Assert.True(Shows("label   Header Title: Night Vault"));
		}

		[Fact]
		public void G8_DeepLinkFileOpensItsTitle()
		{
			Harness.ToCylaNex(backend);
			Harness.UntilRow("Film Rotor 0", "(Action Movies");
			Drive.DeepLink("/movie/laugh-track/m-0003");
			Drive.Focus();
			Harness.Until(() => Shows("label   Header Title: Laugh Track") && Shows("label   Title: Cast and Crew"));
			// The deep-link file is consumed: once focus returns, the folder is empty.
			Assert.Empty(System.IO.Directory.GetFiles(Scenes.DeepLinkFolder));
		}
	}
}
