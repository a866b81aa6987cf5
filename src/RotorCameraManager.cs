using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Handles movement of the camera, including its vertical position as well as its bounds.
/// </summary>
public class RotorCameraManager : MonoBehaviour {
    /// <summary>
    /// NotTouching -&gt; Touching on press, Touching -&gt; Dragging once the swipe passes the
    /// thresholds, any state -&gt; NotTouching on release.
    /// </summary>
    private enum FingerState
    {
        NotTouching,
        Touching,
        Dragging
    }

    [Serializable]
    public class CameraSettingsProfile
    {
        public int maxScreenWidth;
        public float portraitFOV;
        public float landscapeFOV;
        public float portraitZoom;
        public float landscapeZoom;
        public float nearPlane;
        public float farPlane;

        /// <summary>
        /// Extra space above the top rotor, added into rotorTopY in Start.
        /// </summary>
        public float verticalScrollPaddingTop;
    }

	public CameraSettingsProfile[] cameraProfiles;
	public bool verticalScrollingEnabled;									//movement only applied when enabled

	public MarqueeRotor marqueeRotor;										//cube that the rotor is oriented around
	/// <summary>
	/// Multiplied into the coasting velocity each frame, so values below 1 make it decay.
	/// </summary>
	public float verticalFriction;											//the speed that the vertical scrolling co-efficient approaches zero
	public float verticalScrollPadding;										//padding at the bottom of the content before cutoff (in unity units)
	public RotorStackController rotorStackController;								//reference to stack controller for access to add/remove stuff
	public RotorHudController rotorHudController;
	/// <summary>
	/// Drag scale applied while past a bound; 0.5 moves the camera half the finger distance.
	/// </summary>
	public float overdragSlip;												//how much the camera will slip to the finger before it peels away.
	public float overscrollFriction;
	public float snapBackDuration;
	public float shortSwipeThreshold;
	public float longSwipeThreshold;
	public float flickVelocityMultiplier;
    

    Vector3 verticalScrollStartPosition;
	FingerState fingerState;
	Vector3 mouseDownPointOnPlane;
	Plane touchPlane;
	Plane backTouchPlane;
	float yVelocity;
	/// <summary>
	/// Holds at most VELOCITY_HISTORY_MAX per-frame velocities; their mean sets the flick speed on
	/// release.
	/// </summary>
	Queue<float> velocityHistory;											// in order to give the most realistic flick velocity, I will save the last 6 velocities and average them when the user releases the touch
	float rotorTopY;
	float visibleHeightOfPlane;
	public const int VELOCITY_HISTORY_MAX = 6;
	Vector3 initialMouseDownPosition;

	public float VisibleHeightOfPlane {
		get {
			return CurrentCameraTopY - CurrentCameraBottomY;
		}
	}

	/// <summary>
	/// Total vertical height of all available rotor content
	/// </summary>
	public float RotorContentHeight {  //in unity units
		get {
			// Scroll range plus one screen; e.g. ideal top 10, bottom 4, visible 6 gives 12 units
			// of content.
			return (CameraIdealTopY - CameraIdealBottomY) + VisibleHeightOfPlane;
		}
	}

	/// <summary>
	/// The vertical camera position at which the topmost rotor will be at the top of the visible camera viewport
	/// </summary>
	public float CameraIdealTopY {
		get {
			bool isPhonePortrait = LayoutManager.DeviceCategory == LayoutManager.DeviceSizeCategory.Phone && LayoutManager.Orientation == LayoutManager.ViewMode.Portrait;
			// Camera centre sits half a screen below the top so the top rotor touches the
			// viewport's top edge.
			float cameraIdealTopY = rotorTopY - VisibleHeightOfPlane / 2f;
			if (isPhonePortrait)
			{
				// hack that moves all scrolling down half a unit
				cameraIdealTopY += 0.5f;
			}
			return cameraIdealTopY;
		}
	}

	/// <summary>
	/// Vertical camera position at which the bottommost rotor will be just at the visible ramera viewport
	/// </summary>
	public float CameraIdealBottomY {
		get {
			// Centre half a screen above the lowest content, past the padding and the no-content
			// message height.
			return rotorStackController.RotorStackBottomY - verticalScrollPadding - rotorHudController.noContentMessage3DHeight + VisibleHeightOfPlane / 2f;
		}
	}

