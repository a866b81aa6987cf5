/*
 * Renders what the loaded scene shows as plain text, one line per element, each starting with a
 * fixed-width kind tag and the object's name. Print adds a scene header and the GUILayout.shown
 * entries. Lines starts Walk at each root object, and Walk picks a line for each object and
 * recurses into its children. A rotor becomes a single row built by Row, but only when ShownRotors
 * finds it between the camera's top and bottom. Row lists its facing slides through FacingSlides
 * and SlideTitle.
 */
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
			// GUI entries have their newlines turned into spaces, so each entry stays on one
			// output line.
			foreach (string line in GUILayout.shown) sb.AppendLine("gui     " + line.Replace('\n', ' '));
			return sb.ToString();
		}

		public static List<string> Lines()
		{
			List<string> lines = new List<string>();
			// Only root objects start a walk, and Walk reaches the rest through the transform
			// hierarchy, so no object is visited twice.
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.transform.parent == null) Walk(go, lines);
			return lines;
		}

		/// <summary>A button shows the text of its labels; an input, its text or its placeholder.</summary>
		static void Walk(GameObject go, List<string> lines)
		{
			// An inactive object ends its whole branch, because none of its descendants can be
			// active in the hierarchy either.
			if (!go.activeInHierarchy) return;
			RotorBase rotor = go.GetComponent<RotorBase>();
			// A rotor is always summed up as one row, and its subtree is never walked, so its
			// slides' own labels never appear separately. A rotor outside the camera band adds
			// nothing at all.
			if (rotor != null) { if (ShownRotors().Contains(rotor)) lines.Add(Row(rotor)); return; }
			ReturnToTopButton top = go.GetComponent<ReturnToTopButton>();
			// A return-to-top button that is not showing hides itself and everything under it.
			if (top != null && !top.IsShowing) return;
			// A row label or title adds no line of its own, since Row already prints a rotor's
			// label text. Only its touchable children are walked.
			if (go.GetComponent<RotorLabel>() != null || go.GetComponent<RotorTitle>() != null)
			{
				foreach (Transform child in go.transform) if (UICamera.IsTouchable(child.gameObject)) Walk(child.gameObject, lines);
				return;
			}
			// An input shows its text, masked with one '*' per character when isPassword is set.
			// For example, "abc" shows as "***". When the text is empty, it shows its label's
			// text, or defaultText when there is no label, in brackets.
			UIInput input = go.GetComponent<UIInput>();
			UILabel label = go.GetComponent<UILabel>();
			// Objects on layer 2 never count as buttons, even when touchable.
			bool touchable = UICamera.IsTouchable(go) && go.layer != 2;
			if (input != null)
				lines.Add("input   " + go.name + ": " + (input.text != "" ? (input.isPassword ? new string('*', input.text.Length) : input.text) : "[" + (input.label != null ? input.label.text : input.defaultText) + "]"));
			else if (touchable)
				lines.Add("button  " + go.name + ": " + ButtonText(go));
			else if (label != null && label.enabled && label.text != "" && !InButton(go))
				lines.Add("label   " + go.name + ": " + label.text.Replace('\n', ' '));
			// These checks run regardless of the input, button or label branch, so one object can
			// add several lines.
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled && sprite.alpha > 0f) lines.Add("sprite  " + go.name + ": " + sprite.spriteName);
			UITexture texture = go.GetComponent<UITexture>();
			if (texture != null && texture.enabled) lines.Add("image   " + go.name + ": " + (texture.mainTexture != null ? texture.mainTexture.name : "(none)"));
			GUIText text = go.GetComponent<GUIText>();
			if (text != null && text.enabled && text.text != "") lines.Add("text    " + go.name + ": " + text.text);
			GUITexture guiTexture = go.GetComponent<GUITexture>();
			if (guiTexture != null && guiTexture.enabled && guiTexture.texture != null) lines.Add("image   " + go.name + ": " + guiTexture.texture.name);
			// The input's own label is skipped so that its text or placeholder is not printed a
			// second time.
			foreach (Transform child in go.transform)
				if (input == null || child.gameObject != input.label.gameObject) Walk(child.gameObject, lines);
		}

		/// <summary>What a button shows: the text of its labels, or else its pictures, named by the folder and file of their images.</summary>
		public static string ButtonText(GameObject go)
		{
			// Joins the non-empty texts of every UILabel on the object and its descendants, with
			// newlines flattened.
			string text = string.Join(" ", go.GetComponentsInChildren<UILabel>().Select(l => l.text.Replace('\n', ' ')).Where(t => t != ""));
			if (text != "") return text;
			// With no label text, each texture name is cut at its first '?' and reduced to the
			// last folder plus the file name without its extension. For example,
			// "art/covers/poster.png?v=2" becomes "covers/poster". With neither labels nor
			// textures, the result is "".
			return string.Join(" ", go.GetComponentsInChildren<UITexture>().Where(t => t.mainTexture != null)
				.Select(t => System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(t.mainTexture.name.Split('?')[0])) + "/" + System.IO.Path.GetFileNameWithoutExtension(t.mainTexture.name.Split('?')[0])));
		}

		static bool InButton(GameObject go)
		{
			// Any touchable ancestor counts, not only the direct parent. This keeps a button's
			// inner labels from being listed as separate label lines.
			for (Transform t = go.transform.parent; t != null; t = t.parent) if (UICamera.IsTouchable(t.gameObject)) return true;
			return false;
		}

		/// <summary>The rotors in the camera's view, top to bottom.</summary>
		public static List<RotorBase> ShownRotors()
		{
			GameObject sceneScripts = GameObject.FindWithTag(ComponentTags.SceneScripts);
			RotorCameraManager view = sceneScripts == null ? null : sceneScripts.GetComponent<RotorCameraManager>();
			// The list is empty when there is no scene scripts object, no enabled
			// RotorCameraManager, or no main camera.
			if (view == null || !view.enabled || Camera.main == null) return new List<RotorBase>();
			// A rotor is shown when its vertical extent, y ± SlideHeight/2, overlaps the camera
			// band. For example, y=5 with SlideHeight=2 spans 4 to 6 and is kept if the top is
			// above 4 and the bottom is below 6. Results are sorted by descending y.
			return EngineHost.SceneObjects().Select(go => go.GetComponent<RotorBase>())
				.Where(r => r != null && r.gameObject.activeInHierarchy && r.slides != null
					&& r.transform.position.y - r.SlideHeight / 2f < view.CurrentCameraTopY && r.transform.position.y + r.SlideHeight / 2f > view.CurrentCameraBottomY)
				.OrderByDescending(r => r.transform.position.y).ToList();
		}

		/// <summary>The slides on the rotor's near half, left to right.</summary>
		public static IEnumerable<RotarySlide> FacingSlides(RotorBase rotor)
		{
			// A slide faces the viewer when its z is more than a tenth of the inradius in front of
			// the center. For example, with center z 10 and inradius 4, slides with z below 9.6
			// qualify.
			return rotor.slides.Where(s => s != null && s.transform.position.z < rotor.transform.position.z - 0.1f * rotor.rotaryInradius)
				.OrderBy(s => s.transform.position.x);
		}

		/// <summary>The genre a slide's picture shows (the stand-in pictures are blank).</summary>
		static readonly System.Reflection.FieldInfo GenreData = typeof(GenreRotarySlide).GetField("slideData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

		/// <summary>What a slide shows: its title, name or text; "-" when empty.</summary>
		public static string SlideTitle(RotarySlide slide)
		{
			// The slide's type is tested in this order, and the first cast that matches picks the
			// title source.
			SimpleEntitySlide entity = slide as SimpleEntitySlide;
			MarqueeSlideNGUI marquee = slide as MarqueeSlideNGUI;
			FriendSlideNGUI friend = slide as FriendSlideNGUI;
			TicketRotarySlide ticket = slide as TicketRotarySlide;
			GenreRotarySlide genre = slide as GenreRotarySlide;
			string title = null;
			if (entity != null) title = entity.isTheEnd ? "(end)" : entity.entityName;
			else if (marquee != null) title = marquee.HasData() ? marquee.label.text : null;
			else if (friend != null) title = friend.nameLabel.text;
			else if (ticket != null) title = ticket.textGameObject.GetComponent<TextMesh>().text.Replace('\n', ' ');
			else if (genre != null && slide.HasData()) title = ((GenreSlideData)GenreData.GetValue(genre)).name;
			// Both null and "" become "-", so empty slides still take a slot in the row.
			return string.IsNullOrEmpty(title) ? "-" : title;
		}

		/// <summary>A rotor: its row label, if it has one, and its facing slides, the front one in brackets.</summary>
		static string Row(RotorBase rotor)
		{
			// The rotor's label is found by position: an active RotorLabel whose position minus
			// its anchorOffset is within 0.01 units of the rotor.
			RotorLabel label = EngineHost.SceneObjects().Select(go => go.GetComponent<RotorLabel>())
				.FirstOrDefault(l => l != null && l.gameObject.activeInHierarchy && (l.transform.position - l.anchorOffset - rotor.transform.position).magnitude < 0.01f);
			// This yields " (Title: description)", or " (Title)" when the description is empty, or
			// "" when no label matches.
			string name = label == null ? "" : " (" + label.label.text + (label.descriptionLabel.text != "" ? ": " + label.descriptionLabel.text : "") + ")";
			// The front slide may lie outside the facing set, in which case no slide is bracketed.
			RotarySlide front = rotor.slides[rotor.FrontSlideIndex];
			List<RotarySlide> facing = FacingSlides(rotor).ToList();
			// The flag is set when any facing entity slide has a name but its title label object
			// is inactive.
			bool titlesHidden = facing.OfType<SimpleEntitySlide>().Any(s => !string.IsNullOrEmpty(s.entityName) && !s.titleLabel.gameObject.activeSelf);
			return "rotor   " + rotor.name + name + ": " + string.Join(" | ", facing.Select(s => s == front ? "[" + SlideTitle(s) + "]" : SlideTitle(s)))
				+ (titlesHidden ? " (titles hidden)" : "");
		}
	}
}
