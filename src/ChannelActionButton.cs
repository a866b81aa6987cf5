using UnityEngine;

/// <summary>
/// A channel screen's action button.
/// </summary>
public class ChannelActionButton : MonoBehaviour
{
}
