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
			Converters = { new StringEnumConverter() },
		};

		readonly string input;

		public JsonReader(string input) { this.input = input; }

		public T Deserialize<T>() { return Deserialize<T>(input); }

		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, settings); }
	}

	public class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, JsonReader.settings); }
	}
}
