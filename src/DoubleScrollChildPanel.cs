/*
 * Relays press and drag input from registered child objects as panel-level events that carry this
 * panel, so a listener handling several panels can tell which one the input came from.
 * RemoveDraggableObject undoes the two subscriptions that AddDraggableObject made for one object.
 */
using UnityEngine;
using System;

public class DoubleScrollChildPanel : MonoBehaviour {
	public UIDraggablePanel draggablePanel;
	
	public event Action<DoubleScrollChildPanel, bool> onPanelPress;
	public event Action<DoubleScrollChildPanel, Vector2> onPanelDrag;
	
	void Start() {
	}
	
	public void AddDraggableObject(GameObject draggableObject) {
		UIEventListener.Get(draggableObject).onPress += OnChildPress;
		UIEventListener.Get(draggableObject).onDrag += OnChildDrag;
	}
	
	public void RemoveDraggableObject(GameObject draggableObject) {
		UIEventListener.Get(draggableObject).onPress -= OnChildPress;
		UIEventListener.Get(draggableObject).onDrag -= OnChildDrag;
	}
		
	void OnChildPress(GameObject go, bool isPressed) {		
		if(onPanelPress != null) onPanelPress(this, isPressed);
	}
	
	void OnChildDrag(GameObject child, Vector2 delta) {
		if(onPanelDrag != null) onPanelDrag(this, delta);
	}
}
