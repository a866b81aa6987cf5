/*
 * A base component whose virtual Genericize does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class ComponentGenericizer : MonoBehaviour, IComponentGenericizer {

	public virtual void Genericize() {
		
	}
}
