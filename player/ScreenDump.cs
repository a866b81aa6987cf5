using System.Collections.Generic;
using System.Linq;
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

		public static List<string> Lines()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.transform.parent == null) Walk(go, lines);
			return lines;
		}

		/// <summary>A button shows the text of its labels; an input, its text or its placeholder.</summary>
		static void Walk(GameObject go, List<string> lines)
		{
			if (!go.activeInHierarchy) return;
			UIInput input = go.GetComponent<UIInput>();
			UILabel label = go.GetComponent<UILabel>();
			bool touchable = UICamera.IsTouchable(go);
			if (input != null)
				lines.Add("input   " + go.name + ": " + (input.text != "" ? (input.isPassword ? new string('*', input.text.Length) : input.text) : "[" + input.defaultText + "]"));
			else if (touchable)
				lines.Add("button  " + go.name + ": " + string.Join(" ", go.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => t != "")));
			else if (label != null && label.enabled && label.text != "" && !(go.transform.parent != null && UICamera.IsTouchable(go.transform.parent.gameObject)))
				lines.Add("label   " + go.name + ": " + label.text);
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled) lines.Add("sprite  " + go.name + ": " + sprite.spriteName);
			UITexture texture = go.GetComponent<UITexture>();
			if (texture != null && texture.enabled) lines.Add("image   " + go.name + ": " + (texture.mainTexture != null ? texture.mainTexture.name : "(none)"));
			GUIText text = go.GetComponent<GUIText>();
			if (text != null && text.enabled && text.text != "") lines.Add("text    " + go.name + ": " + text.text);
			GUITexture guiTexture = go.GetComponent<GUITexture>();
			if (guiTexture != null && guiTexture.enabled && guiTexture.texture != null) lines.Add("image   " + go.name + ": " + guiTexture.texture.name);
			foreach (Transform child in go.transform)
				if (input == null || child.gameObject != input.label.gameObject) Walk(child.gameObject, lines);
		}
	}
}
