/*
 * Calls the app's API request classes directly, with no scene driven, against a local backend that
 * each test object starts, and checks the reply or error code each request ends with. The
 * constructor starts the backend before booting the DEV build, because the boot writes the
 * backend's host and port into the prefs that every request uses. Each request is set up with init
 * (or login), started with run, and then read through Reply. A null reply means the request
 * failed, and its errorCode tells why.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Evlenia.Tests
{
	/// <summary>The rules the jobs rest on, through the API classes as the models call them.</summary>
	public class ApiTests : IDisposable
	{
		/// <summary>
		/// Stopped in Dispose; StatusCodes also stops it partway through, to leave no server
		/// answering.
		/// </summary>
		readonly EvleniaServer.Backend backend;

		public ApiTests()
		{
			backend = EvleniaServer.Backend.Start();
			Harness.Boot(Build.BuildTypes.DEV, backend);
		}

		public void Dispose() { backend.Stop(); }

		/// <summary>
		/// Runs frames until the request either queues a reply or sets an error code, and returns
		/// the reply, or null when only the error came.
		/// </summary>
		static List<string> Reply(EvleniaApiBase api)
		{
			List<string> reply = null;
			// Dequeue is tried before errorCode is checked, so a queued reply wins even when an
			// error is also set. Until fails the test after ten seconds.
			Harness.Until(() => (reply = api.Dequeue()) != null || api.errorCode != EvleniaErrorCodes.NoError);
			return reply;
		}

		[Fact]
		public void SignIn_WithoutTokenIsAnError_GoodOneIsQueued()
		{
			EvleniaAuth wrong = new EvleniaAuth();
			wrong.login("bob@mail.example", "not-his");
			Assert.Null(Reply(wrong));
			Assert.Equal(EvleniaErrorCodes.NotHandled, wrong.errorCode);

			EvleniaAuth right = new EvleniaAuth();
			right.login("bob@mail.example", "heist123");
			Assert.Contains("authToken", Reply(right)[0]);
			Assert.Equal(EvleniaErrorCodes.NoError, right.errorCode);
		}

		[Fact]
		public void StatusCodes_403IsForbidden_NoServerIsNoInternet()
		{
			EvleniaApiLanreniaProfile profile = new EvleniaApiLanreniaProfile();
			// No sign-in has stored a token, so this request is refused with a 403.
			profile.init("me");
			profile.run();
			Assert.Null(Reply(profile));
			Assert.Equal(EvleniaErrorCodes.Forbidden, profile.errorCode);

			// With nothing listening, the failure maps to NoInternetConnection rather than to a
			// status code.
			backend.Stop();
			EvleniaApiFilter filter = new EvleniaApiFilter();
			filter.run();
			Assert.Null(Reply(filter));
			Assert.Equal(EvleniaErrorCodes.NoInternetConnection, filter.errorCode);
		}

		[Fact]
		public void ChannelUpsert_ByExistingNameAddsToThatChannel()
		{
			// Stores the token in the prefs, which the following requests carry.
			Harness.SignIn("bob@mail.example", "heist123");
			EvleniaApiChannelUpsert upsert = new EvleniaApiChannelUpsert();
			upsert.init("me", "Heist Night", new[] { "m-0006" });
			upsert.run();
			Assert.NotNull(Reply(upsert));

			EvleniaApiChannelByUser mine = new EvleniaApiChannelByUser();
			mine.init("me");
			mine.run();
			ChannelDataNS.ChannelDataListing listing = JsonFx.Json.JsonReader.Deserialize<ChannelDataNS.ChannelDataListing>(Reply(mine)[0]);
			ChannelDataNS.ChannelData first = listing.data[0];
			Assert.Single(listing.data);
			Assert.Equal("Heist Night", first.name);
			// The three titles already in the channel come first, and the upserted one is appended
			// at the end.
			Assert.Equal(new[] { "m-0001", "m-0002", "m-0005", "m-0006" }, first.items.Select(i => i.uri));
		}

		[Fact]
		public void Follow_ShowsInFollowersList()
		{
			Harness.SignIn("cara@mail.example", "drama777");
			EvleniaApiFollowLanrenia follow = new EvleniaApiFollowLanrenia();
			follow.init("u1002");
			follow.run();
			Assert.NotNull(Reply(follow));

			EvleniaApiLanreniaFollower followers = new EvleniaApiLanreniaFollower();
			followers.init("u1002");
			followers.run();
			LanreniaProfile.LanreniaFollowData data = JsonFx.Json.JsonReader.Deserialize<LanreniaProfile.LanreniaFollowData>(Reply(followers)[0]);
			// The signed-in user must now appear among the followers of u1002.
			Assert.Contains(data.data, f => f.users_uri == "u1003" && f.screen_name == "Cara");
		}
	}
}
