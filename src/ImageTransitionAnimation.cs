/*
 * Animates a texture shell with iTween from a start position and scale to an end position and
 * scale, then raises onAnimComplete and hides itself. The object stays inactive from Awake until
 * Begin receives a non-null image.
 */
using System;
using UnityEngine;

public class ImageTransitionAnimation : MonoBehaviour {

	public float duration;
	public iTween.EaseType easeType;

	UITexture uiTexture;

	public event Action onAnimComplete;

	void Awake () {
		uiTexture = GetComponent<UITexture>();
		gameObject.SetActive (false);
	}

	// moves and scales an image shell to a location and position
	public void Begin(Texture2D image, Vector3 startPos, Vector3 startScale, Vector3 endPos, Vector3 endScale ) {
		if (image != null) {
			gameObject.SetActive (true);
			// Both ends copy z from the current transform: the end from its local position and the
			// start from its world position.
			endPos.z = transform.localPosition.z;
      startPos.z = uiTexture.transform.position.z;
			uiTexture.transform.position = startPos;
			uiTexture.transform.localScale = startScale;
			uiTexture.mainTexture = image;


			iTween.MoveTo(gameObject, iTween.Hash(
				"position", endPos,
				"time", duration,
				"islocal", true,
				"oncomplete", "HandleTransitionComplete",
				"oncompletetarget", gameObject,
				"easetype", easeType));
	
			iTween.ScaleTo(uiTexture.gameObject, iTween.Hash(
				"scale", endScale,
				"time", duration,
				"easetype", easeType));
		}
	}

	public void KillTransition() {
		iTween.Stop(gameObject);
		gameObject.SetActive(false);
	}

	void HandleTransitionComplete() {
		if (onAnimComplete != null) onAnimComplete();
		KillTransition ();
	}
}
