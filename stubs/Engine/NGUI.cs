// Stand-in for the NGUI library (2.x API, global namespace): the widgets, input delivery and
// helpers that src calls, doing the state keeping and maths the app relies on. Nothing renders.
using System.Collections.Generic;
using UnityEngine;

/// <summary>NGUI's string table: reads the English strings file from the resources folder.</summary>
public class Localization : MonoBehaviour
{
	internal static Localization current;
	Dictionary<string, string> strings = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (current == null)
			{
				GameObject go = new GameObject("Localization");
				DontDestroyOnLoad(go);
				current = go.AddComponent<Localization>();
				TextAsset asset = (TextAsset)Resources.Load("English", typeof(TextAsset));
				if (asset != null) current.Load(asset.text);
			}
			return current;
		}
	}

	void Load(string text)
	{
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.StartsWith("//") || eq < 1) continue;
			strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>The key itself where no string is known, as NGUI does.</summary>
	public string Get(string key)
	{
		string value;
		return key != null && strings.TryGetValue(key, out value) ? value : key;
	}
}
