using System;
using System.Globalization;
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

		/// <summary>Touches the named button or input, or else the shown button with that text (an NGUI or a GUI one), or else the shown slide with that title.</summary>
		public static void Click(string path)
		{
			GameObject go = Lookup(path) ?? EngineHost.SceneObjects().FirstOrDefault(b => UICamera.IsTouchable(b) && b.GetComponent<RotarySlide>() == null && ScreenDump.ButtonText(b) == path);
			if (go == null && GUILayout.shown.Contains("[" + path + "]")) { GUILayout.pressed = path; EngineHost.Frame(); return; }
			if (go == null) { Touch(Slide(path), Vector2.zero); return; }
			if (!UICamera.IsTouchable(go)) throw new ArgumentException("\"" + path + "\" can't be touched");
			UICamera.Click(go);
		}

		/// <summary>"NAME DX DY": drags the named widget, or the shown slide with that title, by DX, DY pixels.</summary>
		public static void Drag(string nameAndDelta)
		{
			string[] words = nameAndDelta.Split(' ');
			if (words.Length < 3) throw new ArgumentException("drag NAME DX DY");
			Vector2 delta = new Vector2(float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
			string name = string.Join(" ", words.Take(words.Length - 2));
			GameObject go = Lookup(name);
			if (go != null) UICamera.Drag(go, delta);
			else Touch(Slide(name), delta);
		}

		/// <summary>The Android back button, as the device sends it.</summary>
		public static void Back()
		{
			GameObject manager = GameObject.Find("SytarixUtilsAndroidManager");
			if (manager != null) manager.SendMessage("BackButtonPressed", "back");
		}

		/// <summary>A link that opens the app: the device leaves it as a preference file, "/movie/name/id" as ".movie.name.id-dl.xml".</summary>
		public static void DeepLink(string path)
		{
			System.IO.File.WriteAllText(Scenes.DeepLinkFolder + path.Replace('/', '.') + "-dl.xml", "");
		}

		/// <summary>The app goes to the background and comes back.</summary>
		public static void Focus()
		{
			EngineHost.Focus(false);
			EngineHost.Frame();
			EngineHost.Focus(true);
		}

		/// <summary>The shown slide nearest the front with that title (see ScreenDump.SlideTitle).</summary>
		public static RotarySlide Slide(string title)
		{
			RotarySlide slide = ScreenDump.ShownRotors().SelectMany(ScreenDump.FacingSlides)
				.Where(s => ScreenDump.SlideTitle(s) == title).OrderBy(s => s.transform.position.z).FirstOrDefault();
			if (slide == null) throw new ArgumentException("nothing named \"" + title + "\" is shown");
			return slide;
		}

		/// <summary>
		/// A finger on the screen where the slide is: pressed for a frame, moved by the delta over
		/// six frames, held still for a frame and lifted.
		/// </summary>
		public static void Touch(RotarySlide slide, Vector2 delta)
		{
			const int moves = 6;
			Vector3 start = Camera.main.WorldToScreenPoint(slide.transform.position);
			start.z = 0f;
			UICamera.hoveredObject = null;
			for (int i = 0; i <= moves + 1; i++)
			{
				Input.Feed(true, start + (Vector3)(delta * Mathf.Min(i, moves) / moves));
				EngineHost.Frame();
			}
			Input.Feed(false, start + (Vector3)delta);
			EngineHost.Frame();
			Input.Feed(false, start + (Vector3)delta);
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
