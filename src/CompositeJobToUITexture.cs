/*
 * Completes a composite job by assigning the result to this object's UITexture.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class CompositeJobToUITexture : CompositeJob
{
	public override void OnJobComplete(Texture2D texture)
	{
		GetComponent<UITexture>().mainTexture = texture;
	}
}
