using UnityEngine;

public class RotaryInput : MonoBehaviour {
	public int fingerDragThreshold;
	public UICamera uiCam;

	private Vector3 touchDownPosition;
	private RotarySlide clickedSlide;
	private RotorBase grownRotor;

	private MiddlewareStatusModel middlewareStatusModel;
	private RotorCameraManager cameraManager;

	private bool isDetailsScreenVisible;
	private bool isLinkingToService;
	private bool isModalDialogVisible;
	private bool isNavWindowVisible;

	/// <summary>
	/// Expects an object tagged "Global Scripts" with a MiddlewareStatusModel; without it Awake
	/// throws.
	/// </summary>
	void Awake() {
		middlewareStatusModel = GameObject.FindWithTag("Global Scripts").GetComponent<MiddlewareStatusModel>();
		middlewareStatusModel.OnServiceStatusChanged += HandleServiceStatusChanged;

		cameraManager = GetComponent<RotorCameraManager>();
	}

	void OnDestroy() {
		// Unsubscribes so the model does not keep calling into a destroyed component.
		middlewareStatusModel.OnServiceStatusChanged -= HandleServiceStatusChanged;
	}

	void Update() {
		// All input on slides is ignored while any overlay or service link is active; a press held
		// when one starts is dropped, ending its drag.
		if (isDetailsScreenVisible || isLinkingToService || isModalDialogVisible || isNavWindowVisible) {
			if (clickedSlide != null && clickedSlide.rotor.IsDragging) clickedSlide.rotor.EndDrag();
			clickedSlide = null;
			return;
		}

		if (Input.GetMouseButtonDown(0)) {			//mouse down

			// Layer 9 is treated as NGUI content here, so presses on UI widgets never start a
			// slide tap.
			if(UICamera.hoveredObject != null && UICamera.hoveredObject.layer == 9) {		//if hovering on a NGUI thing
				return;
			}

			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);			//check for click on rotary slide
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit)) {
				RotarySlide slide = hit.collider.GetComponent<RotarySlide>();

				if(slide != null) {
					RotorBase rotor = slide.rotor;
					// Only hits in front of the rotor's centre count, so slides on the far side of
					// the rotor cannot be picked.
					if(hit.point.z < rotor.transform.position.z) {
						touchDownPosition = Input.mousePosition;
						clickedSlide = slide;
					}
				}
			}
		}
		else if (Input.GetMouseButton(0)) {			//here if mouse stays down (dragging)

			if(clickedSlide != null) {					//if we've clicked a rotary slide
				Vector3 deltaPosition = Input.mousePosition - touchDownPosition;

				// Horizontal movement is checked first, so a diagonal drag past the threshold on
				// both axes becomes a rotor drag.
				if(Mathf.Abs(deltaPosition.x) > fingerDragThreshold) {			//if we drag the finger a certain amount, diterminate whether we should drag or just shrink
					clickedSlide.rotor.BeginDrag();

					#region horizontal drag (rotor space nav)
					// At most one rotor is grown at a time; the previous one is shrunk before the
					// new one grows.
					if(grownRotor != clickedSlide.rotor) {
						if(grownRotor != null) {
							grownRotor.Shrink();
						}
						grownRotor = clickedSlide.rotor;
						grownRotor.Grow();
					}
					#endregion
				}

				#region vertical drag (Rotor stack scroll)
				else if(Mathf.Abs(deltaPosition.y) > fingerDragThreshold) {
					// Dropping the slide hands the gesture to the camera's vertical scroll and
					// prevents a tap on release.
					if(!clickedSlide.rotor.IsDragging) {				//if we are not dragging the slide itself, assume we are panning the rotor stack
						clickedSlide = null;
					}
				}
				#endregion
			}
		}
		
		else if (clickedSlide != null) {			//here if mouse button is released

			// A release after a rotor drag ends the drag and is never also counted as a tap.
			if(clickedSlide.rotor.IsDragging) {		//if we are dragging a rotor slide around
				clickedSlide.rotor.EndDrag();
			}
			
			else if ( cameraManager.allowRotorClicks )		//if we are clicking a slide (not a drag)
			{
				clickedSlide.rotor.Tap(clickedSlide.rotorIndex);
				base.SendMessage("IntentSlideSelected", clickedSlide, SendMessageOptions.DontRequireReceiver);
			}

			// Cleared on every release so the next frame without a press does nothing.
			clickedSlide = null;
		}
	}

	/// <summary>
	/// Sent by the camera manager when a vertical scroll begins, so a grown rotor shrinks back.
	/// </summary>
	void IntentBeginRotorStackScroll() {
		if(grownRotor != null) {
			grownRotor.Shrink();
			grownRotor = null;
		}
	}

	void IntentShowDetailsScreen() {
		isDetailsScreenVisible = true;
	}
	void IntentHideDetailsScreen() {
		isDetailsScreenVisible = false;
	}
	void IntentWindowNavForward() {
		isNavWindowVisible = true;
	}
	void IntentWindowNavTerminate() {
		isNavWindowVisible = false;
	}

	void HandleServiceStatusChanged (string service, MiddlewareStatusModel.ServiceStatus status, string error)
	{
		// Any status other than Linking re-enables input.
		isLinkingToService = (status == MiddlewareStatusModel.ServiceStatus.Linking);
	}

	void CreateGenericDialog(ModalDialogController.DialogData dialogData) {
		isModalDialogVisible = true;
		dialogData.onCloseDialog += HandleDialogClosed;
	}
	void HandleDialogClosed (int buttonIndex) {
		isModalDialogVisible = false;
	}
}
