/*
 * Pins this UI element to a 3D scene object every LateUpdate: the target's world position plus
 * objectOffset is converted to a UI position, then offsetX/offsetY are added in local space, or
 * the previous local x/y is kept when ignoreX/ignoreY is set.
 */
using UnityEngine;

public class AnchorTo3DObject : MonoBehaviour 
{
	public string objectName;
	public Vector3 objectOffset;
	public float offsetX;
	public float offsetY;
	public bool ignoreX;
	public bool ignoreY;
	
	private GameObject anchor;

	// Use this for initialization
	void Awake () 
	{
		if(anchor == null)
		{
			anchor = GameObject.Find(objectName);
		}
	}
	
	public void SetAnchor(GameObject anchor)
	{
		this.anchor = anchor;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		if(!Application.isPlaying && anchor == null)
		{
			anchor = GameObject.Find(objectName);
		}

		Vector3 curPos = transform.localPosition;
		transform.position = RotorCameraManager.WorldPositionToUIPosition(anchor.transform.position+objectOffset);
		
		Vector3 newPos = transform.localPosition;

		if(ignoreX)
		{
			newPos.x = curPos.x;
		}
		else
		{
			newPos.x += offsetX;
		}
		
		if(ignoreY)
		{
			newPos.y = curPos.y;
		}
		else
		{
			newPos.y += offsetY;
		}

		// Local z always keeps its previous value.
		newPos.z = curPos.z;
		
		transform.localPosition = newPos;
	}
}
