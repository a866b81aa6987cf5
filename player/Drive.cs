using System;
using System.Linq;
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>The player's touch and keyboard, as the user drives the app: by the names on the screen.</summary>
	public static class Drive
	{
		/// <summary>The first shown object with the name; "a/b/c" asks for b and a among its parents.</summary>
		public static GameObject Find(string path)
		{
			GameObject go = Lookup(path);
			if (go == null) throw new ArgumentException("nothing named \"" + path + "\" is shown");
			return go;
		}

		/// <summary>As Find, or null when nothing of that name is shown.</summary>
		public static GameObject Lookup(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transform.parent;
				int i = parts.Length - 2;
				for (; i >= 0 && t != null; t = t.parent) if (t.name == parts[i]) i--;
				if (i < 0) return go;
			}
			return null;
		}

		public static void Click(string path)
		{
			GameObject go = Find(path);
			if (!UICamera.IsTouchable(go)) throw new ArgumentException("\"" + path + "\" can't be touched");
			UICamera.Click(go);
		}

		public static void Type(string path, string text)
		{
			GameObject go = Find(path);
			UICamera.Click(go);
			UICamera.Type(go, text);
		}

		/// <summary>"NAME TEXT": the longest leading words that name a shown object, then the text.</summary>
		public static void Type(string nameAndText)
		{
			string[] words = nameAndText.Split(' ');
			for (int n = words.Length - 1; n > 0; n--)
			{
				string name = string.Join(" ", words.Take(n));
				if (Lookup(name) != null)
				{
					Type(name, string.Join(" ", words.Skip(n)));
					return;
				}
			}
			throw new ArgumentException("nothing shown is named at the start of \"" + nameAndText + "\"");
		}

		public static void Submit(string path)
		{
			GameObject go = Find(path);
			UICamera.Type(go, "\n");
		}
	}
}
