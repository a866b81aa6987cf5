using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotorBase : MonoBehaviour
{
	/// <summary>
	/// Number of per-frame drag velocities kept; EndDrag averages them to get the throw speed.
	/// </summary>
	public const int VELOCITY_HISTORY_MAX = 6;
	
	/// <summary>
	/// Raised when the slideIndex facing forward becomes different than prvSlideIndex (delta angle between touches >= 2*PI/slideCount)
	/// </summary>
	public event Action<RotorBase> OnChangeFacingSlide;

	public event Action<RotorBase> OnBeginDrag;

	public event Action<RotorBase> OnEndDrag;

	public event Action<RotorBase> OnRotate;

	public event Action<RotorBase> OnSnapToFacingSlide;

	public event Action<RotorBase> OnAllSlidesCreated;

	public event Action<RotorBase> OnGrow;

	public event Action<RotorBase> OnShrink;
		

	 // number of slides that will be placed on rotor
	public int slideCount;
	
	public float rotaryInradius;
	public float slideHeightAspectRatioLandscape;
	public float slideHeightAspectRatioPortrait;
	public int slidesToCreatePerFrame = 1;
	public GameObject slideGameObjectPrefab;
	
	public float throwFriction;

	public bool inputEnabled;

	public float throwVelocityMultiplier;

	public float amountToZoom;

	public bool createSlidesInCoroutine;

	public enum MoveState
	{
		Dragging = 0,
		Snapping = 1,
		Spinning = 2
	}

	public enum RotationDirection
	{
		Nearest = 0,
		Clockwise = 1, // positive 
		CounterClockwise = 2 // negative
	}
		
	protected MoveState moveState = MoveState.Spinning;
		
	/// <summary>
	/// Holds the state of rotary during the last Update call
	/// </summary>
	protected Quaternion lastRotaryRotation;
	
	
	/// <summary>
	/// List of slides along with their indicies corresponding to their order along the set
	/// 
	/// DO NOT MODIFY CONTENTS OR CONTENTS OF SLIDES ARRAY
	/// </summary>
	protected List<object> slidesData;

	/// <summary>
	/// Points to the next left data piece
	///
	/// default to -1, call -1 only when slidesData is null or when there are less slides than rotor slides
	/// </summary>
	protected int leftDataCutoff;

	/// <summary>
	/// Points to next right data piece
	///
	/// default to -1, call -1 only when slidesData is null or when there are less slides than rotor slides
	/// </summary>
	protected int rightDataCutoff;
	
	protected float spinStateVelocity;
	protected float velocityFriction;

	protected int oldFrontSlideIndex;
	
	protected float targetAngle;
	protected float rotateToTargetSpeed;

	protected int slideIndexToSnapTo;

	protected int slidesCreated;

	private Vector3 newVectorToTouch;
	private Vector3 prevVectorToTouch;

	private Queue<float> velocityHistory;
	
	private bool isPortrait;

	private CapsuleCollider rotorStackCollider;

	private float currSnapSpeed;

	private RotationDirection snapDirection;

	private float slidePieAngle;

	private Dictionary<int, int> slideDataIndexMap;

	private bool isDisabled;

	#region Properties
	
	public int FrontSlideIndex { get; private set; }

	public int BackSlideIndex
	{
		get
		{
			// The back slide is half a turn from the front. For 8 slides and front 6, 6+4=10 wraps
			// to 2.
			int backIndex = FrontSlideIndex + Mathf.FloorToInt(slideCount * .5f);
			return backIndex > slideCount - 1 ? backIndex - slideCount : backIndex;
		}
	}

	public virtual int SelectedDataIndex
	{
		get {
			// While snapping, report the destination slide's data so a selection does not flicker
			// through the slides passed on the way.
			if (moveState == MoveState.Snapping)
			{
				return slideDataIndexMap[slideIndexToSnapTo];
			}

			return slideDataIndexMap[FrontSlideIndex];
		}
	}

	public float SlideWidth 
	{
		// Width of one side of a regular polygon with the given inradius. For 8 slides and radius
		// 1, 2*tan(22.5°) is about 0.83.
		get {return 2 * rotaryInradius * Mathf.Tan (Mathf.PI / slideCount);}
	}

	public float SlideHeight
	{
		get {return SlideWidth * (Screen.width > Screen.height? slideHeightAspectRatioLandscape : slideHeightAspectRatioPortrait);}
	}
	
	public bool IsDragging 
	{
		get {return moveState == MoveState.Dragging;}
	}
	
	#endregion
	
	
	// Keeps a list of all the rotarys indices and it's slide index
	public List<RotarySlide> slides{ get; private set; }

	/// <summary>
	/// Returns -1 if no slide is highlighted
	/// </summary>
	public int HighlightedSlideIndex
	{
		get
		{
			for (int i = 0; i < slideCount; i++)
			{
				if (slides[i] != null && slides[i].highlighted)
				{
					return i;
				}
			}
			
			return -1;
		}
	}
	
	public bool AreAllSlidesCreated
	{
		get {return slides != null && slides.Count == slideCount;}
	}

	public bool BuildingRotorSlides { get; private set;}

	#region MonoBehaviour
	
	protected virtual void Awake()
	{		
		// The list is filled with nulls so slides can be assigned by index while CreateSlides runs
		// across frames.
		slides = new List<RotarySlide>(slideCount);

		// Initialize set slides to hold null references
		for (int i = 0; i < slideCount; i++) 
		{
			slides.Add(null);
		}

		lastRotaryRotation = transform.rotation;
		velocityHistory = new Queue<float>(VELOCITY_HISTORY_MAX);

		isPortrait = Screen.width < Screen.height;
		FrontSlideIndex = 0;
		
		// Requires an object tagged "Scene Scripts" with a RotorStackController in the scene;
		// touch raycasts and zoom use its collider.
		rotorStackCollider = GameObject.FindWithTag("Scene Scripts").GetComponent<RotorStackController>().rotorStackCollider;
		
		// Degrees per slide; FrontSlideIndex is the rotor's y angle divided by this value.
		slidePieAngle = 360f / slideCount;

		slideDataIndexMap = new Dictionary<int, int>(slideCount);
		for (int i = 0; i < slideCount; i ++)
		{
			// -1 marks a slide with no data index.
			slideDataIndexMap[i] = -1;
		}
	}

	protected virtual void Update() 
	{
		// Data offsets shift only when the rotation actually changed, which keeps the streaming
		// window in step with FrontSlideIndex.
		if (transform.rotation != lastRotaryRotation)
		{
			UpdateFacingSlide();

			UpdateSlideDataOffsets();

			if (OnRotate != null)
			{
				OnRotate(this);
			}
		
			lastRotaryRotation = transform.rotation;
		}

		UpdateRotorOrientation();
	}

	protected virtual void LateUpdate()
	{
		UpdateRotation();
	}

	protected virtual void OnDisable()
	{
		if (BuildingRotorSlides)
		{
			// Coroutines stop while the object is disabled, so the build is stopped here by name
			// and resumed in OnEnable from slidesCreated.
			StopCoroutine("CreateSlides");
		}

		isDisabled = true;
	}

	protected virtual void OnEnable()
	{
		if (BuildingRotorSlides && isDisabled)
		{
			StartCoroutine("CreateSlides");
		}

		isDisabled = false;
	}
	#endregion
	
	/// <summary>
	/// Set's the slideDataSet
	/// Caller is responsible for taking slideDataSet which is less than the number of slides on the rotor
	/// and repeatedly setting it into slideDataSet until slideDataSet.Count == 0 || index > slideCount - 1
	/// 
	/// Always back-align the slideDataSet e.g. element indexed at slideDataSet.Count - 1 will be set to be in front of the rotor
	/// </summary>
	public virtual void SetSlideDataSet<T>(List<object> slideDataSet, int dataFacingIndex, bool reset = true)
	{
		// A facing index of 0 resets the streaming window. For 20 items and 8 slides the left
		// cutoff is 20+1-4=17 and the right cutoff is floor(3.5-0.5)=3.
		if (dataFacingIndex == 0)
		{
			leftDataCutoff = -1;
			rightDataCutoff = -1;
			
			if (slideDataSet != null && slideDataSet.Count > slideCount)
			{
				// The cutoffs stay -1 when the data fits on the rotor, because no streaming
				// happens then.
				leftDataCutoff = slideDataSet.Count + 1 - Mathf.CeilToInt(slideCount * .5f);
				rightDataCutoff = Mathf.FloorToInt((slideCount - 1) * .5f - 0.5f);
			}
		}

		PopulateSlideComponentsWithData(slideDataSet, dataFacingIndex);

		if (slideDataSet == null)
		{
			RotateToSlide(0);
			spinStateVelocity = 0f;
		} else if (reset)
		{
			RotateToSlide(GetSlideIndex(dataFacingIndex));		
		}
	}
	
	/// <summary>
	/// Snaps rotary to specified slide index
	/// 
	/// If err in snapping, does not snap to slide
	/// </summary>
	public void SnapToSlideIndex(int slideIndex, RotationDirection snapDirection, float snapSpeed)
	{
		currSnapSpeed = snapSpeed;

		float angularDist = GetAngularDistanceToSlide(slideIndex, RotationDirection.Nearest);
		// Already facing the slide, so no snap state is entered and no event is raised.
		if (Mathf.Abs(angularDist) < .001)
		{
			return;
		}
		
		// For sake of responsiveness, if error in snap, don't snap to slide
		if (slideIndex >= slideCount)
		{
			return;
		}
			
		moveState = MoveState.Snapping;
		slideIndexToSnapTo = slideIndex;

		this.snapDirection = snapDirection;
		
		if (OnSnapToFacingSlide != null)
		{
			OnSnapToFacingSlide(this);
		}
	}
		
	/// <summary>
	/// Takes an index and rotates to the index on the rotorslide
	/// </summary>
	/// <param name="slideIndex">Slide index.</param>
	public void RotateToSlide(int slideIndex)
	{
		// This check accepts slideIndex == slideCount, which GetAngularDistanceToSlide treats as a
		// full turn.
		if (slideIndex < 0 || slideIndex > slideCount)
		{
			throw new Exception("Cannot rotate to slide " + slideIndex + " because it is out of bounds.");
		}
		
		slideIndexToSnapTo = slideIndex;				
		float angularDist = GetAngularDistanceToSlide(slideIndex, RotationDirection.Nearest);

		transform.Rotate(Vector3.up, angularDist);
		UpdateFacingSlide();
	}
	
	public void BeginDrag()
	{		
		if (moveState == MoveState.Dragging || !inputEnabled)
		{
			return;
		}
		
		// Begin drag
		moveState = MoveState.Dragging;
		
		// alter velocity
		velocityFriction = 1;
		
		// Only the horizontal direction from the rotor centre to the touch matters for the spin
		// angle.
		prevVectorToTouch = GetTouchPointOnRotor(Input.mousePosition) - transform.position; 
		prevVectorToTouch.y = 0;

		if (OnBeginDrag != null)
		{
			OnBeginDrag(this);
		}
	}
	
	public void EndDrag()
	{
		if (moveState == MoveState.Spinning)
		{
			return;
		}
		
		moveState = MoveState.Spinning;
		
		// Take velocityHistory and average
		float velTotal = velocityHistory.Count;
		
		velocityFriction = throwFriction;
		
		spinStateVelocity = 0f; 
		for (int i = 0; i < velTotal; i ++)
		{
			spinStateVelocity += velocityHistory.Dequeue();
		}
		
		if (velTotal > 0) 
		{
			spinStateVelocity /= velTotal;
		}

		spinStateVelocity *= throwVelocityMultiplier;
		
		if (OnEndDrag != null)
		{
			OnEndDrag(this);
		}
	}

	public void Grow()
	{
		// A zoom of 1 would not change the scale, so no tween is started and no event is raised.
		if (amountToZoom == 1)
		{
			return;
		}

		Hashtable ht = iTween.Hash("x", amountToZoom, "y", amountToZoom, "z", amountToZoom,
		                           "time", 0.25f, "easetype", iTween.EaseType.easeInSine);
		iTween.ScaleTo(gameObject, ht);
		// The stack collider is scaled together with the rotor so touch raycasts still land on the
		// visible rotor.
		iTween.ScaleTo(rotorStackCollider.gameObject, ht);
		if (OnGrow != null)
		{
			OnGrow(this);
		}
	}
	
	public void Shrink()
	{
		if (amountToZoom == 1)
		{
			return;
		}
		
		Hashtable ht = iTween.Hash("x", 1f, "y", 1f, "z", 1f,
		                           "time", 0.25f);
		iTween.ScaleTo(gameObject, ht);
		iTween.ScaleTo(rotorStackCollider.gameObject, ht);
		if (OnShrink != null)
		{
			OnShrink(this);
		}
	}
		
	/// <summary>
	/// Invokes delegate to take reaction to that single tap
	/// </summary>
	public virtual void Tap(int slideIndex)
	{

	}

	/// <summary>
	/// Gets the Slide Index that the given data piece is located on
	///
	/// Returns -1 if dataIndex is not located on the rotor
	/// </summary>
	public int GetSlideIndex(int dataIndex)
	{
		for (int i = 0; i < slideCount; i ++)
		{
			if (slideDataIndexMap[i] == dataIndex)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Instantiate's and populates spinn set slide gameObjects
	/// 
	/// Slides created with gameobject transform's pivots in context with rotary, center of rotary's rotator with z
	/// Default slide0 to be at Z
	/// </summary>
	public IEnumerator CreateSlides()
	{
		BuildingRotorSlides = true;

		if (slides == null)
		{
			Debug.Log("CreateSlides cannot be called until Awake() is called.");
			yield return new WaitForEndOfFrame();
		}

		// Starts at slidesCreated so a build resumed from OnEnable does not duplicate slides.
		for (int slideIndex = slidesCreated; slideIndex < slideCount; slideIndex++)
		{
			GameObject slideGameObject = (GameObject) Instantiate(slideGameObjectPrefab);
			
			slideGameObject.name = name + " Slide " + slideIndex;
			
			slideGameObject.transform.parent = transform;

			RotarySlide rotarySlide = slideGameObject.GetComponent<RotarySlide>();
			slides[slideIndex] = rotarySlide;
			
			rotarySlide.SetSize(SlideWidth, SlideHeight);

			rotarySlide.rotorIndex = slideIndex;
			rotarySlide.rotor = this;
			
			// The angle starts at -90°, so slide 0 sits at -z*radius. Each next slide adds
			// 360/slideCount degrees.
			float slideFacingAngle = (float) slideIndex / slideCount * 2 * Mathf.PI - (.5f * Mathf.PI);
			slideGameObject.transform.localPosition = new Vector3((Mathf.Cos(slideFacingAngle) * rotaryInradius), 0, Mathf.Sin(slideFacingAngle) * rotaryInradius);
			slideGameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, (-slideFacingAngle * 180f / Mathf.PI) - 90, 0)); 
		
			rotarySlide.highlighted = (slideIndex == FrontSlideIndex);

			// Data assigned before the slide existed is applied now.
			int dataIndexForSlide = slideDataIndexMap[slideIndex];
			if (dataIndexForSlide != -1)
			{
				rotarySlide.SetSlideData(slidesData[dataIndexForSlide], dataIndexForSlide);
			}
			
			slidesCreated++;
			HandleSlideCreated(rotarySlide);

			// With slidesToCreatePerFrame at 0 this modulo throws.
			if (createSlidesInCoroutine && slideIndex % slidesToCreatePerFrame == 0)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		BuildingRotorSlides = false;

		if (OnAllSlidesCreated != null)
		{
			OnAllSlidesCreated(this);
		}
	}

	/// <summary>
	/// Populates slide components with slideDataSet, indexed based on dataFacingIndex
	/// </summary>
	private void PopulateSlideComponentsWithData(List<object> slideDataSet, int dataFacingIndex)
	{
		if (slideDataSet == null)
		{
			for (int i = 0; i < slideCount; i++)
			{
				if (slides[i] != null)
				{
					slides[i].SetSlideData(null, -1);
				}
				
				slideDataIndexMap[i] = -1;
			}
			
			slidesData = slideDataSet;
			return;
		}
		// Only need to populate set slides if the slide dataSet is less than or equal to the total number of set slides
		if (slideDataSet.Count <= slideCount)
		{
			// When the data fits, slide i gets data i and the remaining slides are cleared.
			slidesData = slideDataSet;
			for (int rotorDataIndex = 0, i = 0; rotorDataIndex < slideCount; rotorDataIndex ++, i ++)
			{
				if (i <= slidesData.Count - 1)
				{
					if (slides[rotorDataIndex] != null)
						slides[rotorDataIndex].SetSlideData(slidesData[i], i);

					slideDataIndexMap[rotorDataIndex] = i;
				} else
				{
					if (slides[rotorDataIndex] != null)
						slides[rotorDataIndex].SetSlideData(null, -1);
					slideDataIndexMap[rotorDataIndex] = -1;
				}
			}
		}
		else
		{
			// If we already have a slide dataset and the transition to equal size dataset, allow for a smoother user experience.
			// Don't update the offsets
			if (slidesData != null && slidesData.Count == slideDataSet.Count)
			{
				// Fill in items to fade
				for (int i = 0; i < Mathf.FloorToInt(slideCount / 2); i ++)
				{
					int toSlideDataIndex = (i + dataFacingIndex) % slidesData.Count;
					if (slidesData[toSlideDataIndex] == null && slideDataSet[toSlideDataIndex] != null)
					{
						// Slide to update will be backwards starting at dataFacingIndex - 1
						// Only want to update the postive right side numbers of the values we have
						// Restrict to bounds of slide count
						int dataSlideIndex = (slideCount + dataFacingIndex + i) % slideCount;
						if (slides[dataSlideIndex] != null)
							slides[dataSlideIndex].SetSlideData(slideDataSet[toSlideDataIndex], toSlideDataIndex);

						slideDataIndexMap[dataSlideIndex] = toSlideDataIndex;
					}
				}

				// Fill in items to fade out
				for (int i = 0; i < Mathf.FloorToInt(slideCount / 2); i ++)
				{
					int toSlideDataIndex = (slidesData.Count + dataFacingIndex - i - 1) % slidesData.Count; 
					if (slidesData[toSlideDataIndex] == null && slideDataSet[toSlideDataIndex] != null)
					{
						// Slide to update will be backwards starting at dataFacingIndex - 1
						// Only want to update the negative left side numbers of the values we have
						// Restrict to bounds of slide count
						int dataSlideIndex = (slideCount + toSlideDataIndex % slideCount - slidesData.Count % slideCount) % slideCount;	
						if (slides[dataSlideIndex] != null)
							slides[dataSlideIndex].SetSlideData(slideDataSet[toSlideDataIndex], toSlideDataIndex);

						slideDataIndexMap[dataSlideIndex] = toSlideDataIndex;
					}
				}
				
				slidesData = slideDataSet;
			}
			else
			{
				// Start at the beginning and populate forward
				slidesData = slideDataSet;
				// The first half of the slides gets data 0 onward, and the rest gets the data tail
				// counted backward from the end. This matches the cutoffs set in SetSlideDataSet.
				for (int slideIndex = 0, dataIndex = 0; slideIndex < Mathf.FloorToInt(slideCount / 2); slideIndex ++, dataIndex ++)
				{
					if (slides[slideIndex] != null)
						slides[slideIndex].SetSlideData(slidesData[dataIndex], dataIndex);

					slideDataIndexMap[slideIndex] = dataIndex;
				}
				
				// Start at end and populate backwards
				for (int slideIndex = slideCount - 1, dataIndex = slidesData.Count - 1; slideIndex >= Mathf.FloorToInt(slideCount / 2); slideIndex --, dataIndex --)
				{
					if (slides[slideIndex] != null)
						slides[slideIndex].SetSlideData(slidesData[dataIndex], dataIndex);

					slideDataIndexMap[slideIndex] = dataIndex;
				}
			}
		}
	}
	
	protected virtual void UpdateRotation()
	{
		switch (moveState)
		{
			case MoveState.Dragging:
				newVectorToTouch = GetTouchPointOnRotor(Input.mousePosition) - transform.position;
				newVectorToTouch.y = 0;
				
				// can't grab rotor
				if (newVectorToTouch == Vector3.zero)
				{
					newVectorToTouch = prevVectorToTouch;
				}
			
				
				// Update position
				float newAngle = 0f;
				if (newVectorToTouch != prevVectorToTouch)
				{
					newAngle = GetShortestAngleBetween(prevVectorToTouch, newVectorToTouch);
					// Stored in degrees per second; EndDrag averages these and multiplies the
					// result by throwVelocityMultiplier.
					velocityHistory.Enqueue(newAngle / Time.deltaTime);

					UpdateDragging(newAngle);
				
					// Record velocity
					prevVectorToTouch = newVectorToTouch;
				}
				else
				{
					// Recording zero when the finger does not move lets a held touch release with
					// little or no spin.
					velocityHistory.Enqueue(0);
				}
			
				// Remove old velocities
				while (velocityHistory.Count > VELOCITY_HISTORY_MAX)
				{
					velocityHistory.Dequeue();
				}

				break;
			
			case MoveState.Spinning:
				UpdateSpinning();
				
				break;
			
			default:
				float angularDistToSlide = GetAngularDistanceToSlide(slideIndexToSnapTo, snapDirection);
				
				// close enough
				if (Mathf.Abs(angularDistToSlide) <= .001f)
				{
					moveState = MoveState.Spinning;
					return;
				}
			
				UpdateSnapping(angularDistToSlide);
				
				break;
		}
	}

	protected virtual void UpdateDragging(float angleBetweenTouches)
	{
		transform.Rotate(Vector3.up, angleBetweenTouches);
	}
	
	protected virtual void UpdateSpinning()
	{
		// Apply friction
		spinStateVelocity *= velocityFriction;
	
		transform.Rotate(Vector3.up, spinStateVelocity * Time.deltaTime);
	}

	protected virtual void UpdateSnapping(float angleToDestination)
	{
		// Proportional easing: each frame covers a share of the remaining angle, so the motion
		// slows near the target. It stops within 0.001°.
		transform.Rotate(Vector3.up, angleToDestination * Time.deltaTime * currSnapSpeed);			
	}

	/// <summary>
	/// Returns the signed angle between newVector and originalVector
	/// </summary>
	protected float GetShortestAngleBetween(Vector3 originalVector, Vector3 newVector)
	{
		Vector3 perpAxis = Vector3.Cross(Vector3.up, originalVector);
		// The sign comes from the side of originalVector on which newVector lies around the up
		// axis, because Vector3.Angle is unsigned.
		float sign = Vector3.Dot(newVector, perpAxis) > 0 ? 1 : -1;

		return Vector3.Angle(newVector, originalVector) * sign;
	}
	
	private void UpdateSlideDataOffsets()
	{
		// Streaming runs only when the data is larger than the rotor. Each one-step front change
		// refills the slide next to the back with the next data past the cutoff.
		if (slidesData != null && slidesData.Count > slideCount && oldFrontSlideIndex != FrontSlideIndex)
		{
			int dataIndexToReplace = -1;
			int slideIndexToUpdate = -1; // the slide the applies to the data

			int deltaFacingIndex = -1;
			// Going between the last slide and 0 is a step of one, not a jump of slideCount-1.
			if (FrontSlideIndex == slideCount - 1 && oldFrontSlideIndex == 0)
			{
				deltaFacingIndex = -1;
			} 
			else if (FrontSlideIndex == 0 && oldFrontSlideIndex == slideCount - 1)
			{
				deltaFacingIndex = 1;
			}
			else
			{
				deltaFacingIndex = FrontSlideIndex - oldFrontSlideIndex;
			}

			// Wrap the offsets if you have moved the dataIndex cutoffs out of bounds
			leftDataCutoff += deltaFacingIndex;
			if (leftDataCutoff < 0)
			{
				leftDataCutoff += slidesData.Count;
			}
			else if (leftDataCutoff > slidesData.Count - 1) 
			{
				leftDataCutoff -= slidesData.Count;
			}
			
			rightDataCutoff += deltaFacingIndex;
			if (rightDataCutoff < 0)
			{
				rightDataCutoff += slidesData.Count;
			}
			else if (rightDataCutoff > slidesData.Count - 1) 
			{
				rightDataCutoff -= slidesData.Count;
			}

			// Now find the data index and the slide index it belongs to
			if (FrontSlideIndex == 0 && oldFrontSlideIndex == slideCount - 1)
			{
				// From the beggining of slideIndexCounter
				dataIndexToReplace = rightDataCutoff;

				// Rotating counter-clockwise, we go to the place right before the back.
				slideIndexToUpdate = BackSlideIndex == 0 ? slideCount - 1 : BackSlideIndex - 1;
			} else if (FrontSlideIndex == slideCount - 1 && oldFrontSlideIndex == 0)
			{
				dataIndexToReplace = leftDataCutoff;

				// Rotating clockwise, we go to the place right aftet the back
				slideIndexToUpdate = BackSlideIndex == slideCount - 1 ? 0 : BackSlideIndex + 1;
			} else if (FrontSlideIndex > oldFrontSlideIndex)
			{
				dataIndexToReplace = rightDataCutoff;

				// Rotating counter-clockwise, we go to the place right before the back.
				slideIndexToUpdate = BackSlideIndex == 0 ? slideCount - 1 : BackSlideIndex - 1;
			} else if (FrontSlideIndex < oldFrontSlideIndex)
			{
				dataIndexToReplace = leftDataCutoff;

				// Rotating clockwise, we go to the place right aftet the back
				slideIndexToUpdate = BackSlideIndex == slideCount - 1 ? 0 : BackSlideIndex + 1;

			}

			if (slides[slideIndexToUpdate] != null)
				slides[slideIndexToUpdate].SetSlideData(slidesData[dataIndexToReplace], dataIndexToReplace);

			slideDataIndexMap[slideIndexToUpdate] = dataIndexToReplace;
		}
	}
	
	private void UpdateFacingSlide()
	{
		// Note indices are clock-wise increments
		oldFrontSlideIndex = FrontSlideIndex;
		
		// The index is rounded to the nearest slice. A value that rounds up to slideCount wraps to
		// 0; for 8 slides at 350°, 350/45≈7.8 rounds to 8, which becomes 0.
		float currEulerAngle = transform.localRotation.eulerAngles.y % 360;

		int temp = Mathf.RoundToInt(currEulerAngle / slidePieAngle);
		FrontSlideIndex = temp > slideCount - 1 ? 0 : temp;

		if (oldFrontSlideIndex != FrontSlideIndex && OnChangeFacingSlide != null)
		{
			OnChangeFacingSlide(this);
		}
	}

	private void UpdateRotorOrientation()
	{
		if (slideHeightAspectRatioLandscape == slideHeightAspectRatioPortrait)
		{
			return;
		}
		
		bool isNowPortrait = Screen.width < Screen.height;
		if (isNowPortrait != isPortrait && slides != null)
		{
			for (int i = 0; i < slideCount; i++)
			{
				if (slides[i] != null)
				{
					slides[i].SetSize(SlideWidth, SlideHeight);
				}
			}
			
			isPortrait = isNowPortrait;
		}
	}
	
	
	private Vector3 GetTouchPointOnRotor(Vector3 screenPoint)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPoint);
		RaycastHit hitInfo;
		
		// The ray range is 100 units. A miss returns Vector3.zero, which UpdateRotation treats as
		// "no grab".
		if (rotorStackCollider.Raycast(ray, out hitInfo, 100))
		{
			return hitInfo.point;
		}
		
		return Vector3.zero;
	}
	
	/// <summary>
	/// Returns the angular distance in degrees
	/// 
	/// Max value returned is 360.
	/// </summary>
	private float GetAngularDistanceToSlide(int desiredSlideIndex, RotationDirection rotationDirection = RotationDirection.Nearest)
	{
		float desiredAngle = desiredSlideIndex * slidePieAngle;
		
		float currentAngle = transform.localRotation.eulerAngles.y % 360;
		
		float dAngle = desiredAngle - currentAngle;
		
		if (rotationDirection == RotationDirection.Nearest)
		{
			// The Nearest direction folds the difference into -180..180 so the rotor takes the
			// short way.
			if (dAngle > 180)
			{
				return dAngle - 360;
			} else if (dAngle < -180)
			{
				return dAngle + 360;
			} else
			{
				return dAngle;
			}
		} else if (rotationDirection == RotationDirection.Clockwise)
		{
			if (dAngle < 0)
			{
				return dAngle + 360;
			}
			
			return dAngle;
		} else
		{
			if (dAngle > 0)
			{
				return dAngle - 360;
			}
			
			return dAngle;
		}
	}
	
	protected virtual void HandleSlideCreated(RotarySlide rotarySlide)
	{
		
	}
}
