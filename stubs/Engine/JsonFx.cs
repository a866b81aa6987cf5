// Stand-in for the JsonFx.Json library: its reader and writer, handing on to Newtonsoft.Json with
// JsonFx's rules (public fields and properties by name, unknown members skipped, enums by name).
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
	public class JsonReader
	{
		internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			MissingMemberHandling = MissingMemberHandling.Ignore,
			NullValueHandling = NullValueHandling.Include,
			Converters = { new StringEnumConverter(), new UntypedConverter() },
		};

		readonly string input;

		public JsonReader(string input) { this.input = input; }

		public T Deserialize<T>() { return Deserialize<T>(input); }

		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, settings); }
	}

	/// <summary>What JsonFx makes of untyped values: objects as Dictionary&lt;string, object&gt;, arrays as object[], whole numbers as int where they fit.</summary>
	class UntypedConverter : JsonConverter
	{
		public override bool CanConvert(System.Type objectType) { return objectType == typeof(object); }
		public override bool CanWrite { get { return false; } }
		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) { }

		public override object ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			return Untyped(Newtonsoft.Json.Linq.JToken.ReadFrom(reader));
		}

		static object Untyped(Newtonsoft.Json.Linq.JToken token)
		{
			switch (token.Type)
			{
				case Newtonsoft.Json.Linq.JTokenType.Object:
					System.Collections.Generic.Dictionary<string, object> map = new System.Collections.Generic.Dictionary<string, object>();
					foreach (Newtonsoft.Json.Linq.JProperty p in ((Newtonsoft.Json.Linq.JObject)token).Properties()) map[p.Name] = Untyped(p.Value);
					return map;
				case Newtonsoft.Json.Linq.JTokenType.Array:
					return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select((Newtonsoft.Json.Linq.JArray)token, Untyped));
				case Newtonsoft.Json.Linq.JTokenType.Integer:
					long l = (long)token;
					return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
				default:
					return ((Newtonsoft.Json.Linq.JValue)token).Value;
			}
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, JsonReader.settings); }
	}
}
