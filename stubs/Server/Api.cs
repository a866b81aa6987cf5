// Replacement for the app's backend: every endpoint of the client's contract (shared/analysis/api.md),
// an ASP.NET Core minimal API bound to 127.0.0.1. Errors go in status.code of a 200 reply; a route
// that needs the caller answers {"status":{"code":403}} when the authToken cookie is missing or unknown.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace EvleniaServer
{
	/// <summary>
	/// Start builds a Store from the seed file, maps the routes in Map and starts Kestrel. It then
	/// reads the bound address back, so a port of 0 resolves to the real one. Do wraps most
	/// handlers, so the caller lookup and every store read or write for such a request happen under
	/// store.sync, one at a time. Handlers return anonymous objects that Json serializes. The
	/// groups a preset result builds are kept in store.groups under fresh ids, and the view entity
	/// route pages through them later.
	/// </summary>
	public class Backend
	{
		public readonly Store store;
		public readonly WebApplication app;
		/// <summary>host:port the server listens on.</summary>
		public string HostAndPort { get; private set; }

		static readonly JsonSerializerOptions json = new JsonSerializerOptions();
		static readonly object OK = new { code = 200, message = "OK" };

		/// <summary>Starts on 127.0.0.1 at the port (0: a free one), seeded from the data file.</summary>
		public static Backend Start(int port = 0, string seedPath = null)
		{
			// The handlers read request bodies synchronously and the app's requests wait on worker
			// threads: enough pool threads keep a reply from waiting on the pool's slow growth.
			System.Threading.ThreadPool.SetMinThreads(64, 64);
			Backend b = new Backend(port, seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
			b.app.StartAsync().GetAwaiter().GetResult();
			string address = b.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			b.HostAndPort = new Uri(address).Authority;
			return b;
		}

		public void Stop() { app.StopAsync().GetAwaiter().GetResult(); }

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			Backend b = Start(port, args.Length > 1 ? args[1] : null);
			Console.WriteLine("Backend listening on http://" + b.HostAndPort);
			b.app.WaitForShutdownAsync().GetAwaiter().GetResult();
		}

		Backend(int port, string seedPath)
		{
			store = new Store(seedPath);
			WebApplicationBuilder builder = WebApplication.CreateBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls("http://127.0.0.1:" + port);
			app = builder.Build();
			Map();
		}

		// ---- helpers ----

		static IResult Json(object o) { return Results.Text(JsonSerializer.Serialize(o, json), "application/json"); }
		static object Status(int code, string message) { return new { status = new { code, message } }; }
		static string Host(HttpContext ctx) { return "http://" + ctx.Request.Host; }
		static JsonNode Body(HttpContext ctx) { return JsonNode.Parse(new StreamReader(ctx.Request.Body).ReadToEndAsync().GetAwaiter().GetResult()) ?? new JsonObject(); }
		static string Str(JsonNode n, string key) { JsonNode v = n[key]; return v == null ? null : v.ToString(); }

		User Caller(HttpContext ctx)
		{
			string token = ctx.Request.Cookies["authToken"];
			User u;
			return token != null && store.tokens.TryGetValue(token, out u) ? u : null;
		}

		/// <summary>"me" is the caller; anything else a users_uri.</summary>
		User Resolve(string u, User caller)
		{
			User found;
			return u == "me" ? caller : store.users.TryGetValue(u, out found) ? found : null;
		}

		delegate object Handler(HttpContext ctx, User caller);

		/// <summary>Runs a handler under the store's lock; needsCaller answers 403 without a known token.</summary>
		Delegate Do(bool needsCaller, Handler handler)
		{
			return (Func<HttpContext, IResult>)(ctx =>
			{
				lock (store.sync)
				{
					User caller = Caller(ctx);
					if (needsCaller && caller == null) return Json(Status(403, "Forbidden"));
					return Json(handler(ctx, caller));
				}
			});
		}

		static string CategoryName(int id)
		{
			switch (id) { case 1: return "movie"; case 4: return "tv"; case 6: return "participant"; case 7: return "channel"; case 8: return "lanrenia"; default: return "unknown"; }
		}

		static object Category(int id) { return new { id, name = CategoryName(id) }; }
		static string Image(HttpContext ctx, string uri, string kind) { return Host(ctx) + "/img/" + uri + "/" + kind + ".png"; }
		static string Picture(HttpContext ctx, User u) { return Host(ctx) + "/img/users/" + u.uri + ".png?size=m"; }
		static object Rating(string id) { int i = Array.IndexOf(Store.RatingIds, id); return new { id, name = Store.RatingNames[i] }; }

		object Lanrenia(HttpContext ctx, User u, User caller)
		{
			return new
			{
				users_uri = u.uri, screen_name = u.screen_name, about_me = u.about_me, picture = Picture(ctx, u),
				type = u.type, is_public = u.is_public, fb_id = u.fb_id, email = u == caller ? u.email : null,
				similarity = caller == null || caller == u ? 0f : Similarity(caller, u)
			};
		}

		object FollowData(HttpContext ctx, User u)
		{
			return new { users_uri = u.uri, screen_name = u.screen_name, name = u.screen_name, picture = Picture(ctx, u), is_public = u.is_public, type = "lanrenia" };
		}

		/// <summary>How close their ratings of the titles both rated are, 0 to 1; 0 with none in common.</summary>
		float Similarity(User a, User b)
		{
			var common = store.ratings.Where(r => r.Key.Item1 == a.uri && store.ratings.ContainsKey((b.uri, r.Key.Item2))).ToList();
			if (common.Count == 0) return 0f;
			return 1f - (float)common.Average(r => Math.Abs(Array.IndexOf(Store.RatingIds, r.Value) - Array.IndexOf(Store.RatingIds, store.ratings[(b.uri, r.Key.Item2)]))) / 5f;
		}

		/// <summary>One rotor slide: a title, a person, a channel or a user.</summary>
		object EntityData(HttpContext ctx, string uri, User caller)
		{
			User u;
			if (store.users.TryGetValue(uri, out u))
				return new { uri, users_uri = uri, name = u.screen_name, category = Category(8), image_medium = Picture(ctx, u),
					similarity = caller == null ? null : Similarity(caller, u).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), flag_index = (string)null };
			Channel c = store.channels.FirstOrDefault(x => x.uri == uri);
			if (c != null)
				return new { uri, users_uri = c.owner, name = c.name, category = Category(7), image_medium = ChannelImage(ctx, c, "medium") };
			Title t = store.entities[uri];
			return new { uri, users_uri = (string)null, name = t.name, category = Category(t.category), image_medium = Image(ctx, uri, "medium"),
				flag_index = (string)null, similarity = (string)null, self = new { href = Host(ctx) + "/api/view/" + uri + "/detail" } };
		}

		string ChannelImage(HttpContext ctx, Channel c, string kind)
		{
			return c.items.Count > 0 ? Image(ctx, c.items[0], kind) : Host(ctx) + "/img/channels/" + c.uri + "/" + kind + ".png";
		}

		object ChannelData(HttpContext ctx, Channel c)
		{
			User owner = store.users[c.owner];
			return new
			{
				channel_uri = c.uri, name = c.name, description = c.description, is_public = c.is_public, users_uri = c.owner, type = "channel",
				image_large = ChannelImage(ctx, c, "large"), image_medium = ChannelImage(ctx, c, "medium"), image_detail_hd = ChannelImage(ctx, c, "hd"),
				created = c.created.ToString("s"), modified = c.modified.ToString("s"), version = 1,
				owner = new { users_uri = owner.uri, screen_name = owner.screen_name, picture = Picture(ctx, owner), is_public = owner.is_public },
				items = c.items.Select(i => new { uri = i }).ToArray(),
				self = new { share = Host(ctx) + "/api/record/share/" + c.uri, www = Host(ctx) + "/channel/" + c.uri, href = Host(ctx) + "/api/user/" + c.owner }
			};
		}

		bool Visible(Channel c, User caller) { return c.is_public || (caller != null && c.owner == caller.uri); }

		object ServiceAction(HttpContext ctx, string uri, string service)
		{
			Service s = store.seed.services.First(x => x.id == service);
			string url = Host(ctx) + "/watch/" + s.provider + "/" + uri;
			string scheme = s.provider.ToLowerInvariant();
			return new
			{
				service_filter_id = s.id, provider = s.provider, name = s.name, action_name = (service.EndsWith(":rent") ? "Rent on " : service.EndsWith(":buy") ? "Buy on " : "Watch on ") + s.provider,
				action_id = 11, url, url_app = new { scheme, href = scheme + "://title/" + uri, app_store = Host(ctx) + "/store/" + scheme, www = url, player = (string)null },
				self = new { href = Host(ctx) + "/api/record/action/" + uri + "/" + s.id.Replace(':', '-') }
			};
		}

		// ---- routes ----

		void Map()
		{
			// B1-B5: sign in, sign up, screen name check, password, device
			app.MapPost("/api/authorization/signin", Do(false, (ctx, caller) =>
			{
				JsonNode b = Body(ctx);
				string email = Str(b, "email"), password = Str(b, "password");
				User u = store.users.Values.FirstOrDefault(x => string.Equals(x.email, email, StringComparison.OrdinalIgnoreCase) && x.password == password);
				if (u == null) return Status(401, "Wrong email or password");
				return new { status = OK, data = new[] { new { users_id = u.id, authToken = store.NewToken(u) } } };
			}));
			app.MapPost("/api/authorization/signup", Do(false, (ctx, caller) =>
			{
				JsonNode b = Body(ctx);
				string email = Str(b, "email") ?? "", password = Str(b, "password") ?? "", name = Str(b, "screen_name") ?? "";
				string problem = !email.Contains("@") ? "Please enter a valid email address"
					: store.users.Values.Any(x => string.Equals(x.email, email, StringComparison.OrdinalIgnoreCase)) ? "Email already in use"
					: password.Length < 6 ? "Password too short"
					: name.Length < 2 || ScreenNameTaken(name, null) ? "That screen name is taken" : null;
				if (problem != null) return new { status = new { code = 409, message = problem }, message = problem };
				User u = new User { uri = store.NewId("u-"), email = email, password = password, screen_name = name };
				u.id = 2000 + store.users.Count;
				store.users[u.uri] = u;
				return new { status = OK, data = new { users_id = u.id, authToken = store.NewToken(u) } };
			}));
			// Facebook sign-in: the device's access token "facebook:<account>" names the Facebook account;
			// an account no user has yet is linked to the signed-in caller, or else becomes a new user.
			app.MapPost("/api/authorization/facebook", Do(false, (ctx, caller) =>
			{
				string token = Str(Body(ctx), "access_token") ?? "";
				if (!token.StartsWith("facebook:") || token.Length == "facebook:".Length) return Status(401, "Facebook did not accept the token");
				string account = token.Substring("facebook:".Length);
				User u = store.users.Values.FirstOrDefault(x => x.fb_id == account);
				if (u == null && caller != null) (u = caller).fb_id = account;
				if (u == null)
				{
					u = new User { uri = store.NewId("u-"), fb_id = account, screen_name = account, id = 2000 + store.users.Count };
					store.users[u.uri] = u;
				}
				u.facebookCode = 4;
				return new { status = OK, data = new { users_id = u.id, authToken = store.NewToken(u) } };
			}));
			app.MapPost("/api/authorization/checkscreenname", Do(false, (ctx, caller) =>
			{
				string name = Str(Body(ctx), "screen_name") ?? "";
				bool taken = ScreenNameTaken(name, caller);
				return new { status = OK, data = new { screen_name = name, is_available = !taken, reason = taken ? "That screen name is taken" : "" } };
			}));
			app.MapPost("/api/authorization/passwd", Do(true, (ctx, caller) =>
			{
				JsonNode b = Body(ctx);
				if (Str(b, "old") != caller.password) return Status(401, "Wrong password");
				if ((Str(b, "new") ?? "").Length < 6) return Status(400, "Password too short");
				caller.password = Str(b, "new");
				return new { status = OK, data = Lanrenia(ctx, caller, caller) };
			}));
			app.MapPost("/api/user/me/device/register", Do(true, (ctx, caller) =>
			{
				store.devices[caller.uri] = Str(Body(ctx), "deviceId");
				return new { status = OK };
			}));

			// C1-C5: filters, presets, groups, group entities, search
			app.MapGet("/api/filter", Do(false, (ctx, caller) => new { status = OK, data = Filters(ctx, caller) }));
			app.MapGet("/api/preset", Do(false, (ctx, caller) => new { status = OK, data = new[] { new { id = "main", name = "Main", style = "", items = Presets } } }));
			app.MapPost("/api/preset/{preset}/result", Do(true, (ctx, caller) => Groups(ctx, caller, (string)ctx.Request.RouteValues["preset"], Body(ctx))));
			app.MapGet("/api/view/{preset}/entity/{group}", Do(false, (ctx, caller) =>
			{
				List<string> list;
				if (!store.groups.TryGetValue((string)ctx.Request.RouteValues["group"], out list)) list = new List<string>();
				int offset = int.Parse(ctx.Request.Query["item_offset"].FirstOrDefault() ?? "0");
				int limit = int.Parse(ctx.Request.Query["item_limit"].FirstOrDefault() ?? "20");
				return new { status = OK, data = list.Skip(offset).Take(limit).Select(uri => EntityData(ctx, uri, caller)).ToArray() };
			}));

			// D1-D4: detail, actions, seasons, episodes
			app.MapGet("/api/view/{uri}/detail", Do(false, (ctx, caller) =>
			{
				Title t;
				if (!store.entities.TryGetValue((string)ctx.Request.RouteValues["uri"], out t)) return Status(404, "Not found");
				return new { status = OK, data = Detail(ctx, t, caller) };
			}));
			app.MapGet("/api/view/{uri}/action", Do(false, (ctx, caller) =>
			{
				Title t;
				if (!store.entities.TryGetValue((string)ctx.Request.RouteValues["uri"], out t)) return Status(404, "Not found");
				return new { status = OK, data = t.services.Select(s => ServiceAction(ctx, t.uri, s)).ToArray() };
			}));
			app.MapGet("/api/view/{uri}/season", Do(false, (ctx, caller) =>
			{
				Title t;
				if (!store.entities.TryGetValue((string)ctx.Request.RouteValues["uri"], out t)) return Status(404, "Not found");
				string sequence = ctx.Request.Query["sequence"].FirstOrDefault();
				if (sequence == null) return new { status = OK, data = t.seasons.Select(s => TvData(ctx, t, s, false)).ToArray() };
				Season season = t.seasons.FirstOrDefault(s => s.sequence.ToString() == sequence);
				return season == null ? Status(404, "No such season") : new { status = OK, data = TvData(ctx, t, season, true) };
			}));

			// G1-G2: ratings and wishlist
			app.MapPost("/api/user/me/entity", Do(true, (ctx, caller) =>
			{
				JsonNode b = Body(ctx);
				string uri = Str(b, "uri"), label = Str(b, "tag_label");
				if (uri == null || !store.entities.ContainsKey(uri)) return Status(404, "Not found");
				if (label == "Wishlist") store.wishlist.Add((caller.uri, uri));
				else if (label == "not_rated") store.ratings.Remove((caller.uri, uri));
				else if (Array.IndexOf(Store.RatingIds, label) > 0) store.ratings[(caller.uri, uri)] = label;
				else return Status(400, "Unknown tag");
				return new { status = OK };
			}));
			app.MapGet("/api/user/me/entity/{uri}/tag/delete", Do(true, (ctx, caller) =>
			{
				store.wishlist.Remove((caller.uri, (string)ctx.Request.RouteValues["uri"]));
				return new { status = OK };
			}));

			// F1-F12: profiles, favourite genres, rated titles, follows, similar users, profile updates
			app.MapGet("/api/user/{u}", Do(true, (ctx, caller) =>
			{
				User u = Resolve((string)ctx.Request.RouteValues["u"], caller);
				return u == null ? Status(404, "No such user") : new { status = OK, data = Lanrenia(ctx, u, caller) };
			}));
			app.MapPost("/api/user/me", Do(true, (ctx, caller) =>
			{
				JsonNode b = Body(ctx);
				if (b["screen_name"] != null)
				{
					string name = Str(b, "screen_name").Trim();
					if (name.Length < 2 || ScreenNameTaken(name, caller)) return Status(409, "That screen name is taken");
					caller.screen_name = name;
				}
				if (b["about_me"] != null) caller.about_me = Str(b, "about_me");
				if (b["is_public"] != null) caller.is_public = b["is_public"].GetValue<bool>();
				return new { status = OK, data = Lanrenia(ctx, caller, caller) };
			}));
			app.MapGet("/api/user/{u}/favorite/genre", Do(true, (ctx, caller) =>
			{
				User u = Resolve((string)ctx.Request.RouteValues["u"], caller);
				if (u == null) return Status(404, "No such user");
				List<string> genres = store.ratings.Where(r => r.Key.Item1 == u.uri).SelectMany(r => store.entities[r.Key.Item2].genres)
					.GroupBy(g => g).OrderByDescending(g => g.Count()).ThenBy(g => store.GenreOrder(g.Key)).Select(g => g.Key).ToList();
				if (genres.Count == 0) genres = store.seed.genres.Select(g => g.id).ToList();
				return new { status = OK, data = genres.Select(g => new { id = g, name = store.seed.genres.First(x => x.id == g).name }).ToArray() };
			}));
			app.MapGet("/api/user/{u}/entity/genre/{genre}/{cat?}", Do(true, (ctx, caller) =>
				RatedBy(ctx, caller, t => t.genres.Contains((string)ctx.Request.RouteValues["genre"]), r => true)));
			app.MapGet("/api/user/{u}/entity/{rating}/{cat?}", Do(true, (ctx, caller) =>
				RatedBy(ctx, caller, t => true, r => r == (string)ctx.Request.RouteValues["rating"])));
			app.MapGet("/api/user/{u}/follower", Do(true, (ctx, caller) =>
			{
				User u = Resolve((string)ctx.Request.RouteValues["u"], caller);
				if (u == null) return Status(404, "No such user");
				return new { status = OK, data = store.follows.Where(f => f.Item2 == u.uri).Select(f => FollowData(ctx, store.users[f.Item1])).ToArray() };
			}));
			app.MapGet("/api/user/{u}/following", Do(true, (ctx, caller) =>
			{
				User u = Resolve((string)ctx.Request.RouteValues["u"], caller);
				if (u == null) return Status(404, "No such user");
				return new { status = OK, data = store.follows.Where(f => f.Item1 == u.uri).Select(f => FollowData(ctx, store.users[f.Item2])).ToArray() };
			}));
			app.MapPost("/api/user/me/following", Do(true, (ctx, caller) =>
			{
				User target = Resolve(Str(Body(ctx), "follow_id") ?? "", caller);
				if (target == null || target == caller) return Status(404, "No such user");
				if (store.follows.Add((caller.uri, target.uri)))
					store.alerts.Add(new Alert { recipient = target.uri, alert_type = 2, object_uri = caller.uri, subjects = { caller.uri }, created = DateTime.Now });
				return new { status = OK, data = Lanrenia(ctx, target, caller) };
			}));
			app.MapDelete("/api/user/me/following/{u}", Do(true, (ctx, caller) =>
			{
				User target = Resolve((string)ctx.Request.RouteValues["u"], caller);
				if (target == null) return Status(404, "No such user");
				store.follows.Remove((caller.uri, target.uri));
				return new { status = OK, data = Lanrenia(ctx, target, caller) };
			}));
			app.MapGet("/api/user/{u}/similarusers", Do(true, (ctx, caller) =>
			{
				User u = Resolve((string)ctx.Request.RouteValues["u"], caller);
				if (u == null) return Status(404, "No such user");
				return new { status = OK, data = store.users.Values.Where(x => x != u && Similarity(u, x) > 0f)
					.OrderByDescending(x => Similarity(u, x)).Select(x => Lanrenia(ctx, x, u)).ToArray() };
			}));

			// E1-E12: channels
			app.MapGet("/api/user/{u}/channel", Do(true, (ctx, caller) =>
			{
				User u = Resolve((string)ctx.Request.RouteValues["u"], caller);
				if (u == null) return Status(404, "No such user");
				return new { status = OK, data = store.channels.Where(c => c.owner == u.uri && Visible(c, caller))
					.OrderByDescending(c => c.modified).Select(c => ChannelData(ctx, c)).ToArray() };
			}));
			app.MapPost("/api/user/me/channel/all", Do(true, (ctx, caller) =>
			{
				bool isPublic = Body(ctx)["is_public"].GetValue<bool>();
				foreach (Channel c in store.channels.Where(c => c.owner == caller.uri)) c.is_public = isPublic;
				return new { status = OK };
			}));
			app.MapPost("/api/user/{u}/channel", Do(true, (ctx, caller) =>
			{
				JsonNode b = Body(ctx);
				string channelUri = Str(b, "channel_uri");
				if (channelUri != null)
				{
					Channel c = store.channels.FirstOrDefault(x => x.uri == channelUri && x.owner == caller.uri);
					if (c == null) return Status(404, "No such channel");
					c.name = Str(b, "name") ?? c.name;
					c.description = Str(b, "description");
					if (b["is_public"] != null) c.is_public = b["is_public"].GetValue<bool>();
					c.modified = DateTime.Now;
					return new { status = OK, data = new { id = c.uri, is_public = c.is_public } };
				}
				string name = Str(b, "name");
				if (string.IsNullOrEmpty(name)) return Status(400, "A channel needs a name");
				Channel channel = store.channels.FirstOrDefault(x => x.owner == caller.uri && x.name == name);
				if (channel == null)
				{
					channel = new Channel { uri = store.NewId("c-"), owner = caller.uri, name = name, description = Str(b, "description"), is_public = caller.is_public, created = DateTime.Now };
					store.channels.Add(channel);
				}
				foreach (JsonNode item in b["items"] as JsonArray ?? new JsonArray())
				{
					string uri = Str(item, "uri");
					if (store.entities.ContainsKey(uri) && !channel.items.Contains(uri)) channel.items.Add(uri);
				}
				channel.modified = DateTime.Now;
				return new { status = OK, data = ChannelData(ctx, channel) };
			}));
			app.MapPost("/api/user/{u}/channel/{c}", Do(true, (ctx, caller) =>
			{
				Channel c = store.channels.FirstOrDefault(x => x.uri == (string)ctx.Request.RouteValues["c"] && x.owner == caller.uri);
				if (c == null) return Status(404, "No such channel");
				JsonNode b = Body(ctx);
				if (b["items"] is JsonArray) c.items = b["items"].AsArray().Select(i => Str(i, "uri")).Where(store.entities.ContainsKey).Distinct().ToList();
				else if (Str(b, "uri") != null && store.entities.ContainsKey(Str(b, "uri")) && !c.items.Contains(Str(b, "uri"))) c.items.Add(Str(b, "uri"));
				c.modified = DateTime.Now;
				return new { status = OK };
			}));
			app.MapDelete("/api/user/{u}/channel/{c}", Do(true, (ctx, caller) =>
			{
				Channel c = store.channels.FirstOrDefault(x => x.uri == (string)ctx.Request.RouteValues["c"] && x.owner == caller.uri);
				if (c == null) return Status(404, "No such channel");
				store.channels.Remove(c);
				store.channelFollows.RemoveWhere(f => f.Item2 == c.uri);
				return new { status = OK };
			}));
			app.MapGet("/api/channel/{c}", Do(true, (ctx, caller) =>
			{
				Channel c = store.channels.FirstOrDefault(x => x.uri == (string)ctx.Request.RouteValues["c"] && Visible(x, caller));
				if (c == null) return Status(404, "No such channel");
				int offset = int.Parse(ctx.Request.Query["item_offset"].FirstOrDefault() ?? "0");
				int limit = int.Parse(ctx.Request.Query["item_limit"].FirstOrDefault() ?? "1000");
				return new { status = OK, channel = ChannelData(ctx, c), data = c.items.Skip(offset).Take(limit).Select(i => EntityData(ctx, i, caller)).ToArray() };
			}));
			app.MapGet("/api/channel/{c}/follower", Do(true, (ctx, caller) =>
			{
				string c = (string)ctx.Request.RouteValues["c"];
				return new { status = OK, data = store.channelFollows.Where(f => f.Item2 == c).Select(f => store.users[f.Item1])
					.Select(u => new { users_uri = u.uri, name = u.screen_name, picture = Picture(ctx, u), channel_uri = c }).ToArray() };
			}));
			app.MapGet("/api/user/{u}/channel_following", Do(true, (ctx, caller) =>
			{
				User u = Resolve((string)ctx.Request.RouteValues["u"], caller);
				if (u == null) return Status(404, "No such user");
				return new { status = OK, data = store.channels.Where(c => store.channelFollows.Contains((u.uri, c.uri))).Select(c => ChannelData(ctx, c)).ToArray() };
			}));
			app.MapPost("/api/user/me/channel_following", Do(true, (ctx, caller) =>
			{
				string id = Str(Body(ctx), "follow_id");
				Channel c = store.channels.FirstOrDefault(x => x.uri == id && Visible(x, caller));
				if (c == null) return Status(404, "No such channel");
				if (store.channelFollows.Add((caller.uri, c.uri)) && c.owner != caller.uri)
				{
					Alert a = store.alerts.FirstOrDefault(x => x.recipient == c.owner && x.alert_type == 4 && x.object_uri == c.uri);
					if (a == null) store.alerts.Add(a = new Alert { recipient = c.owner, alert_type = 4, object_uri = c.uri });
					a.subjects.Add(caller.uri);
					a.published = 0;
					a.created = DateTime.Now;
				}
				return new { status = OK, data = new object[0] };
			}));
			app.MapDelete("/api/user/me/channel_following/{c}", Do(true, (ctx, caller) =>
			{
				store.channelFollows.Remove((caller.uri, (string)ctx.Request.RouteValues["c"]));
				return new { status = OK, data = new object[0] };
			}));

			// H1-H3: alerts
			app.MapGet("/api/user/{u}/get_all_alerts", Do(true, (ctx, caller) => new
			{
				status = OK,
				data = store.alerts.Where(a => a.recipient == caller.uri).OrderByDescending(a => a.created).Select(a => AlertData(ctx, a)).ToList()
			}));
			app.MapGet("/api/user/me/mark_alerts_seen", Do(true, (ctx, caller) =>
			{
				foreach (Alert a in store.alerts.Where(a => a.recipient == caller.uri && a.published == 0)) a.published = 1;
				return new { status = OK };
			}));
			app.MapPost("/api/user/me/acknowledge_alert", Do(true, (ctx, caller) =>
			{
				JsonNode b = Body(ctx);
				foreach (Alert a in store.alerts.Where(a => a.recipient == caller.uri && a.object_uri == Str(b, "alert_uri") && a.alert_type.ToString() == Str(b, "alert_type")))
					a.published = 2;
				return new { status = OK };
			}));

			// I1-I2: prefs
			app.MapGet("/api/user/me/prefs", Do(true, (ctx, caller) => new { status = OK, data = caller.prefs }));
			app.MapPost("/api/user/me/prefs", Do(true, (ctx, caller) =>
			{
				foreach (KeyValuePair<string, JsonNode> p in Body(ctx).AsObject()) caller.prefs[p.Key] = p.Value == null ? null : p.Value.DeepClone();
				return new { status = OK };
			}));

			// J1-J5: services, status, unlinking, beacons; images
			app.MapGet("/api/servicefilter", Do(true, (ctx, caller) => new
			{
				status = OK, enabled = true,
				category_filters = new[] { new { id = "1", name = "Movies" }, new { id = "4", name = "TV" } },
				service_filters = store.seed.services.Select(s => new { s.id, s.name, s.provider, image = (string)null }).ToArray(),
				service_filter_presets = new[] { new ServicePreset { id = "all-services", name = "All Services", service_filters = store.seed.services.Select(s => s.id).ToList() } }
					.Concat(store.seed.servicePresets).Concat(new[] { new ServicePreset { id = "myservices", name = "My Services", service_filters = caller.myservices } }).ToArray()
			}));
			app.MapPost("/api/servicefilter/service_filter_preset", Do(true, (ctx, caller) =>
			{
				JsonNode b = Body(ctx);
				if (Str(b, "id") != "myservices") return Status(400, "Only myservices can be changed");
				caller.myservices = (b["service_filters"] as JsonArray ?? new JsonArray()).Select(s => s.ToString())
					.Where(s => store.seed.services.Any(x => x.id == s)).Distinct().ToList();
				return new { status = OK };
			}));
			app.MapGet("/api/status", Do(true, (ctx, caller) => new
			{
				status = OK,
				data = new
				{
					services = new
					{
						Facebook = new { code = caller.facebookCode, message = caller.facebookCode == 4 ? "linked" : "not linked" },
						Netflix = new { code = caller.netflixCode, message = caller.netflixCode == 4 ? "linked" : "not linked" }
					},
					cover_art_version = 0, service_images = Host(ctx) + "/img/services",
					alerts = store.alerts.Count(a => a.recipient == caller.uri && a.published < 2)
				}
			}));
			// Netflix's sign-in page begun for a member: its callback, with the Netflix user id, links the account.
			app.MapGet("/api/netflix/authorize", (HttpContext ctx) =>
			{
				User u;
				lock (store.sync)
					if (store.tokens.TryGetValue((string)ctx.Request.Query["authToken"], out u) && !string.IsNullOrEmpty(ctx.Request.Query["user_id"])) u.netflixCode = 4;
				return Results.Text("<html><body>Netflix</body></html>", "text/html");
			});
			app.MapGet("/api/{service}/delete", Do(true, (ctx, caller) =>
			{
				string service = (string)ctx.Request.RouteValues["service"];
				if (service == "facebook") caller.facebookCode = 0;
				else if (service == "netflix") caller.netflixCode = 0;
				else return Status(404, "No such service");
				return new { status = OK, code = 6, message = "unlinked" };
			}));
			app.MapGet("/api/record/{**path}", Do(false, (ctx, caller) =>
			{
				store.beacons.Add(ctx.Request.Path);
				return new { status = OK };
			}));
			app.MapGet("/img/{**path}", (HttpContext ctx) => Results.Bytes(MakePng(16, 24, ctx.Request.Path), "image/png"));

			// Netflix's queue API, which the app calls signed with OAuth: a title goes into the user's queue once.
			app.MapPost("/netflix/users/{user}/queues/{queue}", (HttpContext ctx) =>
			{
				// Only the "OAuth " prefix of the header is checked here; no signature is
				// verified, whereas an OAuth provider such as Netflix's API verifies the signature
				// of each signed request.
				if (!ctx.Request.Headers.Authorization.ToString().StartsWith("OAuth ")) return Results.StatusCode(401);
				string title = ctx.Request.Form["title_ref"];
				if (string.IsNullOrEmpty(title)) return Results.StatusCode(400);
				lock (store.sync)
				{
					string key = ctx.Request.RouteValues["user"] + "/" + ctx.Request.RouteValues["queue"];
					List<string> queue;
					if (!store.netflixQueues.TryGetValue(key, out queue)) store.netflixQueues[key] = queue = new List<string>();
					if (queue.Contains(title)) return Results.StatusCode(412);
					queue.Add(title);
				}
				return Results.Text("{\"status\": {\"status_code\": 201, \"message\": \"success\"}}", "application/json", null, 201);
			});
		}

		bool ScreenNameTaken(string name, User caller)
		{
			return store.users.Values.Any(u => u != caller && string.Equals(u.screen_name, name.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		object RatedBy(HttpContext ctx, User caller, Func<Title, bool> titleTest, Func<string, bool> ratingTest)
		{
			User u = Resolve((string)ctx.Request.RouteValues["u"], caller);
			if (u == null) return Status(404, "No such user");
			string cat = (string)ctx.Request.RouteValues["cat"];
			int category = cat == "movie" ? 1 : cat == "tv" ? 4 : cat == "participant" ? 6 : 0;
			return new
			{
				status = OK,
				data = store.ratings.Where(r => r.Key.Item1 == u.uri && ratingTest(r.Value)).Select(r => new { t = store.entities[r.Key.Item2], rating = r.Value })
					.Where(x => titleTest(x.t) && (category == 0 || x.t.category == category))
					.Select(x => new { uri = x.t.uri, name = x.t.name, image_medium = Image(ctx, x.t.uri, "medium"), category = Category(x.t.category), my_rating = Rating(x.rating) }).ToArray()
			};
		}

		object AlertData(HttpContext ctx, Alert a)
		{
			User u; Channel c; Title t;
			string name = null, image = null; int category = 0;
			if (store.users.TryGetValue(a.object_uri, out u)) { name = u.screen_name; image = Picture(ctx, u); category = 8; }
			else if ((c = store.channels.FirstOrDefault(x => x.uri == a.object_uri)) != null) { name = c.name; image = ChannelImage(ctx, c, "medium"); category = 7; }
			else if (store.entities.TryGetValue(a.object_uri, out t)) { name = t.name; image = Image(ctx, t.uri, "medium"); category = t.category; }
			return new
			{
				a.alert_type, created = a.created.ToString("s"), a.object_uri, object_name = name, object_image = image, object_category = category,
				a.published, users_uri = a.recipient,
				subjects = a.subjects.Select(s => new { name = store.users.ContainsKey(s) ? store.users[s].screen_name : store.seed.services.Where(x => x.id == s).Select(x => x.provider).FirstOrDefault() ?? s, uri = s }).ToArray()
			};
		}

		object TvData(HttpContext ctx, Title t, Season s, bool withEpisodes)
		{
			return new
			{
				name = "Season " + s.sequence, sequence = s.sequence, entity_uri = t.uri, season_uri = t.uri + "-s" + s.sequence,
				consumable_season_actions = t.services, consumable_episode_actions = t.services, action = new object[0],
				episode = withEpisodes ? s.episodes.Select((e, i) => new
				{
					name = e, sequence = i + 1, entity_uri = t.uri + "-s" + s.sequence + "e" + (i + 1), description = e + ", episode " + (i + 1) + " of season " + s.sequence,
					action = t.services.Select(svc => ServiceAction(ctx, t.uri + "-s" + s.sequence + "e" + (i + 1), svc)).ToArray()
				}).ToArray<object>() : new object[0],
				self = new { href = Host(ctx) + "/api/view/" + t.uri + "/season?sequence=" + s.sequence }
			};
		}

		object Reference(HttpContext ctx, Title t)
		{
			return new { uri = t.uri, name = t.name, category = Category(t.category), image_medium = Image(ctx, t.uri, "medium"), self = new { href = Host(ctx) + "/api/view/" + t.uri + "/detail" } };
		}

		object Detail(HttpContext ctx, Title t, User caller)
		{
			string myRating;
			if (caller == null || !store.ratings.TryGetValue((caller.uri, t.uri), out myRating)) myRating = null;
			List<KeyValuePair<(string, string), string>> all = store.ratings.Where(r => r.Key.Item2 == t.uri).ToList();
			string community = all.Count == 0 ? "not_rated" : all.GroupBy(r => r.Value).OrderByDescending(g => g.Count()).ThenByDescending(g => Array.IndexOf(Store.RatingIds, g.Key)).First().Key;
			bool person = t.category == 6;
			IEnumerable<Title> similar = person ? store.Filmography(t.uri)
				: store.Titles.Where(x => x != t && x.genres.Intersect(t.genres).Any()).Take(6);
			return new
			{
				uri = t.uri, name = t.name, category = Category(t.category),
				image_detail_hd = Image(ctx, t.uri, "hd"), image_medium = Image(ctx, t.uri, "medium"), image_large = Image(ctx, t.uri, "large"),
				genre = string.Join(" | ", t.genres.Select(g => store.seed.genres.First(x => x.id == g).name)),
				release_year = t.year, runtime = t.runtime, mpaarating = t.mpaa, description = t.description,
				my_rating = myRating == null ? null : Rating(myRating),
				tag = new { Wishlist = caller != null && store.wishlist.Contains((caller.uri, t.uri)) ? "Wishlist" : null },
				consumable_actions = t.services.Select(s => new { id = s, available = true, reason = (string)null }).ToArray(),
				trailers = person ? new object[0] : new object[] { new { thumbnail = Image(ctx, t.uri, "trailer"), url = Host(ctx) + "/video/" + t.uri + ".mp4", provider = "evlenia" } },
				popularity = new[] { new { id = "genre", name = "Genre", items = t.genres.Select(g => new { name = store.seed.genres.First(x => x.id == g).name,
					rank = 1 + store.Titles.Count(x => x.genres.Contains(g) && store.ratings.Count(r => r.Key.Item2 == x.uri) > all.Count), rank_delta = 0 }).ToArray() } },
				review = new[] { new { provider = "rottentomatoes.com", critic = new { score = all.Count == 0 ? -1 : (int)all.Average(r => Array.IndexOf(Store.RatingIds, r.Value) * 20), fresh = all.Count > 0, certified = false, rotten = false, count = all.Count } } },
				community_rating = Rating(community),
				public_ratings = all.Where(r => store.users[r.Key.Item1].is_public).Select(r => store.users[r.Key.Item1])
					.Select(u => new { users_uri = u.uri, screen_name = u.screen_name, picture = Picture(ctx, u), type = u.type, rating = Rating(store.ratings[(u.uri, t.uri)]), is_public = true }).ToArray(),
				cast_crew = person ? new object[0] : new object[] { new { id = "cast", name = "Cast", participant = t.cast.Select(c => store.entities[c.uri]).Select((p, i) => new
					{ uri = p.uri, name = p.name, character = new[] { t.cast[i].character }, image_medium = Image(ctx, p.uri, "medium"), self = new { href = Host(ctx) + "/api/view/" + p.uri + "/detail" } }).ToArray() } },
				similar = similar.Select(x => Reference(ctx, x)).ToArray(),
				channels = store.channels.Where(c => c.items.Contains(t.uri) && Visible(c, caller)).Select(c => new { channel_uri = c.uri, name = c.name, image_large = ChannelImage(ctx, c, "large") }).ToArray(),
				date_of_birth = t.date_of_birth, birth_name = t.birth_name, profession = t.profession, place_of_birth = t.place_of_birth,
				alternate_images = Enumerable.Range(1, t.photos).Select(i => new
				{
					image_detail = Image(ctx, t.uri, "photo" + i), image_small = Image(ctx, t.uri, "photo" + i + "s"), image_portrait = Image(ctx, t.uri, "photo" + i + "p"),
					caption = t.name + ", photo " + i, image_copyright_large = "Evlenia stills",
					related_entity = store.Filmography(t.uri).Skip(i - 1).Select(x => Reference(ctx, x)).FirstOrDefault()
				}).ToArray(),
				collaborators = person ? store.Filmography(t.uri).SelectMany(x => x.cast).Select(c => c.uri).Where(u => u != t.uri).Distinct()
					.Select(u => Reference(ctx, store.entities[u])).ToArray() : new object[0],
				self = new { share = Host(ctx) + "/api/record/share/" + t.uri, www = Host(ctx) + "/" + CategoryName(t.category) + "/" + t.uri, href = Host(ctx) + "/api/view/" + t.uri + "/detail" }
			};
		}

		// ---- browse ----

		static readonly object[] Presets =
		{
			new { id = "popular", name = "Popular", allow_filtering = true, children = new[] { new { id = "genre", type = "genre" } } },
			new { id = "friends", name = "Friends", allow_filtering = true, children = new[] { new { id = "friends", type = "friends" } } },
			new { id = "award-winners", name = "Award Winners", allow_filtering = true, children = new object[0] },
			new { id = "my-watchlist", name = "My Watchlist", allow_filtering = true, children = new object[0] },
			new { id = "my-ratings", name = "My Ratings", allow_filtering = true, children = new object[0] },
			new { id = "channels", name = "Channels", allow_filtering = false, children = new[] { new { id = "channels", type = "ticket" } } },
			new { id = "community", name = "Community", allow_filtering = false, children = new[] { new { id = "community", type = "ticket" } } },
			new { id = "search", name = "Search", allow_filtering = false, children = new object[0] },
		};

		object[] Filters(HttpContext ctx, User caller)
		{
			var friends = caller == null ? new object[0] : store.follows.Where(f => f.Item1 == caller.uri).Select(f => store.users[f.Item2]).OrderBy(u => u.uri)
				.Select(u => (object)new { id = u.uri, name = u.screen_name, image = Picture(ctx, u), count = 0, type = "friends" }).ToArray();
			return new object[]
			{
				new { id = "genre", name = "Popular", type = "genre", style = "", items = store.seed.genres.Select(g => new { g.id, g.name, count = store.Titles.Count(t => t.genres.Contains(g.id)), type = "genre" }).ToArray() },
				new { id = "friends", name = "Friends", type = "friends", style = "", items = friends },
				new { id = "channels", name = "Channels", type = "ticket", style = "", items = new[] { new { id = "channels-mine", name = "My Channels" }, new { id = "channels-following", name = "Following" } } },
				new { id = "community", name = "Community", type = "ticket", style = "", items = new[] { new { id = "community-following", name = "Following" },
					new { id = "community-fayvers-me", name = "Fayvers Like Me" }, new { id = "community-following-recommendation", name = "Suggested" }, new { id = "community-friends", name = "Friends" } } },
			};
		}

		object Groups(HttpContext ctx, User caller, string preset, JsonNode body)
		{
			JsonArray filters = body["filters"] as JsonArray;
			string ticket = filters != null && filters.Count > 0 && filters[0]["items"] is JsonArray && filters[0]["items"].AsArray().Count > 0 ? Str(filters[0]["items"][0], "id") ?? "" : "";
			bool myServices = (body["service_filters"] as JsonArray ?? new JsonArray()).Any(s => Str(s, "id") == "myservices" && s["enabled"] != null && s["enabled"].GetValue<bool>());
			List<int> categories = (body["category_filters"] as JsonArray)?.Select(c => c.GetValue<int>()).ToList();
			Func<IEnumerable<Title>, List<string>> titles = list => list
				.Where(t => (categories == null || categories.Contains(t.category)) && (!myServices || store.OnMyServices(caller, t))).Select(t => t.uri).ToList();

			List<(string name, string description, List<string> uris, string channel)> result = new List<(string, string, List<string>, string)>();
			switch (preset)
			{
				case "popular":
					Genre genre = store.seed.genres.FirstOrDefault(g => g.id == ticket);
					IEnumerable<Title> inGenre = store.Titles.Where(t => genre == null || t.genres.Contains(genre.id)).OrderByDescending(t => t.year);
					string label = genre == null ? "" : genre.name + " ";
					result.Add((label + "Movies", "Movies, newest first", titles(inGenre.Where(t => t.category == 1)), null));
					result.Add((label + "TV", "TV shows, newest first", titles(inGenre.Where(t => t.category == 4)), null));
					break;
				case "friends":
					User friend = Resolve(ticket, caller);
					if (friend != null)
						result.Add((friend.screen_name + "'s Favorites", "Rated by " + friend.screen_name, titles(store.ratings.Where(r => r.Key.Item1 == friend.uri)
							.OrderByDescending(r => Array.IndexOf(Store.RatingIds, r.Value)).Select(r => store.entities[r.Key.Item2])), null));
					break;
				case "award-winners":
					result.Add(("Award Winners", "Titles that won big", titles(store.Titles.Where(t => t.award)), null));
					break;
				case "my-watchlist":
					result.Add(("My Watchlist", "Titles to watch", titles(store.Titles.Where(t => store.wishlist.Contains((caller.uri, t.uri)))), null));
					break;
				case "my-ratings":
					for (int i = Store.RatingIds.Length - 1; i > 0; i--)
						result.Add((Store.RatingNames[i], "Titles I rated " + Store.RatingNames[i], titles(store.Titles.Where(t => store.ratings.TryGetValue((caller.uri, t.uri), out string r) && r == Store.RatingIds[i])), null));
					break;
				case "channels":
					foreach (Channel c in store.channels.Where(c => (ticket != "channels-following" && c.owner == caller.uri) || (ticket != "channels-mine" && store.channelFollows.Contains((caller.uri, c.uri)) && Visible(c, caller))))
						result.Add((c.name, c.description, c.items.ToList(), c.uri));
					break;
				case "community":
					// Friends: the caller's Facebook friends, the other users with a Facebook account, once Facebook is linked.
					IEnumerable<User> people = ticket == "community-friends" ? store.users.Values.Where(u => caller.facebookCode == 4 && u != caller && u.fb_id != null)
						: ticket == "community-fayvers-me" ? store.users.Values.Where(u => u != caller && Similarity(caller, u) > 0f).OrderByDescending(u => Similarity(caller, u))
						: ticket == "community-following-recommendation" ? store.users.Values.Where(u => u != caller && u.is_public && !store.follows.Contains((caller.uri, u.uri)))
						: store.users.Values.Where(u => store.follows.Contains((caller.uri, u.uri)));
					if (ticket != "community-friends" || people.Any())
						result.Add(("People", "Evlenia members", people.Select(u => u.uri).ToList(), null));
					break;
				case "search":
					// Only the groups with matches: no match at all is no groups.
					result.Add(("Titles", "Titles matching \"" + ticket + "\"", titles(store.Titles.Where(t => Matches(t.name, ticket))), null));
					result.Add(("People", "People matching \"" + ticket + "\"", store.seed.people.Where(p => Matches(p.name, ticket)).Select(p => p.uri).ToList(), null));
					result.RemoveAll(g => g.uris.Count == 0);
					break;
				default:
					return Status(404, "No such preset");
			}
			return new
			{
				status = OK,
				groups = result.Select((g, i) =>
				{
					string id = store.NewId("g");
					store.groups[id] = g.uris;
					return new { id, name = g.name, description = g.description, count = g.uris.Count, href = Host(ctx) + "/api/view/" + preset + "/entity/" + id, display = 1, position = i, subgroup = 0, channel_uri = g.channel };
				}).ToArray()
			};
		}

		static bool Matches(string name, string query)
		{
			return query.Trim().Length > 0 && name.IndexOf(query.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>A blank PNG, missing art, that carries the path it was asked under as its title (a tEXt chunk).</summary>
		static byte[] MakePng(int width, int height, string title)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = 0; y < height; y++) { z.WriteByte(0); z.Write(new byte[width * 3], 0, width * 3); }
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 2, 0, 0, 0 });
			Chunk(png, "tEXt", System.Text.Encoding.ASCII.GetBytes("Title\0" + title));
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
			Write32(s, (uint)data.Length);
			s.Write(head, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in head.Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Write32(s, crc ^ 0xFFFFFFFF);
		}

		static void Write32(Stream s, uint v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
	}
}
