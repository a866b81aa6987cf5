/*
 * Points a reference UIAtlas at the prefab that matches the current LayoutManager density. It
 * loads from Resources only when the replacement is missing, has no texture or has another
 * density. A static table, shared by name, lets UnloadAtlas free that texture.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIAtlas))]
public class ReferenceAtlas : MonoBehaviour
{
	private static Dictionary<string, UIAtlas> atlasPrefabs = new Dictionary<string, UIAtlas>();
	private UIAtlas referenceAtlas;
	
	public void LoadAtlas()
	{
		if (referenceAtlas == null)
		{
			referenceAtlas = GetComponent<UIAtlas>();
		}
		
		if (!ReplacementMatchesDensity())
		{
			var densityPath = LayoutManager.Instance.density.ToString();
			// The path is the density folder, then the object name and the density: density X and
			// object Menu give "X/Menu X".
			var atlasPrefab = Resources.Load(string.Format("{0}/{1} {0}", densityPath, gameObject.name), typeof(UIAtlas)) as UIAtlas;
			referenceAtlas.replacement = atlasPrefab;

			if (atlasPrefabs.ContainsKey(gameObject.name))
			{
				atlasPrefabs[gameObject.name] = atlasPrefab;
			}
			else
			{
				atlasPrefabs.Add(gameObject.name, atlasPrefab);
			}
		}
	}

	public static void UnloadAtlas(string referenceAtlasName)
	{
		if (!atlasPrefabs.ContainsKey(referenceAtlasName))
		{
			return;
		}

		var referenceAtlas = atlasPrefabs[referenceAtlasName];
		Resources.UnloadAsset(referenceAtlas.texture);
		atlasPrefabs.Remove(referenceAtlasName);
	}

	private bool ReplacementMatchesDensity()
	{
		if (referenceAtlas.replacement == null || referenceAtlas.replacement.spriteMaterial.mainTexture == null)
		{
			return false;
		}

		var atlasName = referenceAtlas.replacement.name;
		// Takes the text after the last space, or the whole name if there is none, because
		// LastIndexOf then returns -1.
		var atlasDensity = atlasName.Substring(atlasName.LastIndexOf(" ") + 1);
		var density = LayoutManager.Instance.density.ToString();
		return atlasDensity == density;
	}
}
