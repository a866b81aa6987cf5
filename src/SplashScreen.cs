/*
 * Keeps the GUI texture a centred square sized to the shorter screen side, also in the editor.
 * Example: 1920 by 1080 gives a 1080 square at -540.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SplashScreen : MonoBehaviour {
	private GUITexture texture;

	void Update() {
		if(texture == null) {
			texture = GetComponent<GUITexture>();
		}

		float camWidth = Camera.main.aspect > 1 ? Screen.height : Screen.width;
		Rect pixelInset = texture.pixelInset;
		pixelInset.x = -camWidth / 2;
		pixelInset.y = -camWidth / 2;
		pixelInset.width = camWidth;
		pixelInset.height = camWidth;
		texture.pixelInset = pixelInset;
	}
}
