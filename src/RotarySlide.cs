using UnityEngine;
using System;

/// <summary>
/// Size of RotarySlide object should be initially set before SetSize is called.
/// All position updates to slide should be carried out relative to the slide's parent Rotor
/// 
/// After slide is created, wait for call to SetSlideData
///  SetSlideData should be called so that RotarySlide can initialize its components with data
/// </summary>
public abstract class RotarySlide : MonoBehaviour
{
	/// <summary>
	/// Set only through SetSize, which also sizes the BoxCollider to these values with zero depth.
	/// </summary>
	public float SlideWidth { get; private set; }
	public float SlideHeight { get; private set; }
	
	public int DataIndex { get; private set; }

	
	[NonSerialized]
	public int rotorIndex;
	[NonSerialized]
	public RotorBase rotor;
	
	private bool slideDataInitialized;
	
	private bool _highlighted;
	private bool _isSlideOnScreen;
	
	
	#region Abstract methods

	/// <summary>
	///	Called when Start is invoked and SetSlideData has not been called
	/// </summary>
	protected abstract void OnNullSlideData();

	/// <summary>
	///	Called after SetSlideData is invoked and data is not null
	/// </summary>
	protected abstract void OnSlideData(object slideData);

	/// <summary>
	///	Called after SetSize is invoked after collider and slidewidth and slide height are set
	/// </summary>
	protected abstract void OnSetSize();

	#endregion

	#region Properties

	public virtual bool highlighted
	{
		get {return _highlighted;}
		set {_highlighted = value;}
	}

	public virtual bool isSlideOnScreen
	{
		get {return _isSlideOnScreen;}
		set {_isSlideOnScreen = value;}
	}

	#endregion

	#region MonoBehaviour functions

	protected virtual void Start()
	{
		// If start is called before we call SetSlideData, let's initialize the slide with null data
		if (!slideDataInitialized)
		{
			// -1 is the shared "no data" marker that HasData tests for.
			DataIndex = -1;
			OnNullSlideData();
		}
	}	
	
	#endregion
	
	public void SetSize(float slideWidth, float slideHeight)
	{
		SlideWidth = slideWidth;
		SlideHeight = slideHeight;
		
		// Create collider
		if (collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
			collider.isTrigger = true;
		}
		((BoxCollider) collider).size = new Vector3(slideWidth, slideHeight, 0);
		
		// Called last so that subclasses see the new width, height and collider size.
		OnSetSize();
	}

	public virtual bool HasData()
	{
		return DataIndex >= 0;
	}

	/// <summary>
	/// Assigns data to the rotor slide and populates the corresponding slide components with the data
	/// </summary>
	public void SetSlideData(object slideData, int dataIndex)
	{
		// Set before the callbacks so a later Start does not overwrite this data with the null
		// path.
		slideDataInitialized = true;
		if (slideData == null)
		{
			DataIndex = -1;
			OnNullSlideData();
		} else
		{
			DataIndex = dataIndex;
			OnSlideData(slideData);
		}
	}

	/// <summary>
	/// Builds a quad centred on the pivot. For width 2 and height 1 the corners run from (-1,-0.5)
	/// to (1,0.5), with UVs covering 0..1.
	/// </summary>
	protected Mesh CreateQuad(float width, float height)
	{
		float halfWidth = width * .5f;
		float halfHeight = height * .5f;
		
		var verts = new Vector3[]
			{
				new Vector3(-halfWidth, -halfHeight, 0),
				new Vector3(halfWidth, -halfHeight, 0),
				new Vector3(halfWidth, halfHeight, 0),
				new Vector3(-halfWidth, halfHeight, 0)
			};
		
		var uvs = new Vector2[]
			{
				new Vector2(0,0),
				new Vector2(1,0),
				new Vector2(1,1),
				new Vector2(0,1)
			};
		
		// Two triangles over the four corners, ordered 3,2,0 and 2,1,0.
		var tris = new int[]
			{
				3,2,0,
				2,1,0
			};
		
		var mesh = new Mesh();
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.triangles = tris;
		mesh.RecalculateNormals();
		
		return mesh;
	}
}
