using UnityEngine;

/// <summary>
/// Depending on the equipment's slot value, the attachment point will either create its
/// associated clone as a child, or destroy an existing one if the provided clone is null.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified prefab to the attachment point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the same prefab again keeps the existing child. Passing null destroys the child
		// and creates nothing.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			// Destroy the previous child
			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;

				// Create the new child
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform c = mChild.transform;
				// The child is parented first and then given zeroed local values, so it sits
				// exactly on the point at unit scale.
				c.parent = t;
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
