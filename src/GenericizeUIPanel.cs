/*
 * Genericize resets the sibling UIPanel's worldToLocal matrix to identity, and RequireComponent
 * ensures that UIPanel sits on the same object.
 */
using UnityEngine;

//------------------------------------------------------------------------------
[RequireComponent(typeof(UIPanel))]
public class GenericizeUIPanel : ComponentGenericizer
{
	//--------------------------------------------------------------------------
	public override void Genericize()
	{
		UIPanel self = GetComponent<UIPanel>();
		self.worldToLocal = Matrix4x4.identity;
	}
}
