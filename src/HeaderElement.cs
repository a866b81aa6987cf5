/*
 * Base header element whose SetData ignores its data unless overridden.
 */
using UnityEngine;

public class HeaderElement : MonoBehaviour 
{
	public virtual void SetData(object headerElementData)
	{
	
	}
}