	public float CurrentCameraBottomY {
		get {
			// Distance from the camera to the z = -4 plane, so the viewport edges are measured on
			// that plane.
			float zDist = -cam.transform.position.z - 4; //-4 because UI camera starts at z = -4
			return cam.ViewportToWorldPoint( new Vector3(0,0,zDist) ).y;
		}
	}
	public float CurrentCameraTopY {
		get {
			float zDist = -cam.transform.position.z - 4; //-4 because UI camera starts at z = -4
			return cam.ViewportToWorldPoint( new Vector3(0,1,zDist) ).y;
		}
	}

	public float cameraFOV{
		get {
			return LayoutManager.Orientation == LayoutManager.ViewMode.Landscape?
					selectedCameraProfile.landscapeFOV :
					selectedCameraProfile.portraitFOV;
		}
	}

	public float cameraZoom{
		get {
			return LayoutManager.Orientation == LayoutManager.ViewMode.Landscape?
				selectedCameraProfile.landscapeZoom :
				selectedCameraProfile.portraitZoom;
		}
	}

	Camera cam;
	static Camera worldCam;
	static Camera uiCam;

	public static Vector3 WorldPositionToUIPosition(Vector3 worldPosition){
		//convert camera positions to work for the detail screen, which uses the UI camera as a point of reference
		//taken to http://answers.unity3d.com/questions/31612/how-do-i-convert-world-space-into-screen-space.html
		//got to http://docs.unity3d.com/Documentation/ScriptReference/Camera.WorldToScreenPoint.html

		if(worldCam == null){
			// Cameras are looked up once and cached in static fields shared by all instances.
			worldCam = NGUITools.FindCameraForLayer( LayerMask.NameToLayer("Default") );
		}
		if(uiCam == null){
			uiCam = NGUITools.FindCameraForLayer( LayerMask.NameToLayer("NGUI") );
		}

		// Maps through viewport space, so the point keeps its screen position under both cameras.
		worldPosition = worldCam.WorldToViewportPoint(worldPosition);
		worldPosition = uiCam.ViewportToWorldPoint(worldPosition);
		worldPosition.z = uiCam.transform.position.z; //set z
		return worldPosition;
	}

	public static Vector3 UICameraToWorldCamera(Vector3 uiPosition){
		//convert camera positions to work for the main camera
		//taken from http://answers.unity3d.com/questions/31612/how-do-i-convert-world-space-into-screen-space.html
		//got to http://docs.unity3d.com/Documentation/ScriptReference/Camera.WorldToScreenPoint.html

		if(worldCam == null){
			worldCam = NGUITools.FindCameraForLayer( LayerMask.NameToLayer("Default") );
		}
		if(uiCam == null){
			uiCam = NGUITools.FindCameraForLayer( LayerMask.NameToLayer("NGUI") );
		}

		uiPosition = uiCam.WorldToViewportPoint(uiPosition);
		// Viewport z is the depth from the world camera to z = -4, matching CurrentCameraBottomY
		// and CurrentCameraTopY.
		uiPosition.z = -worldCam.transform.position.z - 4; //-4 because UI camera starts at z = -4
		uiPosition = worldCam.ViewportToWorldPoint(uiPosition);
		return uiPosition;
	}

	public bool allowRotorClicks {get; private set;}														//use this to determine if the camera is motionless so a rotary slide can be clicked

	void Awake() {
		cam = Camera.main;

        // Sorted ascending so the first profile wider than the device's short side is the smallest
        // one that fits.
        cameraProfiles = cameraProfiles.OrderBy(cp => cp.maxScreenWidth).ToArray();

        float shortSidePixels = Mathf.Min(LayoutManager.DPHeight, LayoutManager.DPWidth);

        for (int i = 0; i < cameraProfiles.Length; i++)
        {
            // Strict comparison: a short side equal to maxScreenWidth falls to the next profile.
            if (shortSidePixels < cameraProfiles[i].maxScreenWidth )
            {
                selectedCameraProfile = cameraProfiles[i];
                break;
            }
        }

        // If nothing fits, selectedCameraProfile stays null and later reads of it throw.
        if (selectedCameraProfile == null)
            Debug.LogError("Did not find a suitable camera profile that is larger than " + shortSidePixels + " DP.");
	}

