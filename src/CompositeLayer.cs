/*
 * Base for one composite layer: Prerender sets up the Compositor's shared GUI objects, and
 * Postrender runs after an enabled layer is rendered.
 */
using UnityEngine;

[System.Serializable]
public abstract class CompositeLayer : MonoBehaviour
{	
	public bool isEnabled;
	
	public virtual void Prerender(){}
	public virtual void Postrender(){}
}
