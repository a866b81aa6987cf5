/*
 * Performs the same density swap as ReferenceAtlas, for a UIFont, but with no unload table. A
 * replacement counts as matching when the text after the last space in its name equals the density
 * name.
 */
using UnityEngine;

[RequireComponent(typeof(UIFont))]
public class ReferenceFont : MonoBehaviour
{
	private UIFont referenceFont;
	
	public void LoadFont()
	{
		if (referenceFont == null)
		{
			referenceFont = GetComponent<UIFont>();
		}
		
		if (!ReplacementMatchesDensity())
		{
			var density = LayoutManager.Instance.density.ToString();
			var fontPrefab = Resources.Load(density + "/" + gameObject.name + " " + density, typeof(UIFont)) as UIFont;
			referenceFont.replacement = fontPrefab;
		}
	}

	private bool ReplacementMatchesDensity()
	{
		if (referenceFont.replacement == null)
		{
			return false;
		}
		
		var fontName = referenceFont.replacement.name;
		var fontDensity = fontName.Substring(fontName.LastIndexOf(" ") + 1);
		var density = LayoutManager.Instance.density.ToString();
		return fontDensity == density;
	}
}
