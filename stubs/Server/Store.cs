// Replacement for the app's backend: its state, in memory, seeded from seed.json. Every answer of
// the API (Api.cs) is computed from this state; what one call writes, the next reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace EvleniaServer
{
	public class Service { public string id { get; set; } public string name { get; set; } public string provider { get; set; } }
	public class ServicePreset { public string id { get; set; } public string name { get; set; } public List<string> service_filters { get; set; } }
	public class Genre { public string id { get; set; } public string name { get; set; } }
	public class CastEntry { public string uri { get; set; } public string character { get; set; } }
	public class Season { public int sequence { get; set; } public List<string> episodes { get; set; } = new List<string>(); }

	public class User
	{
		public string uri { get; set; }
		public long id { get; set; }
		public string email { get; set; }
		public string password { get; set; }
		public string screen_name { get; set; }
		public string fb_id { get; set; }
		/// <summary>"facebook" for a Facebook friend who is not a member.</summary>
		public string type { get; set; } = "lanrenia";
		public string about_me { get; set; } = "";
		public bool is_public { get; set; } = true;
		public List<string> myservices { get; set; } = new List<string>();
		public Dictionary<string, JsonNode> prefs { get; set; } = new Dictionary<string, JsonNode>();
		public int facebookCode, netflixCode;
	}

	public class Title
	{
		public string uri { get; set; }
		public string name { get; set; }
		public int category { get; set; }
		public List<string> genres { get; set; } = new List<string>();
		public string year { get; set; }
		public string runtime { get; set; }
		public string mpaa { get; set; }
		public bool award { get; set; }
		public string description { get; set; }
		public List<string> services { get; set; } = new List<string>();
		public List<CastEntry> cast { get; set; } = new List<CastEntry>();
		public List<Season> seasons { get; set; } = new List<Season>();
		// people only
		public string profession { get; set; }
		public string date_of_birth { get; set; }
		public string birth_name { get; set; }
		public string place_of_birth { get; set; }
		public int photos { get; set; }
	}

	public class Channel
	{
		public string uri { get; set; }
		public string owner { get; set; }
		public string name { get; set; }
		public string description { get; set; }
		public bool is_public { get; set; } = true;
		public List<string> items { get; set; } = new List<string>();
		public DateTime created = new DateTime(2024, 5, 1, 10, 0, 0), modified = new DateTime(2024, 5, 1, 10, 0, 0);
	}

	public class Alert
	{
		public string recipient { get; set; }
		public int alert_type { get; set; }
		public string object_uri { get; set; }
		public int published { get; set; }
		public List<string> subjects { get; set; } = new List<string>();
		public DateTime created = new DateTime(2024, 5, 3, 9, 15, 0);
	}

	public class Seed
	{
		public List<Service> services { get; set; }
		public List<ServicePreset> servicePresets { get; set; }
		public List<Genre> genres { get; set; }
		public List<User> users { get; set; }
		public List<Title> titles { get; set; }
		public List<Title> people { get; set; }
		public List<List<string>> ratings { get; set; }
		public List<List<string>> wishlist { get; set; }
		public List<Channel> channels { get; set; }
		public List<List<string>> follows { get; set; }
		public List<List<string>> channelFollows { get; set; }
		public List<Alert> alerts { get; set; }
	}

	/// <summary>All the backend knows. Every access takes the lock: requests arrive in parallel.</summary>
	public class Store
	{
		public readonly object sync = new object();
		public readonly Seed seed;
		public readonly Dictionary<string, User> users = new Dictionary<string, User>();
		public readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
		public readonly Dictionary<string, Title> entities = new Dictionary<string, Title>();
		/// <summary>(user, entity) → rating id.</summary>
		public readonly Dictionary<(string, string), string> ratings = new Dictionary<(string, string), string>();
		public readonly HashSet<(string, string)> wishlist = new HashSet<(string, string)>();
		public readonly List<Channel> channels = new List<Channel>();
		/// <summary>(follower, followed user).</summary>
		public readonly HashSet<(string, string)> follows = new HashSet<(string, string)>();
		/// <summary>(user, channel).</summary>
		public readonly HashSet<(string, string)> channelFollows = new HashSet<(string, string)>();
		public readonly List<Alert> alerts;
		/// <summary>Entity lists of the groups handed out, by group id.</summary>
		public readonly Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
		public readonly List<string> beacons = new List<string>();
		/// <summary>Push notification device ids registered, by user.</summary>
		public readonly Dictionary<string, string> devices = new Dictionary<string, string>();
		/// <summary>Netflix's queues: "user/queue" → title refs, in order.</summary>
		public readonly Dictionary<string, List<string>> netflixQueues = new Dictionary<string, List<string>>();
		int nextId = 1;

		public static readonly string[] RatingIds = { "not_rated", "worstever", "blech", "meh", "evlenia", "alltimefayve" };
		public static readonly string[] RatingNames = { "Not Rated", "Worst Ever", "Blech", "Meh", "Evlenia", "All-time Evlenia" };

		public Store(string seedPath)
		{
			seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
			foreach (User u in seed.users) users[u.uri] = u;
			foreach (Title t in seed.titles.Concat(seed.people)) entities[t.uri] = t;
			foreach (Title p in seed.people) p.category = 6;
			foreach (List<string> r in seed.ratings) ratings[(r[0], r[1])] = r[2];
			foreach (List<string> w in seed.wishlist) wishlist.Add((w[0], w[1]));
			channels.AddRange(seed.channels);
			foreach (List<string> f in seed.follows) follows.Add((f[0], f[1]));
			foreach (List<string> f in seed.channelFollows) channelFollows.Add((f[0], f[1]));
			alerts = seed.alerts;
		}

		public string NewId(string prefix) { return prefix + (nextId++).ToString("D4"); }

		public string NewToken(User u)
		{
			string token = "tok-" + Guid.NewGuid().ToString("N");
			tokens[token] = u;
			return token;
		}

		public IEnumerable<Title> Titles { get { return seed.titles; } }

		/// <summary>The entity's services the user has picked as his own.</summary>
		public bool OnMyServices(User u, Title t) { return t.services.Any(s => u.myservices.Contains(s)); }

		public int GenreOrder(string genre) { return seed.genres.FindIndex(g => g.id == genre); }

		public IEnumerable<Title> Filmography(string person)
		{
			return seed.titles.Where(t => t.cast.Any(c => c.uri == person));
		}
	}
}
