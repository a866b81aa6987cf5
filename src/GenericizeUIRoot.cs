/*
 * Genericize sets the sibling UIRoot's manualHeight to zero and gives its transform a fixed
 * uniform scale of 0.002 on each axis.
 */
using UnityEngine;

//------------------------------------------------------------------------------
[RequireComponent(typeof(UIRoot))]
public class GenericizeUIRoot : ComponentGenericizer
{
	//--------------------------------------------------------------------------
	public override void Genericize()
	{
		UIRoot self = GetComponent<UIRoot>();
		self.manualHeight = 0;

		self.transform.localScale = new Vector3(0.002f, 0.002f, 0.002f);
	}
}
