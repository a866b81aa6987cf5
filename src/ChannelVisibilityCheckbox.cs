using UnityEngine;

/// <summary>
/// The channel screen's public or private checkbox.
/// </summary>
public class ChannelVisibilityCheckbox : MonoBehaviour
{
}
