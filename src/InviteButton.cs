using UnityEngine;

/// <summary>
/// The sidebar button that invites a Facebook friend; the profile screen handles its click.
/// </summary>
public class InviteButton : MonoBehaviour
{
}
