/*
 * Shows the sprite for the current status, or none for None. Setting status refreshes the sprites
 * at once, and Awake refreshes only if no set has run yet.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class InputStatusIcon : MonoBehaviour
{
	public enum Status {
		None,
		Approved,
		Loading,
		Declined
	}

	public UISprite approvedSprite;
	public UISprite loadingSprite;
	public UISprite declinedSprite;

	private UIInput uiInput;

	/// <summary>
	/// Set by RefreshStatus, so Awake skips its refresh once the status setter has already run.
	/// </summary>
	private bool isInitialized = false;
	private Status _status;
	public Status status {
		get { return _status; }
		set {
			_status = value;
			RefreshStatus();
		}
	}

	private void Awake()
	{
		if (!isInitialized)
        {
			RefreshStatus();
		}
	}

	private void RefreshStatus() {
		if (approvedSprite != null) {
            approvedSprite.gameObject.SetActive(status == Status.Approved);
		}

		if (loadingSprite != null) {
            loadingSprite.gameObject.SetActive(status == Status.Loading);
		}

		if (declinedSprite != null) {
            declinedSprite.gameObject.SetActive(status == Status.Declined);
		}

		isInitialized = true;
	}
}
