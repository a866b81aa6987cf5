/*
 * Completes a composite job by showing the result on this object's GUITexture.
 */
using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class CompositeJobToGUITexture : CompositeJob
{
	public override void OnJobComplete(Texture2D texture)
	{
		GetComponent<GUITexture>().texture = texture;
	}
}