	void Start() {

		// Drag points are projected onto the rotor's front face plane, at z = -rotaryInradius.
		touchPlane = new Plane( Vector3.forward, new Vector3(marqueeRotor.transform.position.x, marqueeRotor.transform.position.y, -marqueeRotor.rotaryInradius));
		backTouchPlane = new Plane(Vector3.forward, new Vector3(marqueeRotor.transform.position.x, marqueeRotor.transform.position.y,  marqueeRotor.rotaryInradius));
		velocityHistory = new Queue<float>(VELOCITY_HISTORY_MAX);
		rotorTopY = marqueeRotor.transform.position.y + marqueeRotor.SlideHeight / 2f + selectedCameraProfile.verticalScrollPaddingTop;
	}

	void Update() {
		// Dividing by aspect makes the configured value act as a horizontal angle, so width stays
		// fixed as aspect changes.
		cam.fieldOfView = cameraFOV / cam.aspect;
		// Bounds are read before moving the camera, so this frame's checks use the previous
		// position.
		float cameraMinYPos = CameraIdealBottomY;
		float cameraMaxYPos = CameraIdealTopY;

		Vector3 cameraPos = cam.transform.position;
		cameraPos.z = cameraZoom;
		cam.transform.position = cameraPos;

		cam.nearClipPlane = selectedCameraProfile.nearPlane;
		cam.farClipPlane = selectedCameraProfile.farPlane;

		bool exceedsMaxBound = cam.transform.position.y > cameraMaxYPos;
		bool exceedsMinBound = cam.transform.position.y < cameraMinYPos;

		//User is touching the screen
		if ( Input.GetMouseButton(0)
			 && !isDetailsScreenVisible
			 && !isModalDialogVisible
			 && !isNavWindowVisible ) {
			if ( fingerState == FingerState.Dragging ) {

				// A finger on the screen cancels any snap-back tween already running.
				iTween.Stop( cam.gameObject );

				Vector3 currentMousePositionOnPlane = ScreenPointToScrollPlanePoint( Input.mousePosition );
				Vector3 camPos = cam.transform.position;
				float verticalDrag = mouseDownPointOnPlane.y - currentMousePositionOnPlane.y;

				if (( verticalDrag > 0f && exceedsMaxBound
					) || ( verticalDrag < 0f && exceedsMinBound )) {
					// Only drags pushing further out of bounds are damped; dragging back in moves
					// at full speed.
					verticalDrag *= overdragSlip;
					// Moving the anchor by the applied drag makes the next frame measure only new
					// finger movement.
					mouseDownPointOnPlane.y -= verticalDrag;
				}
				camPos.y += verticalDrag;
				if (Mathf.Abs(verticalDrag) > 0.001) {
					// Velocity is the camera's move this frame in units per second.
					velocityHistory.Enqueue( (camPos.y - cam.transform.position.y) / Time.deltaTime);		// vDIst / tDist = velocity
				}
				else {				// we push 2 0s because we want to balance out the 0s that will be added when the finger releases
					// Two zeros per still frame make a finger held still before release pull the
					// averaged flick toward zero.
					velocityHistory.Enqueue(0);
					velocityHistory.Enqueue(0);
				}
				while ( velocityHistory.Count > VELOCITY_HISTORY_MAX ) {		//dequeue the oldest velocities so we only have 6 values, velocityHistoryMax
					velocityHistory.Dequeue();
				}
				cam.transform.position = camPos;
			}
			else if ( fingerState == FingerState.Touching) {

				Vector3 delta = Input.mousePosition - initialMouseDownPosition;		//calculate touch delta, to determine if we can scroll or if user just clicked!
				float dx = Mathf.Abs(delta.x);
				float dy = Mathf.Abs(delta.y);
				// Vertical scroll starts on a mostly vertical swipe, or on a diagonal one only
				// once dy passes the long threshold.
				if( ( dx > shortSwipeThreshold && dy > longSwipeThreshold) ||
					(dx < shortSwipeThreshold && dy > shortSwipeThreshold) ) {
					mouseDownPointOnPlane = ScreenPointToScrollPlanePoint(Input.mousePosition);
					fingerState = FingerState.Dragging;
					base.SendMessage("IntentBeginRotorStackScroll", SendMessageOptions.DontRequireReceiver);
				}
			}
			else {
				initialMouseDownPosition = Input.mousePosition;
				fingerState = FingerState.Touching;
				// Read before the velocity is cleared, so a touch that stops a coasting scroll is
				// not also a tap.
				allowRotorClicks = (yVelocity == 0);
				velocityHistory.Clear();
				yVelocity = 0;
			}
		//User has raised finger, released the touch
		} else {
			if ( fingerState == FingerState.Dragging ) {

				yVelocity = 0;			//to find the speed to "continue", average out the last so many speeds
				// Count is taken before dequeuing because the loop empties the queue.
				float count = velocityHistory.Count;
				for( int i = 0; i < count; i++)
				{
					yVelocity += velocityHistory.Dequeue();
				}
				// An empty history leaves yVelocity at 0 instead of dividing by zero.
				if( count > 0) {
					yVelocity /= count;
				}
				yVelocity *= flickVelocityMultiplier;

			}
			else if ( exceedsMaxBound ) {
				// Outward velocity is bled off first; the snap-back starts only once it is within
				// one frame of friction.
				if ( yVelocity > overscrollFriction * Time.deltaTime ) {		//clamp the velocity to 0 when just one friction factor away, that way the snap back   will work
					yVelocity -= overscrollFriction * Time.deltaTime;
				}
				else
				{
					// Started only when no tween runs, so it is not restarted every frame.
					if (iTween.Count(cam.gameObject) == 0) {
						// Aims just inside the bound so the next frame no longer counts as out of
						// bounds.
						AnimateCameraTo( cameraMaxYPos - .01f, snapBackDuration );
					}
					yVelocity = 0;
				}
			}
			else if ( exceedsMinBound ) {
				if ( yVelocity < -overscrollFriction * Time.deltaTime ) {		//clamp the velocity to 0 when just one friction factor away, that way the snap back   will work
					yVelocity += overscrollFriction * Time.deltaTime;
				}
				else {
					if (iTween.Count(cam.gameObject) == 0) {
						//If we have scrollable content, snap to the bottom. Else, snap to the top
						if (RotorContentHeight > VisibleHeightOfPlane) {
							AnimateCameraTo(cameraMinYPos + .01f, snapBackDuration);
						} else {
							AnimateCameraTo( cameraMaxYPos - .01f, snapBackDuration );
						}
					}
					yVelocity = 0;
				}
			}
			else {
				yVelocity *= verticalFriction;
				// Cut to zero below 0.1 so coasting ends and taps are allowed again.
				if( Mathf.Abs(yVelocity) < .1f) {
					yVelocity = 0;
				}
			}
			// Velocity is not applied while a tween moves the camera, so the two never fight.
			if (iTween.Count(cam.gameObject) == 0)
				cam.transform.Translate( new Vector3( 0, yVelocity * Time.deltaTime, 0 ) );

			fingerState = FingerState.NotTouching;
		}


	}

