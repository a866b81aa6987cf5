/*
 * Channels seen through the main scene: opening one from a title's details, creating channels from
 * a title, a similar title or a person, renaming, removing items, deleting, the privacy choice and
 * following. Each check is made on two sides, in the ScreenDump lines and in the backend's store,
 * which the Channel helper searches by uri. OpenHeistNight reaches channel c-0007 through the
 * "Night Vault" title on the "Award Winners" preset, and skips the scene setup when CylaNex is
 * already loaded, so that a test can call it after other steps.
 */
using System.Linq;
using EvleniaPlayer;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	/// <summary>Channels: a signed-in user views, builds, edits and follows them.</summary>
	public class ChannelTests : MainSceneTests
	{
		/// <summary>
		/// Returns null once the channel has been deleted on the server.
		/// </summary>
		EvleniaServer.Channel Channel(string uri) { return backend.store.channels.FirstOrDefault(c => c.uri == uri); }

		/// <summary>Makes a new channel of a details panel's titles with its list button, once the user's channels have arrived and enabled it.</summary>
		static void NewChannelFromList(string name)
		{
			// The button only works after it has been enabled, so waiting for it to be shown is
			// not enough.
			Harness.Until(() => Harness.Shown("List Button") && Drive.Find("List Button").GetComponent<EvleniaButton>().isButtonEnabled);
			Click("List Button");
			Drive.Type("New Channel Input", name);
			Click("Create Channel Button");
		}

		/// <summary>From "Night Vault" on the "Award Winners" row, the channel that contains it: Bob's own "Heist Night".</summary>
		void OpenHeistNight()
		{
			EvleniaPrefs.instance.lastSelectedPreset = "award-winners";
			if (Application.loadedLevelName != "CylaNex") Harness.ToCylaNex(backend);
			Harness.UntilRow("Film Rotor 0", "[Night Vault]");
			Drive.Click("Night Vault");
			Harness.Until(() => Shows("button  Item: Heist Night"));
			Drive.Click("Heist Night");
			// Waits for both the header and the followers section, so that the whole channel panel
			// has loaded.
			Harness.Until(() => Shows("label   Header Title: Heist Night") && Shows("label   Title: People Following This Channel"));
		}

		[Fact]
		public void C1_ChannelShowsItsTitlesOwnerAndFollowers()
		{
			OpenHeistNight();
			string[] screen = ScreenDump.Lines().ToArray();
			Assert.Contains(screen, l => l.StartsWith("button  Entity List Item - Long Road North:"));
			Assert.Contains(screen, l => l.StartsWith("button  Entity List Item - Paper Alibi:"));
			Assert.Contains("button  Edit Button: Edit", screen);
			Assert.Contains("button  Item: Ann", screen);
		}

		[Fact]
		public void C2_NewNameCreatesAChannelHoldingTheTitle_EmptyNameIsRefused()
		{
			EvleniaPrefs.instance.lastSelectedPreset = "award-winners";
			Harness.ToCylaNex(backend);
			Harness.UntilRow("Film Rotor 0", "[Night Vault]");
			Drive.Click("Night Vault");
			Harness.Until(() => Shows("label   Title: Cast and Crew"));
			// Half a second of real time for the panel's requests to be answered before its
			// buttons are used.
			Harness.RealTime(0.5);
			Click("Add To Channel Button");
			Click("Create Channel Button");
			// With an empty name, create is refused and the dialog stays open.
			Assert.True(Harness.Shown("Create Channel Button"));
			Drive.Type("New Channel Input", "Crime Time");
			System.IO.StringWriter log = new System.IO.StringWriter();
			// Debug output is captured so that any exception logged while the channel is made can
			// be caught.
			Debug.output = log;
			Click("Create Channel Button");
			Assert.False(Harness.Shown("Create Channel Button"));
			// The new channel must be owned by u1001 and hold only the tapped title.
			Harness.Until(() => backend.store.channels.Any(c => c.name == "Crime Time" && c.owner == "u1001" && c.items.SequenceEqual(new[] { "m-0001" })));
			Harness.Until(() => EngineHost.deviceLog.Any(l => l.Contains("showToast(Night Vault was added to Crime Time.)")));
			// Output is switched off again before the log is checked, so that later logging cannot
			// change it.
			Debug.output = System.IO.TextWriter.Null;
			// The person screen, never opened, has nothing to say of it.
			Assert.DoesNotContain("Exception", log.ToString());

			// A channel of a similar title's "more like this": its button goes to the channel, the title before keeps its own.
			Drive.Click("Paper Alibi");
			Harness.Until(() => Shows("label   Metadata: Crime, Comedy 2015 | 101 min"));
			NewChannelFromList("Alibis");
			// After creating a channel from a similar title, that panel's list button leads to the
			// channel.
			Harness.Until(() => Shows("button  List Button: Go To Channel"));
			Click("Back Button");
			Harness.Until(() => Shows("label   Header Title: Night Vault"));
			Harness.RealTime(0.5);
			// The previous title's button is unchanged.
			Assert.Contains("button  List Button: Add All To Channel", ScreenDump.Lines());

			// A person's mediagraphy: only the person's screen tells of it.
			Drive.Click("Alan Pace as Vincent Marsh");
			Harness.Until(() => Shows("label   Title: Mediagraphy"));
			NewChannelFromList("Pace");
			Harness.Until(() => EngineHost.deviceLog.Any(l => l.Contains("showToast(Mediagraphy was added to Pace.)")));
			// The toast names the mediagraphy, not the title that was open before it.
			Assert.DoesNotContain(EngineHost.deviceLog, l => l.Contains("Night Vault was added to Pace"));
		}

		[Fact]
		public void C3_RenameRemoveTitlesAndDeleteAfterConfirming()
		{
			OpenHeistNight();
			Click("Edit Button");
			// Five backspaces remove "Night", so the name becomes "Heist Days".
			Drive.Type("Title Input", "\b\b\b\b\bDays");
			Drive.Submit("Title Input");
			Harness.Until(() => Channel("c-0007").name == "Heist Days");

			Click("Edit Button");
			Click("Entity List Item - Long Road North");
			Click("Delete Selected Button");
			// Removing the second item leaves the first and the third, in their order.
			Harness.Until(() => Channel("c-0007").items.SequenceEqual(new[] { "m-0001", "m-0005" }));
			Harness.Until(() => !Harness.Shown("Entity List Item - Long Road North"));

			Click("Delete Channel Button");
			// Button 0 cancels the delete and Button 1 confirms it; after the delete, the screen
			// falls back to the title it came from.
			Click("Dialog Button 0");
			Assert.NotNull(Channel("c-0007"));
			Click("Delete Channel Button");
			Click("Dialog Button 1");
			Harness.Until(() => Channel("c-0007") == null);
			Harness.Until(() => Shows("label   Header Title: Night Vault"));
		}

		[Fact]
		public void D11_TitleEditorChangesTheHeader_BlankKeepsTheOldOne()
		{
			OpenHeistNight();
			Click("Edit Button");
			// Eleven backspaces clear the eleven characters of "Heist Night", so the submitted
			// title is blank.
			Drive.Type("Title Input", "\b\b\b\b\b\b\b\b\b\b\b");
			Drive.Submit("Title Input");
			Assert.True(Shows("label   Header Title: Heist Night"));
			Click("Edit Button");
			Click("Edit Button");
			Drive.Type("Title Input", "\b\b\b\b\bDays");
			Drive.Submit("Title Input");
			Assert.True(Shows("label   Header Title: Heist Days"));
			// A submitted, non-blank title also closes the editor.
			Assert.False(Harness.Shown("Title Input"));
		}

		[Fact]
		public void C4_OneChannelThenAllChannelsThroughThePrivacyTransition()
		{
			// Removing the stored flag makes the privacy dialog come up when the scene starts.
			backend.store.users["u1001"].prefs.Remove("privacyAware");
			EvleniaPrefs.instance.lastSelectedPreset = "award-winners";
			Harness.ToCylaNex(backend);
			Harness.Until(() => Shows("button  Dialog Button 1: Everyone"));
			Click("Dialog Button 1");
			Harness.Until(() => Shows("label   Dialog Message: Who can see your channels?"));
			Click("Dialog Button 0");
			// Answering with Button 0 to the second question makes the channel private while the
			// user stays public, and the flag is saved as "true".
			Harness.Until(() => !Channel("c-0007").is_public);
			Assert.True(backend.store.users["u1001"].is_public);
			Assert.Equal("true", backend.store.users["u1001"].prefs["privacyAware"].ToString());

			OpenHeistNight();
			Click("Public Button");
			// The public toggle changes only the visibility; the name stays as it was.
			Harness.Until(() => Channel("c-0007").is_public);
			Assert.Equal("Heist Night", Channel("c-0007").name);
		}

		[Fact]
		public void C5_FollowAndUnfollow()
		{
			Harness.ToCylaNex(backend);
			Harness.UntilRow("Film Rotor 0", "(Action Movies");
			Search("laugh", "[Laugh Track]");
			Drive.Click("Laugh Track");
			Harness.Until(() => Shows("button  Item: Feel Good"));
			Drive.Click("Feel Good");
			Harness.Until(() => Shows("button  Follow Button: Follow") && Shows("button  Author Button: Ann"));
			Click("Follow Button");
			Harness.Until(() => Shows("button  Item: Bob") && Shows("button  Follow Button: Following"));
			// Follows are kept on the server as (user, channel) pairs.
			Assert.Contains(("u1001", "c-0008"), backend.store.channelFollows);
			Click("Follow Button");
			Harness.Until(() => Shows("button  Follow Button: Follow"));
			Assert.DoesNotContain(("u1001", "c-0008"), backend.store.channelFollows);
		}

		[Fact]
		public void B10_RowLabelAndRowTitleOpenTheirChannel()
		{
			// On the channels preset each row is a channel, so both its label and its title lead
			// to it.
			EvleniaPrefs.instance.lastSelectedPreset = "channels";
			Harness.ToCylaNex(backend);
			Harness.UntilRow("Film Rotor 0", "(Heist Night: Best heists)");
			Click("View Channel Button");
			Harness.Until(() => Shows("label   Header Title: Heist Night"));
			Click("Close Button");
			Click("Channel Button");
			Harness.Until(() => Shows("label   Header Title: Heist Night"));
		}
	}
}
