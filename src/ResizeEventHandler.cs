using UnityEngine;

/// <summary>
/// A generic way to handle listening to stage resize events.
/// This class uses a dirty-bit way of handling events so that
/// the update function can update it's state and perform apply work
/// based on those events.
/// </summary>

[ExecuteInEditMode]
public class ResizeEventHandler : MonoBehaviour, IComponentGenericizer
{
	public LayoutManager.ViewMode viewMode;
	
	public LayoutManager.DeviceSizeCategory deviceCategory;

	[System.NonSerialized]
	public bool isDirty = true;
	
	[System.NonSerialized]
	public bool isMessy = true;
	
	public int updateOrderInObject;
	
	private LayoutManager layoutManager;
	private bool layoutInitialized = false;
	
	private bool hasCheckedForWidgetOnLayout = false;

	// Since we layout in awake, if we don't end up laying out because the game object is inactive we need to make sure we do
	// it when we become active.
	protected virtual void OnEnable()
	{
		MakeDirty();
	}
	
	protected virtual void Start()
	{
 		// This is to handle weird Scroll View cases where being marked as dirty never reaches you.
		if (!layoutInitialized)
		{
			MakeDirty();
		}
	}
	
	public bool UpdateDraw()
	{
		if (!isDirty)
		{
			return false;
		}

		isDirty = false;

		if (LayoutManager.Orientation == viewMode || viewMode == LayoutManager.ViewMode.All)
		{
			if (LayoutManager.DeviceCategory == deviceCategory || deviceCategory == LayoutManager.DeviceSizeCategory.All)
			{
				OnUpdateDraw();
				return true;
			}
		}

		// Reached only when the draw was skipped for this orientation or device.
		layoutInitialized = true;
		
		return false;
	}
	
	protected virtual void OnUpdateDraw()
	{
	}
	
	public void UpdateLayout()
	{
		if (!isMessy)
		{
			return;
		}

		isMessy = false;
		
		if (LayoutManager.Orientation == viewMode || viewMode == LayoutManager.ViewMode.All)
		{
			if (LayoutManager.DeviceCategory == deviceCategory || deviceCategory == LayoutManager.DeviceSizeCategory.All)
			{
				var didLayout = OnUpdateLayout();

				// The widget warning is checked once per instance, and only after a layout
				// actually ran.
				if (didLayout && !hasCheckedForWidgetOnLayout)
				{
					if (GetComponent<UIWidget>() != null)
					{
						Debug.LogWarning("The " + name + " component on " + gameObject.name + " also has a widget component. Components of this type should not be on game objects with UIWidgets.");
					}

					hasCheckedForWidgetOnLayout = true;
				}
			}
		}
		
		layoutInitialized = true;
	}
	
	protected virtual bool OnUpdateLayout()
	{
		return false;
	}
	
	protected virtual void Update()
	{
		// So that we can be notified of changes happening at edit time.
		if (!Application.isPlaying)
		{
			MakeDirty();
		}
	}
	
	public void MakeDirty()
	{
		isDirty = true;
		isMessy = true;
		
		// Includes inactive children so they are current when they are enabled.
		var childHandlers = GetComponentsInChildren<ResizeEventHandler>(true);
		
		for (int i = 0; i < childHandlers.Length; i++)
		{
			childHandlers[i].isDirty = true;
			childHandlers[i].isMessy = true;
		}

		// Mark the parent handlers messy so that their layout is updated as well.
		for (var parentTransform = transform.parent; parentTransform != null; parentTransform = parentTransform.parent)
		{
			var parentHandlers = parentTransform.GetComponents<ResizeEventHandler>();
			
			for (var i = 0; i < parentHandlers.Length; i++)
			{
				// Parents only get a relayout, not a redraw.
				parentHandlers[i].isMessy = true;
			}
		}
		
		// In edit mode the singleton may not exist, so the scene is searched instead.
		if (layoutManager == null)
		{
			if (!Application.isPlaying)
			{
				layoutManager = FindObjectOfType(typeof(LayoutManager)) as LayoutManager;
			}
			else
			{
				layoutManager = LayoutManager.Instance;
			}
		}
		
		if (layoutManager != null)
		{
			layoutManager.updateLayout = true;
		}
	}

	/// <summary>
	/// Returns null when there is no ContainerFinder or it finds nothing. The warning is logged
	/// only when required is true.
	/// </summary>
	public Transform GetContainer(bool required)
	{
		var containerFinder = GetComponent<ContainerFinder>();
		
		if (containerFinder != null)
		{
			var finderFoundContainer = containerFinder.FindContainer();

			if (finderFoundContainer != null)
			{
				return finderFoundContainer;
			}
		}
		
		if (required)
		{
			Debug.LogWarning(gameObject.name + " could not find a container.", this);
		}

		// Just return null so maybe they have a fallback.
		return null;
	}

	public virtual void Genericize()
	{
	}
}
