using UnityEngine;

/// <summary>
/// Base of the elements a details screen places in its sidebar.
/// </summary>
public class SidebarElement : MonoBehaviour
{
}
