/*
 * Looks up a scene object named containerName and returns its transform, or null if there is none.
 */
using UnityEngine;

public class ContainerFinder : MonoBehaviour {
	public string containerName;
	public Transform FindContainer()
	{
		GameObject container = GameObject.Find(containerName);
		return container != null ? container.transform : null;
	}
}
