/*
 * Crops or stretches a UITexture's UV rectangle so its texture fits the object's scale, and
 * recomputes whenever the texture or the scale changes.
 */
using UnityEngine;

[RequireComponent(typeof (UITexture))]
[ExecuteInEditMode]
public class AspectRatioSetting : MonoBehaviour {
	public enum AspectType
	{
		AspectFillTexture,
		FillTexture
	}

	public UITexture uiTexture;
	public AspectType aspectType;

	private Texture lastKnownTexture;
	private Vector3 lastKnownScale;

	void Awake() {
		if(uiTexture == null) {
			uiTexture = GetComponent<UITexture>();
		}
	}

	void Start () {
		if(uiTexture.mainTexture != null) {
			ResizeUVs();
		}
	}

	void LateUpdate () {
		// Only recomputes when the texture or the scale differs from the values recorded by the
		// last ResizeUVs call.
		if(uiTexture.mainTexture != lastKnownTexture || transform.localScale != lastKnownScale) {
			if(uiTexture.mainTexture != null) {
				ResizeUVs();
			}
		}
	}

	public void ResizeUVs()
	{
		// Recorded first so that LateUpdate stops recomputing until something changes again.
		lastKnownTexture = uiTexture.mainTexture;
		lastKnownScale = transform.localScale;

		if(aspectType == AspectType.AspectFillTexture) {
			// Resize UVs preserving aspect ratio
			float imageRatio = (float)lastKnownTexture.width / (float)lastKnownTexture.height;
			float uiRatio = transform.localScale.x / transform.localScale.y;

			// Example: a 200x100 texture (ratio 2) on a 100x100 scale (ratio 1) takes the else
			// branch, with width 0.5 and x 0.25, so the middle half is shown and the sides are
			// cropped.
			if(imageRatio < uiRatio) {
				float height = imageRatio/uiRatio;
				uiTexture.uvRect = new Rect(0.0f, (1.0f - height) * 0.5f, 1.0f, height);
			}
			else {
				float width = uiRatio/imageRatio;
				uiTexture.uvRect = new Rect((1.0f - width) * 0.5f, 0.0f, width, 1.0f);
			}
		}
		else if(aspectType == AspectType.FillTexture) {
			// Resize UVs filling the whole texture
			uiTexture.uvRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		}
	}
}
