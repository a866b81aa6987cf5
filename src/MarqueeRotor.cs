/*
 * Drives a rotor that comes to rest with a slide centered and highlighted, and rubber-bands back
 * when dragged or spun past the end of its data. RubberBandIsOOB, true while the front slide is
 * empty, switches dragging and spinning into a damped mode, and facing changes leave the highlight
 * alone until the rotor returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarqueeRotor : RotorBase
{
    public float snapToCenterSpeed;
    public float snapSpeedThreshold;
    public float rubberBandStrength;
    public float rubberBandThreshold;
    public float rubberBandReturnSpeed;

    public override int SelectedDataIndex
    {
        get {
            // While snapping, reports the destination slide's data rather than whichever slide is
            // passing the front.
            if(moveState == MoveState.Snapping)
                return slides[slideIndexToSnapTo].DataIndex;
            
            return base.SelectedDataIndex;
        }
    }

    public bool RubberBandIsOOB
    {
        get { return slides[FrontSlideIndex] != null && !slides[FrontSlideIndex].HasData(); }
    }
    
    protected override void Awake()
    {
        OnChangeFacingSlide += HandleChangeFacingSlide;
        base.Awake();
        StartCoroutine("CreateSlides");
    }

    private void OnDestroy()
    {
        OnChangeFacingSlide -= HandleChangeFacingSlide;
    }

    public override void SetSlideDataSet<T>(List<object> slideDataSet, int dataFacingIndex, bool reset = true)
    {
        var oldIsOOB = RubberBandIsOOB;
        
        base.SetSlideDataSet<T>(slideDataSet, dataFacingIndex, reset);

        // Highlighting is skipped while out of bounds, so new data that fills the front slide must
        // highlight it here.
        if(oldIsOOB && !RubberBandIsOOB)
            slides[FrontSlideIndex].highlighted = true;
    }

    public override void Tap(int slideIndex)
    {
        if(!slides[slideIndex].HasData() || !inputEnabled)
            return;
        
        SnapToSlideIndex(slideIndex, RotationDirection.Nearest, snapToCenterSpeed);
    }

    protected override void UpdateDragging(float angleBetweenTouches)
    {
        if(RubberBandIsOOB)
            transform.Rotate(Vector3.up, angleBetweenTouches / 3f);
        else
            base.UpdateDragging(angleBetweenTouches);        
    }

    protected override void UpdateSpinning()
    {
        if(RubberBandIsOOB)
        {
            // Out of bounds the speed loses rubberBandStrength of itself each frame, e.g. 0.2
            // keeps 80%, and below the threshold the rotor returns to the slide that is still
            // highlighted.
            spinStateVelocity *= 1f - rubberBandStrength;
            if(Mathf.Abs(spinStateVelocity) < rubberBandThreshold)
            {
                spinStateVelocity = 0;
                SnapToSlideIndex(HighlightedSlideIndex, RotationDirection.Nearest, rubberBandReturnSpeed);
            }
        }
        else
        {
            spinStateVelocity *= velocityFriction;
            if(Mathf.Abs(spinStateVelocity) < snapSpeedThreshold)
            {
                spinStateVelocity = 0;
                SnapToSlideIndex(FrontSlideIndex, RotationDirection.Nearest, snapToCenterSpeed);
            }
        }

        if(spinStateVelocity != 0)
            transform.Rotate(Vector3.up, spinStateVelocity * Time.deltaTime);
    }

    private void HandleChangeFacingSlide(RotorBase rotary)
    {
        if(RubberBandIsOOB)
            return;
        
        if(oldFrontSlideIndex >= 0 && oldFrontSlideIndex < transform.childCount)
            slides[oldFrontSlideIndex].highlighted = false;
        
        if(FrontSlideIndex >= 0 && FrontSlideIndex < transform.childCount)
            slides[FrontSlideIndex].highlighted = true;
    }
}
