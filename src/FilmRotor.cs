/*
 * Drives a rotor that can spin on its own and tells its slides whether it lies near the visible
 * camera area. Each frame Update measures how far the rotor sits past the camera's top and bottom
 * and, when either side crosses the proximity margin, pushes the result to the created slides and
 * raises OnIsNearCameraSpaceChanged. Autospin starts after new data, after a finished snap, and
 * autospinDelay seconds after a drag ends; starting a drag cancels a pending start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FilmRotor : RotorBase
{
    public event Action<FilmRotor> OnIsNearCameraSpaceChanged;
    public bool IsNearCameraSpace { get; private set; }
    public bool RotationEnabled {
		get {
			// Needs both the saved preference and more than four data items, so with four or fewer
			// the setter can store true and still stop the spin.
			return EvleniaPrefs.instance.carouselRotation && slidesData != null && slidesData.Count > 4;
		}
		set {
			EvleniaPrefs.instance.carouselRotation = value;
			if (RotationEnabled)
				BeginAutospin();
			else
				spinStateVelocity = 0.0f;
		}
	}
    
    public float autospinDelay;
    public float minAutospinSpeed;
    public float maxAutospinSpeed;
    public float proximityToCameraForTextureLoading;
    public float autospinSpeed;

    private float prevDistanceAboveCamera;
    private float prevDistanceBelowCamera;
    private RotorCameraManager cameraManager;

    protected override void Awake()
    {
        cameraManager = GameObject.Find("Scene Scripts").GetComponent<RotorCameraManager>();

        base.OnBeginDrag += HandleBeginDrag;
        base.OnEndDrag += HandleEndDrag;

        base.Awake();
        StartCoroutine("CreateSlides");
    }

    private void OnDestroy()
    {
        base.OnBeginDrag -= HandleBeginDrag;
        base.OnEndDrag -= HandleEndDrag;
    }
    
    protected override void Update()
    {
        base.Update();
        UpdateIsNearCameraSpace(true);
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        
        IsNearCameraSpace = false;
    }
    
    protected override void HandleSlideCreated(RotarySlide slide)
    {
        base.HandleSlideCreated(slide);
        // Slides created after the last crossing take the current state, since the broadcast only
        // reaches slides that existed then.
        slide.isSlideOnScreen = IsNearCameraSpace;
    }
    
    public void UpdateIsNearCameraSpace(bool checkIfChangeOccured)
    {
        // Each distance is positive while the rotor is farther than the margin past that camera
        // edge; e.g. camera top 500, rotor y 650, SlideHeight 200 and margin 100 give
        // 650-100-500-100 = -50, so it counts as near on that side.
        var distanceAboveCamera = GetDistanceAboveCamera() - proximityToCameraForTextureLoading;
        var distanceBelowCamera = GetDistanceBelowCamera() - proximityToCameraForTextureLoading;
        
        IsNearCameraSpace = distanceAboveCamera < 0 && distanceBelowCamera < 0;
        
        if(checkIfChangeOccured)
        {
            // A negative product means a distance changed sign since the last call, i.e. the
            // margin was crossed; the first call compares with zero and so never broadcasts.
            if(distanceAboveCamera * prevDistanceAboveCamera < 0 || distanceBelowCamera * prevDistanceBelowCamera < 0)
            {
                for(var i = 0; i < slideCount; i++)
                {
                    if(slides[i] != null)
                        slides[i].isSlideOnScreen = IsNearCameraSpace;
                }
                
                if(OnIsNearCameraSpaceChanged != null)
                    OnIsNearCameraSpaceChanged(this);
            }
        }
        
        prevDistanceAboveCamera = distanceAboveCamera;
        prevDistanceBelowCamera = distanceBelowCamera;
    }
	
    public override void SetSlideDataSet<T>(List<object> slideDataSet, int dataFacingIndex, bool reset = true)
	{
        base.SetSlideDataSet<T>(slideDataSet, dataFacingIndex, reset);

        if (slideDataSet == null)
        {
        	RotateToSlide(0);
			if (IsInvoking("BeginAutospin"))
				CancelInvoke("BeginAutospin");
        }
		else if (RotationEnabled)
			BeginAutospin();
	}

    protected override void UpdateSpinning()
    {
        // Catches the rotor spinning onto an empty slide once every slide exists; a negative spin
        // snaps counter-clockwise to the slide GetSlideIndex gives for data index Count-2, any
        // other to slide 0, and the spin stops.
        if (slidesData != null && slidesData.Count <= slideCount && AreAllSlidesCreated && !slides[FrontSlideIndex].HasData())
        {
            if (spinStateVelocity < 0)
                SnapToSlideIndex(GetSlideIndex(slidesData.Count - 2), RotationDirection.CounterClockwise, autospinSpeed);
            else
                SnapToSlideIndex(0, RotationDirection.Clockwise, autospinSpeed);

            spinStateVelocity = 0f;
        }
        else
            base.UpdateSpinning();
    }

    protected override void UpdateSnapping(float angleToDestination)
    {
        base.UpdateSnapping(angleToDestination);

        // A snap counts as finished within 0.001 of its target, which restarts autospin.
        if (Mathf.Abs(angleToDestination) <= 0.001f && RotationEnabled)
            BeginAutospin();
    }
	
    void BeginAutospin()
    {
    	// Both speeds at zero switch autospin off.
    	if(this.minAutospinSpeed == 0.0f && this.maxAutospinSpeed == 0.0f)
    		return;
        // Autospin only starts while the rotor is already in the Spinning state.
        if (moveState == MoveState.Spinning)
        {
            this.velocityFriction = 1.0f;
            spinStateVelocity = UnityEngine.Random.Range(this.minAutospinSpeed, this.maxAutospinSpeed);
        }
    }

    float GetDistanceAboveCamera()
    {
        return transform.position.y - SlideHeight / 2 - cameraManager.CurrentCameraTopY;
    }
    
    float GetDistanceBelowCamera()
    {
        return cameraManager.CurrentCameraBottomY - (transform.position.y + SlideHeight / 2);
    }

    private void HandleBeginDrag(RotorBase rotor)
    {
        if (IsInvoking("BeginAutospin"))
            CancelInvoke("BeginAutospin");
    }

    private void HandleEndDrag(RotorBase rotor)
    {
        if (RotationEnabled)
            Invoke("BeginAutospin", autospinDelay);
    }
}
