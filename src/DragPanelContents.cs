/*
 * Registers its object with a receiver above it on Start and unregisters it on destroy, both by
 * message, and no receiver is needed.
 */
using UnityEngine;

public class DragPanelContents : MonoBehaviour {


    void Start()
    {
        SendMessageUpwards("AddDraggableObject", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnDestroy()
    {
        SendMessageUpwards("RemoveDraggableObject", gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