    #region calcuations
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

    void CreateGenericDialog(ModalDialogController.DialogData dialogData) {
        isModalDialogVisible = true;
        dialogData.onCloseDialog += HandleDialogClosed;
    }

    void HandleDialogClosed(int buttonIndex) {
        isModalDialogVisible = false;
    }

    /// <summary>
    /// speed is the tween duration in seconds, not a rate; pos is not used.
    /// </summary>
    public void AnimateCameraTo(float yPosition, float speed) {
        Vector3 pos = cam.transform.position;
        pos.y = yPosition;

        iTween.MoveTo(cam.gameObject, iTween.Hash(
            "y", yPosition,
            "time", speed,
            "easetype", iTween.EaseType.easeOutCubic));
    }
    #endregion

    #region camera projection
    Vector3 ScreenPointToScrollPlanePoint ( Vector3 screenPoint ) {
        return ScreenPointToScrollPlanePoint( screenPoint, touchPlane );
    }

    Vector3 ScreenPointToScrollPlanePoint ( Vector3 screenPoint, Plane plane ) {
        Ray ray = cam.ScreenPointToRay( screenPoint );
        float distanceToPlaneIntersection;
        // A parallel ray gives distance 0, returning the ray origin.
        plane.Raycast( ray, out distanceToPlaneIntersection );
        return ray.GetPoint( distanceToPlaneIntersection );
    }
    #endregion

    private bool isDetailsScreenVisible = false;
    private bool isModalDialogVisible = false;
    private bool isNavWindowVisible = false;

    private CameraSettingsProfile selectedCameraProfile;
}
