/*
 * Drives the main browsing scene, CylaNex, through simulated touches and reads the results back as
 * ScreenDump text lines, against the backend that MainSceneTests starts per test. ToCylaNex stores
 * a fresh token for a seeded user and runs through login into the scene. UntilRow waits for a
 * rotor's line to contain the expected text and then lets it settle for a second. A rotor line
 * shows its header in parentheses, then its visible slides with the selected one in brackets.
 * Tests change prefs, the backend's store or the scene's broadcast messages, then check that the
 * rows rebuild, scroll, filter or reload.
 */
using System;
using System.Linq;
using EvleniaPlayer;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	/// <summary>The main scene's jobs: a signed-in user browses the rows, driven through the player's touch.</summary>
	public class BrowseTests : MainSceneTests
	{
		void ToCylaNex(string user = "u1001") { Harness.ToCylaNex(backend, user); }

		static string Row(string rotor) { return Harness.Row(rotor); }

		static void UntilRow(string rotor, string text) { Harness.UntilRow(rotor, text); }

		/// <summary>
		/// Compares the whole label line against the localized text for the key, so the checks
		/// follow the localization table.
		/// </summary>
		static bool Message(string key) { return ScreenDump.Lines().Contains("label   Message: " + Localization.instance.Get(key)); }

		[Fact]
		public void B1_PresetsInMarquee_ChoosingOneRebuildsTheRows()
		{
			// Set before entering the scene, so that the saved preset is the one restored.
			EvleniaPrefs.instance.lastSelectedPreset = "award-winners";
			ToCylaNex();
			UntilRow("Film Rotor 0", "(Award Winners: Titles that won big): - | [Night Vault] | The Quiet Harbor");
			Assert.Equal("rotor   Marquee Rotor: Popular | Friends | [Award Winners] | My Watchlist | My Ratings", Row("Marquee Rotor"));

			Click("My Watchlist");
			UntilRow("Film Rotor 0", "(My Watchlist: Titles to watch): - | [The Quiet Harbor] | (end)");
			Assert.Contains("[My Watchlist]", Row("Marquee Rotor"));
			// The choice is persisted by its id, not by the label shown.
			Assert.Equal("my-watchlist", EvleniaPrefs.instance.lastSelectedPreset);
		}

		[Fact]
		public void B2_GenreNarrowsTheRows()
		{
			ToCylaNex();
			UntilRow("Genre Rotor", "[Action] | Comedy | Drama");
			// Action comes first in the genre rotor, so its rows show before any genre is chosen.
			UntilRow("Film Rotor 0", "(Action Movies");
			Click("Comedy");
			UntilRow("Film Rotor 0", "(Comedy Movies: Movies, newest first): - | [Second Draft] | Paper Alibi");
			UntilRow("Film Rotor 1", "(Comedy TV: TV shows, newest first): - | [Office Hours] | (end)");
			Assert.Contains("[Comedy]", Row("Genre Rotor"));
		}

		[Fact]
		public void B3_RowShowsItsGroup_TurningPagesInTheRest()
		{
			ToCylaNex();
			UntilRow("Film Rotor 0", "(Action Movies: Movies, newest first): (end) | [Ember Falls] | Long Road North");
			BrowseModel browse = GameObject.FindWithTag(ComponentTags.SceneScripts).GetComponent<BrowseModel>();
			// Waits until every slide of the first row has its data before any page is turned.
			Harness.Until(() => browse.GetEntityData(browse.selectedPresetIndex, browse.selectedFilterItemIndex, 0).data.All(e => e != null));
			// At most eight drags; the loop ends early once "Dust Line" is in view, and on failure
			// the whole screen is printed.
			for (int turn = 0; turn < 8 && !Row("Film Rotor 0").Contains("Dust Line"); turn++)
			{
				// Takes the bracketed title; for example, "(…): (end) | [Ember Falls] | Long Road
				// North" gives "Ember Falls".
				string front = Row("Film Rotor 0").Split('[', ']')[1];
				// The argument is the object's name followed by the drag in x and y, here 200 to
				// the left.
				Drive.Drag(front + " -200 0");
				EngineHost.Run(2f);
			}
			Assert.True(Row("Film Rotor 0").Contains("Dust Line"), string.Join("\n", ScreenDump.Lines()));
		}

		[Fact]
		public void B4_DragTurnsARow_VerticalDragScrolls_ReturnToTop()
		{
			ToCylaNex();
			UntilRow("Genre Rotor", "Drama");
			Click("Drama");
			UntilRow("Film Rotor 0", "- | [Second Draft] | Ember Falls");
			Drive.Drag("Second Draft -100 0");
			EngineHost.Run(2f);
			Assert.Contains("[Ember Falls]", Row("Film Rotor 0"));

			// A 300-point vertical drag scrolls the rows, so the marquee leaves the screen and the
			// second film row comes into view.
			Drive.Drag("Ember Falls 0 300");
			EngineHost.Run(2f);
			Assert.Null(Row("Marquee Rotor"));
			Assert.NotNull(Row("Film Rotor 1"));
			// Return To Top brings the marquee back and hides its own button.
			Click("Return To Top Button");
			Assert.NotNull(Row("Marquee Rotor"));
			Assert.DoesNotContain(ScreenDump.Lines(), l => l.Contains("Return To Top Button"));
		}

		[Fact]
		public void B5_Search_EmptyIsNotSent_TermMatches_NoMatchSaysSo()
		{
			ToCylaNex();
			UntilRow("Film Rotor 0", "(Action Movies");
			Click("Search Button");
			Assert.Contains("[Search]", Row("Marquee Rotor"));
			Drive.Submit("Search Field");
			// An empty term sends nothing: no loading reel appears, and a full real second later
			// there is still no result row.
			Assert.False(Harness.Shown("Reel"));
			Harness.RealTime(1);
			Assert.Null(Row("Film Rotor 0"));

			Drive.Type("Search Field", "paper");
			Drive.Submit("Search Field");
			UntilRow("Film Rotor 0", "(Titles: Titles matching \"paper\"): - | [Paper Alibi] | (end)");
			Assert.Equal("Titles", Drive.Find("Rotor Title 0/Title").GetComponent<UILabel>().text);

			// Five backspaces erase "paper" before "zzz" is typed.
			Drive.Type("Search Field", "\b\b\b\b\bzzz");
			Drive.Submit("Search Field");
			Harness.Until(() => Message("No Content Search"));
		}

		[Fact]
		public void B6_MoviesOnly_MyServicesOnly()
		{
			ToCylaNex();
			UntilRow("Genre Rotor", "Drama");
			Click("Drama");
			UntilRow("Film Rotor 1", "[Chemistry Class]");
			Click("Filter Button");
			Click("Movies Button");
			Click("Close Button");
			UntilRow("Film Rotor 0", "(Drama Movies");
			// Movies only drops the second, TV row; the choice is stored as the enum's int.
			Assert.Null(Row("Film Rotor 1"));
			Assert.Equal((int)ServiceFilterModel.VisibleMediaType.Movies, EvleniaPrefs.instance.visibleMediaType);

			Click("Filter Button");
			Click("My Services Button");
			Click("Close Button");
			// The seeded user has no services of their own, so limiting the rows to them leaves
			// only the generic empty message.
			Harness.Until(() => Message("No Content Generic Message"));
			Assert.Null(Row("Film Rotor 0"));
			Assert.True(EvleniaPrefs.instance.showOnlyMyServices);
		}

		[Fact]
		public void B7_AlertBadge_403LogsOut()
		{
			ToCylaNex();
			// The badge count of 3 comes from the seeded alerts.
			Harness.Until(() => Harness.Shown("Profile Button") && ScreenDump.Lines().Contains("button  Alerts Button: 3"));
			Assert.True(Harness.Shown("Settings Button"));

			// Emptying the server's tokens makes the next request fail with 403; reloading the
			// scene must then sign out to the login scene and clear the stored token.
			backend.store.tokens.Clear();
			Application.LoadLevel("CylaNex");
			Harness.Until(() => Application.loadedLevelName == "Evlenia Login");
			Assert.Equal("", EvleniaPrefs.instance.userFvAuthToken);
		}

		[Fact]
		public void B8_EmptyPresetShowsItsMessage_FriendsAskToLinkFacebook()
		{
			// User u1003 is seeded with no watchlist and no linked social account.
			ToCylaNex("u1003");
			UntilRow("Marquee Rotor", "[Popular]");
			Click("Award Winners");
			Click("My Watchlist");
			Harness.Until(() => Message("No Content Watchlist"));
			Assert.Null(Row("Film Rotor 0"));

			Click("My Ratings");
			Click("Channels");
			Harness.Until(() => Shows("image   Image: NoContentChannels"));
			// Each tap steps the slide rotor one slide further, ending on Friends.
			foreach (string slide in new[] { "Community", "Suggested", "Friends" })
				Click(slide);
			Harness.Until(() => Harness.Shown("Link Facebook Button"));
			Click("Share Checkbox");
			Assert.True(EvleniaPrefs.instance.publishEvleniaPosts);
			// Gives the sign-in service an account, so that linking succeeds.
			SignInService.facebook.account = "cara.fb";
			Click("Link Facebook Button");
			UntilRow("Film Rotor 0", "(People: Evlenia members): - | [Ann] | Zoe");
			Assert.Equal(4, backend.store.users["u1003"].facebookCode);
		}

		[Fact]
		public void B9_ChangedCatalogueReloads_RotorSettingsTakeEffect()
		{
			int loads = 0;
			// Counts every level load, so that a reload triggered by focus can be told apart from
			// none.
			EngineHost.LevelLoaded += name => loads++;
			ToCylaNex();
			UntilRow("Film Rotor 0", "[Ember Falls]");
			GameObject sceneScripts = GameObject.FindWithTag(ComponentTags.SceneScripts);

			EvleniaPrefs.instance.showTitlesInRotors = false;
			// The labels are changed by broadcasting to the scene's scripts, with a frame in
			// between, rather than through the settings screen.
			sceneScripts.BroadcastMessage("UpdateEntitySlideLabelsVisibility");
			EngineHost.Frame();
			Assert.EndsWith("(titles hidden)", Row("Film Rotor 0"));
			EvleniaPrefs.instance.showTitlesInRotors = true;
			sceneScripts.BroadcastMessage("UpdateEntitySlideLabelsVisibility");
			EngineHost.Frame();
			Assert.Contains(EngineHost.SceneObjects(), go => go.name == "Title" && go.activeInHierarchy && go.GetComponent<UILabel>().text == "Ember Falls");
			Assert.DoesNotContain("(titles hidden)", Row("Film Rotor 0"));

			// With rotation enabled, ten seconds are enough for the row to move off its first
			// title.
			sceneScripts.BroadcastMessage("IntentEnableCarouselRotation", true);
			EngineHost.Run(10f);
			Assert.DoesNotContain("[Ember Falls]", Row("Film Rotor 0"));

			int before = loads;
			Drive.Focus();
			Harness.RealTime(1);
			// Regaining focus with an unchanged catalogue must not reload the scene.
			Assert.Equal(before, loads);
			// Adding a genre to the server's seed changes the catalogue, so the next focus reloads
			// exactly once.
			backend.store.seed.genres.Add(new EvleniaServer.Genre { id = "western", name = "Western" });
			Drive.Focus();
			Harness.Until(() => loads == before + 1);
			UntilRow("Film Rotor 0", "(Action Movies");
		}

		[Fact]
		public void G5_MiddlewareStatusPoll()
		{
			ToCylaNex();
			MiddlewareStatusModel status = GameObject.FindWithTag(ComponentTags.GlobalScripts).GetComponent<MiddlewareStatusModel>();
			Harness.Until(() => status.isModelReady && Harness.Shown("Alerts Button"));
			Assert.Contains("button  Alerts Button: 3", ScreenDump.Lines());
			Assert.False(status.facebookLinked);
			Assert.Equal(MiddlewareStatusModel.ServiceStatus.Unlinked, status.netflixStatus);
			// In the image path, the colon in a service key becomes a dash.
			Assert.Equal("http://" + backend.HostAndPort + "/img/services/Netflix-iw/icon.png", status.GetPathToServiceImage("Netflix:iw", "icon"));
		}
	}
}
