using UnityEngine;

/// <summary>
/// Receives the notifications that scene scripts send by message, and shows each as a toast.
/// </summary>
public class NotificationProcessor : MonoBehaviour
{
	private void CreateNotification(string message)
	{
		new SytarixUtils().showToast(message);
	}
}
