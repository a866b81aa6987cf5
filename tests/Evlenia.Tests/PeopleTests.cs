/*
 * Exercises the people and alerts screens of the main scene by clicking through them and matching
 * ScreenDump lines. Each line holds a kind padded to eight characters, the object's name, a colon
 * and its text. OpenAnn reaches a user's profile through a rating on a film row and is the
 * starting point of the first two tests. Server effects are checked in the backend store's
 * follows, channelFollows, alerts and user prefs.
 */
using System.Linq;
using EvleniaPlayer;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	/// <summary>People and alerts: profiles, following, my profile, the alerts list and the one-time notices.</summary>
	public class PeopleTests : MainSceneTests
	{
		/// <summary>Ann's profile, opened from her rating on "Night Vault".</summary>
		void OpenAnn()
		{
			// Setting this preset before loading puts the film whose rating leads to the profile
			// into the first row.
			EvleniaPrefs.instance.lastSelectedPreset = "award-winners";
			Harness.ToCylaNex(backend);
			Harness.UntilRow("Film Rotor 0", "[Night Vault]");
			Drive.Click("Night Vault");
			Harness.Until(() => Shows("button  Rater: Ann"));
			Drive.Click("Ann");
			// The Follow Button reading Following shows that u1001 already follows this user
			// before any test changes it.
			Harness.Until(() => Shows("label   Title: People Ann Is Following") && Shows("button  Follow Button: Following"));
		}

		[Fact]
		public void P1_AnotherUsersRatingsGenresChannelsFollowersAndFollowing()
		{
			OpenAnn();
			string[] expected = { "label   Header Title: Ann", "button  Title Item: Laugh Track", "button  Genre Tab: genres/genre-comedy",
				"label   Description: Comedies first", "button  Item: Feel Good", "label   Title: Ann's Followers" };
			Harness.Until(() => expected.All(Shows));
		}

		[Fact]
		public void P2_UnfollowAndFollowReachTheServer_InviteAsksFacebook()
		{
			OpenAnn();
			Click("Follow Button");
			Harness.Until(() => Shows("button  Follow Button: Follow"));
			// Unfollowing removes the (u1001, u1002) pair from the store, and following again adds
			// it back.
			Assert.DoesNotContain(("u1001", "u1002"), backend.store.follows);
			Click("Follow Button");
			Harness.Until(() => Shows("button  Follow Button: Following"));
			Assert.Contains(("u1001", "u1002"), backend.store.follows);

			Click("Close Button");
			Search("laugh", "[Laugh Track]");
			Drive.Click("Laugh Track");
			Harness.Until(() => Shows("button  Rater: Zoe"));
			Drive.Click("Zoe");
			Harness.Until(() => Shows("button  Invite Button: Invite"));
			Click("Invite Button");
			// An invite is logged on the device as a Facebook request to the user's account.
			Assert.Contains("facebook request to zoe.fb: Evlenia", EngineHost.deviceLog);
		}

		[Fact]
		public void P3_MyProfileListsMyChannelsPeopleAndSimilarUsers()
		{
			// Seeded before the scene loads, so the profile's channel list is built with this
			// follow in place.
			backend.store.channelFollows.Add(("u1001", "c-0008"));
			Harness.ToCylaNex(backend);
			Harness.Until(() => Harness.Shown("Profile Button"));
			Click("Profile Button");
			Harness.Until(() => Shows("label   Title: People You Are Following") && Shows("label   Title: Channels I Follow"));
			string[] screen = ScreenDump.Lines().ToArray();
			Assert.Contains("label   Header Title: Bob", screen);
			Assert.Contains("label   Description: I like heists", screen);
			Assert.Contains("button  Item: Heist Night", screen);
			Assert.Contains("button  Item: Feel Good", screen);
			Assert.Contains("label   Title: Your Followers", screen);
			// A similar user is matched by prefix only, and the rest of the line is left
			// unchecked.
			Assert.Contains(screen, l => l.StartsWith("button  Item: Ann 0."));
		}

		[Fact]
		public void P4_AlertsShow_AreMarkedSeen_AndOneOpensItsSubject()
		{
			Harness.ToCylaNex(backend);
			Harness.Until(() => Shows("button  Alerts Button: 3"));
			Click("Alerts Button");
			Harness.Until(() => Shows("button  Alert(Clone): Ann has followed you. Last week"));
			Assert.Contains("button  Alert(Clone): Heist Night has been followed by Ann. Last week", ScreenDump.Lines());
			Assert.Contains("button  Alerts Button: ", ScreenDump.Lines());
			Harness.Until(() => backend.store.alerts.All(a => a.recipient != "u1001" || a.published >= 1));

			Click("Heist Night has been followed by Ann. Last week");
			Harness.Until(() => Shows("label   Header Title: Heist Night"));
			Harness.Until(() => backend.store.alerts.Single(a => a.object_uri == "c-0007").published == 2);
			Assert.False(Harness.Shown("Close Alerts Button"));
		}

		[Fact]
		public void P5_EachNoticeShowsOnceThenItsPrefIsStored()
		{
			// Removing the stored pref makes the notice due again.
			backend.store.users["u1001"].prefs.Remove("phoneAppAware");
			Harness.ToCylaNex(backend);
			Harness.Until(() => Harness.Shown("Dialog Button 0"));
			Click("Dialog Button 1");
			Harness.Until(() => backend.store.users["u1001"].prefs.ContainsKey("phoneAppAware"));
			Assert.Equal("true", backend.store.users["u1001"].prefs["phoneAppAware"].ToString());

			Application.LoadLevel("CylaNex");
			// After a reload and three real seconds, the notice must not return, because its pref
			// is now stored.
			Harness.RealTime(3);
			Assert.False(Harness.Shown("Dialog Button 0"));
		}
	}
}
