using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Singleton that turns screen pixels into DP (160 DP per inch), tracks the keyboard height, and
/// drives resize events through the handler tree.
/// </summary>
[ExecuteInEditMode]
public class LayoutManager : MonoBehaviour
{
	public enum ViewMode
	{
		All,
		Portrait,
		Landscape
	};
	
	public enum DeviceSizeCategory
	{
		All,
		Phone,
		Tablet
	};
	
	public enum Density
	{
		HD,
		SD
	}
	
	public UIRoot uiRoot;
	public ResizeEventHandler layoutUpdateRoot;
	
	public float minPortraitScreenDP;
	public float phoneSizeCutoff;

	public string[] backwardsKindleModels;

	[HideInInspector]
	public bool updateLayout;

	private float lastScreenWidth;
	private float lastScreenHeight;
	private bool isBackwardsKindle;
	private NativeInputListener nativeInputListener;
	private static float lastKnownKeyboardHeight;
	public static float DPWidth { get { return 160.0f * (Screen.width) / dpi; } }
	/// <summary>
	/// Keyboard height is in pixels and is subtracted before the conversion. At 320 dpi, a screen
	/// 1920 pixels high with a 640-pixel keyboard gives 640 DP.
	/// </summary>
	public static float DPHeight { get { return 160.0f * (Screen.height - lastKnownKeyboardHeight) / dpi; } }
	public static float KeyboardDPHeight { get { return 160.0f * lastKnownKeyboardHeight / dpi; } }
	public static float DPScale { get { return dpi / 160.0f; } }


	// Singleton that should only be initialized once per game
	private static LayoutManager instance = null;
	public static LayoutManager Instance { get { return instance; } }

	
	private void Awake()
    {
        // A duplicate manager destroys its whole GameObject and returns before subscribing, so
        // only the first instance listens.
        if (instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }

		// Check if this is a backwards Kindle device
		foreach (string model in backwardsKindleModels)
        {
			if (SystemInfo.deviceModel == model)
            {
				isBackwardsKindle = true;
				break;
			}
		}

		// Register with native input for need to reposition active inputs
		nativeInputListener = GameObject.FindWithTag ("Scene Scripts").GetComponent<NativeInputListener> ();
		nativeInputListener.onKeyboardChanged += HandleKeyboardHeightChanged;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}
	
	// Use this for initialization
	private void Start ()
    {
		lastScreenWidth = Screen.width;
		lastScreenHeight = Screen.height;

		uiRoot.gameObject.SetActive(true);
        // Start uses DPHeight, which excludes the keyboard. Update and the keyboard handler add
        // KeyboardDPHeight back, which gives the full screen height in DP.
        uiRoot.manualHeight = (int)DPHeight;
        updateLayout = true;
	}

	private static float getScreenResolution() {
		if (iPhone.generation == iPhoneGeneration.iPad1Gen ||
			iPhone.generation == iPhoneGeneration.iPad2Gen) {
			// Device reports a dpi of 132, which is wrong.
			return 162;
		} else {
			return Screen.dpi;
		}
	}
	
	// Update is called once per frame
	private void Update ()
    {
		// Comparing against cached sizes catches rotations and resizes without any platform
		// callback.
		if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height)
		{
			updateLayout = true;
			lastScreenWidth = Screen.width;
			lastScreenHeight = Screen.height;
            uiRoot.manualHeight = (int)DPHeight + (int)KeyboardDPHeight;
            layoutUpdateRoot.MakeDirty();
		}
		
		if (updateLayout)
		{
			BroadcastResizeEvent();
			updateLayout = false;
		}

		// On the listed device models both landscape orientations are swapped each frame, while
		// portrait orientations pass straight through.
		if (isBackwardsKindle)
        {
			if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
            {
				Screen.orientation = ScreenOrientation.LandscapeRight;
			} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			} else if (Input.deviceOrientation == DeviceOrientation.Portrait)
            {
				Screen.orientation = ScreenOrientation.Portrait;
			} else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
            {
				Screen.orientation = ScreenOrientation.PortraitUpsideDown;
			}
		}        
	}

	/// <summary>
	/// Runs two passes. UpdateDraw goes top-down in breadth-first order. UpdateLayout then goes
	/// bottom-up by popping the stack, so children are laid out before their parents measure them.
	/// Within an object, components run by updateOrderInObject, and siblings run in name order.
	/// </summary>
	private void BroadcastResizeEvent()
    {
		// Start a Breadth-First-Search on all children of layoutUpdateRoot
		Queue<Transform> bfsQueue = new Queue<Transform>();
		Stack<Transform> nodeStack = new Stack<Transform>();
		
		bfsQueue.Enqueue(layoutUpdateRoot.transform);
		nodeStack.Push(layoutUpdateRoot.transform);
		
		while (bfsQueue.Count > 0)
		{
			Transform checkObject = bfsQueue.Dequeue();
			
			// Get list of components to update
			List<ResizeEventHandler> components = checkObject.GetComponents<ResizeEventHandler>().OrderBy(p => p.updateOrderInObject).ToList();
			for (int i = 0; i < components.Count; i++)
            {
				components[i].UpdateDraw();
			}
			
			// Get list of child objects in order of name
			List<Transform> parentChildren = new List<Transform>();
			for (int i = 0; i < checkObject.childCount; i++)
            {
				parentChildren.Add(checkObject.GetChild(i));
			}
			parentChildren = parentChildren.OrderBy(p => p.name).ToList();
			for (int i = 0; i < parentChildren.Count; i++)
            {
				bfsQueue.Enqueue(parentChildren[i]);
				nodeStack.Push(parentChildren[i]);
			}
		}
		
		// Update layout for all
		while (nodeStack.Count > 0)
		{
			Transform checkObject = nodeStack.Pop();
			
			// Get list of components to update
			List<ResizeEventHandler> components = checkObject.GetComponents<ResizeEventHandler>().OrderBy(p => p.updateOrderInObject).ToList();
			for (int i = 0; i < components.Count; i++)
            {
				components[i].UpdateLayout();
			}
		}
	}

	// When the active input field is focused and the keyboardHeight in DP has a value, 
	// adjust the layout so that components can account for variable height change
	private void HandleKeyboardHeightChanged(float keyboardHeight) {
		// This is stored in pixels, as the DP properties divide it by dpi.
		lastKnownKeyboardHeight = keyboardHeight;
		updateLayout = true;
		// Needed to aligning the AnchorPoint with keyboard height update
		uiRoot.manualHeight = (int)DPHeight + (int)KeyboardDPHeight;
		layoutUpdateRoot.MakeDirty();
	}

	public Density density { get { return Density.HD; } }
	public static ViewMode Orientation { get {
			if (Screen.width > Screen.height)
				return ViewMode.Landscape;
			else return ViewMode.Portrait;
		} }
	public static DeviceSizeCategory DeviceCategory {  get {
			// Check the smallest dimension for size
			float checkMaxSize = Mathf.Min(DPWidth, DPHeight + KeyboardDPHeight);
			
			// If screen is above our device category, its Tablet!
			if (checkMaxSize < 450)
				return DeviceSizeCategory.Phone;
			else return DeviceSizeCategory.Tablet;
		} }
	public static float dpi {
		get
		{
			float retDpi = getScreenResolution ();
			// A dpi of 0 falls back to 160, so DP values equal pixels and division by zero is
			// avoided.
			if (retDpi == 0) retDpi = 160;
			return retDpi;
		} }

	public static float ToDP(float val)
    {
		return 160.0f * val / dpi;
	}
}
