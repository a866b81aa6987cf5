using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>The "screen": a text dump of what is visible, with the names to drive it by.</summary>
	public static class ScreenDump
	{
		public static string Print()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("== scene \"" + Application.loadedLevelName + "\" ==");
			foreach (string line in Lines()) sb.AppendLine(line);
			return sb.ToString();
		}

		public static IEnumerable<string> Lines()
		{
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				GUIText text = go.GetComponent<GUIText>();
				if (text != null && text.enabled && text.text != "") yield return "text    " + go.name + ": " + text.text;
				GUITexture texture = go.GetComponent<GUITexture>();
				if (texture != null && texture.enabled && texture.texture != null) yield return "image   " + go.name + ": " + texture.texture.name;
			}
		}
	}
}
