/*
 * Base for panel contents. SetData does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class PanelContent : MonoBehaviour {

	[System.NonSerialized] public Transform contentPanelBackground;

    public virtual void SetData(object panelData) { }
}
