/*
 * Shows one screen at a time in a container. New screens slide in over the old one horizontally
 * with iTween, and a stack of prefab and data pairs allows going back. Each step spawns a fresh
 * instance and sends it BeginShow with its data, then CompleteShow when its slide ends. The
 * outgoing screen gets BeginHide, then CompleteHide just before it is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShiftingScreenController : MonoBehaviour {
	public class HistoryItem {
		public GameObject prefab;
		public object data;
	}

	public float shiftSpeed;
	public float shiftDelay;
	public UISprite screenContainer;
	
	public GameObject currentScreen { get; private set; }
	private GameObject oldScreen;

	/// <summary>
	/// The top entry is the screen shown now. The bottom entry is never popped, so going back needs
	/// at least two entries.
	/// </summary>
	private Stack<HistoryItem> history = new Stack<HistoryItem>();
	private bool isAnimating = false;

	public void GoForward(GameObject prefab, object data) {
		HistoryItem item = new HistoryItem();
		item.prefab = prefab;
		item.data = data;
		history.Push(item);

		// A slide still running ends at once, so its old screen is gone before another takes
		// its place.
		if(isAnimating) HandleHideComplete();
		oldScreen = currentScreen;
		currentScreen = NGUITools.AddChild(gameObject, item.prefab);
		Vector3 position = item.prefab.transform.localPosition;
		
		// First screen: no slide; it is placed at x 0 and gets both show messages at once.
		if(oldScreen == null) {
			position.x = 0.0f;
			currentScreen.transform.localPosition = position;
			currentScreen.SendMessage("BeginShow", item.data, SendMessageOptions.DontRequireReceiver);
			currentScreen.SendMessage("CompleteShow", SendMessageOptions.DontRequireReceiver);
		}
		else {
			Bounds screenContainerBounds = screenContainer.transform.WidgetBounds();
			// The new screen starts at the container's right edge and slides to 0, while the old
			// one moves to minus the full width. Example: a 800-wide container centred on 0 gives
			// 400 and -800.
			position.x = screenContainerBounds.max.x;
			currentScreen.transform.localPosition = position;

			iTween.MoveTo(currentScreen, iTween.Hash(
				"x", 0,
				"time", shiftSpeed,
				"oncomplete", "HandleShowComplete",
				"oncompletetarget", this.gameObject,
				"islocal", true,
				"delay", shiftDelay
			));
			currentScreen.SendMessage("BeginShow", item.data, SendMessageOptions.DontRequireReceiver);

			iTween.MoveTo(oldScreen, iTween.Hash(
				"x", -screenContainerBounds.extents.x * 2,
				"time", shiftSpeed,
				"oncomplete", "HandleHideComplete",
				"oncompletetarget", this.gameObject,
				"islocal", true,
				"delay", shiftDelay
			));
			oldScreen.SendMessage("BeginHide", SendMessageOptions.DontRequireReceiver);
			isAnimating = true;
		}

		UpdateContainerDragPanelContents();
	}

	public void GoBackward() {
		if(history.Count <= 1) {
			Debug.LogError("Cannot shift screen backwards. There is no more screen history.");
			return;
		}
		// Discards the current entry. The one beneath is rebuilt from its prefab with its saved
		// data, not restored.
		history.Pop();

		HistoryItem item = history.Peek();
		
		if(isAnimating) HandleHideComplete();
		oldScreen = currentScreen;
		currentScreen = NGUITools.AddChild(gameObject, item.prefab);
		
		Vector3 position = item.prefab.transform.localPosition;
		Bounds screenContainerBounds = screenContainer.transform.WidgetBounds();
		// Mirror of forward: the incoming screen starts a full width to the left, and the outgoing
		// one slides to the right edge.
		position.x = -screenContainerBounds.extents.x * 2;
		currentScreen.transform.localPosition = position;
		
		iTween.MoveTo(currentScreen, iTween.Hash(
			"x", 0,
			"time", shiftSpeed,
			"oncomplete", "HandleShowComplete",
			"oncompletetarget", this.gameObject,
			"islocal", true,
			"delay", shiftDelay
		));
		currentScreen.SendMessage("BeginShow", item.data, SendMessageOptions.DontRequireReceiver);
		
		iTween.MoveTo(oldScreen, iTween.Hash(
			"x", screenContainerBounds.max.x,
			"time", shiftSpeed,
			"oncomplete", "HandleHideComplete",
			"oncompletetarget", this.gameObject,
			"islocal", true,
			"delay", shiftDelay
		));
		oldScreen.SendMessage("BeginHide", SendMessageOptions.DontRequireReceiver);

		isAnimating = true;

		UpdateContainerDragPanelContents();
	}

	private void HandleShowComplete() {
		currentScreen.SendMessage("CompleteShow", SendMessageOptions.DontRequireReceiver);
	}

	private void HandleHideComplete() {
		oldScreen.SendMessage("CompleteHide", SendMessageOptions.DontRequireReceiver);
		// Clearing isAnimating also stops the clipping in LateUpdate.
		Destroy(oldScreen.gameObject);
		isAnimating = false;
	}

	void LateUpdate() {
		if(isAnimating) {
			// During a slide, both panels' clip centre and size follow each screen's bounds
			// relative to the container; both screens need a UIPanel.
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(oldScreen.transform, screenContainer.transform);
			UIPanel panel = oldScreen.GetComponent<UIPanel>();
			Vector4 clipRange = panel.clipRange;
			clipRange.x = bounds.center.x;
			clipRange.y = bounds.center.y;
			clipRange.z = bounds.size.x;
			clipRange.w = bounds.size.y;
			panel.clipRange = clipRange;
			
			bounds = NGUIMath.CalculateRelativeWidgetBounds(currentScreen.transform, screenContainer.transform);
			panel = currentScreen.GetComponent<UIPanel>();
			clipRange = panel.clipRange;
			clipRange.x = bounds.center.x;
			clipRange.y = bounds.center.y;
			clipRange.z = bounds.size.x;
			clipRange.w = bounds.size.y;
			panel.clipRange = clipRange;
		}
	}

	void UpdateContainerDragPanelContents() {
		UIDragPanelContents dragPanelContents = screenContainer.GetComponent<UIDragPanelContents>();
		if(dragPanelContents != null) {
			// Drag input on the container then moves the current screen's draggable panel, or none
			// if the screen lacks one.
			dragPanelContents.draggablePanel = currentScreen.GetComponent<UIDraggablePanel>();
		}
	}
}
