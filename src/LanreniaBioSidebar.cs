using UnityEngine;

/// <summary>
/// The sidebar element that shows a user's bio on the profile screens.
/// </summary>
public class LanreniaBioSidebar : MonoBehaviour
{
}
