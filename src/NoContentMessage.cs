/*
 * Fades a message panel from transparent to opaque over half a second, and measures how tall the
 * panel is in the 3D world after each layout change. Awake starts the tween, whose updates call
 * FadeNoContentPanel. Subclasses override the fade and completion hooks to fade extra widgets
 * along with the panel.
 */
using UnityEngine;

/// <summary>
/// Base class for No Content messages.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class NoContentMessage : ResizeEventHandler
{
	#region Inspector Hooks
	[System.NonSerialized]
	public AnchorTo3DObject anchor;
	public Transform uiToWorldAnchor;
	#endregion
	
	protected UIPanel uiPanel;
	
	public float heightIn3d
	{
		get;
		private set;
	}
	
	protected virtual void Awake()
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.0f, "to", 1.0f, "time", 0.5f, "onupdatetarget", gameObject, "onupdate", "FadeNoContentPanel"
			));
		
		uiPanel = GetComponent<UIPanel>();
		// Starts hidden so that the tween updates alone raise the alpha.
		uiPanel.alpha = 0.0f;
		
		anchor = GetComponent<AnchorTo3DObject>();
	}
	
	protected virtual void OnDestroy()
	{
		iTween.Stop(gameObject, "ValueTo");
	}
	
	protected virtual void FadeNoContentPanel(float value)
	{
		uiPanel.alpha = value;
		
		// The completion hook runs only when an update reports exactly 1.
		if (value == 1) HandleFadeInComplete();
	}
	
	protected virtual void HandleFadeInComplete()
	{
	}
	
	protected override bool OnUpdateLayout()
	{
		StartCoroutine("CalculateHeightIn3D");
		return true;
	}
	
	System.Collections.IEnumerator CalculateHeightIn3D()
	{
		// Measures 0.1 seconds after the layout event instead of at once.
		yield return new WaitForSeconds(0.1f);
		
		Bounds componentBounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
		
		float componentTop3D = RotorCameraManager.UICameraToWorldCamera(componentBounds.max).y;
		float componentBottom3D = RotorCameraManager.UICameraToWorldCamera(componentBounds.min).y;
		
		// The height is the world y distance between the converted top and bottom bounds.
		heightIn3d = componentTop3D - componentBottom3D;
	}
}
