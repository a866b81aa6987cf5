/*
 * Draws a text layer by configuring the Compositor's shared GUIText before its camera renders.
 * Offset and font size are halved to match the half-size render texture. When a maximum width is
 * set, the text is word-wrapped in place by measuring the GUIText after each word.
 */
using UnityEngine;

public class CompositeTextLayer : CompositeLayer
{
	public string text;
	public Vector2 pixelInset;
	public int size;
	public TextAlignment alignment;
	public TextAnchor anchor;
	public Color color;
	public int lineSpacing;
	public float maxAreaWidth;
	public int maxLines;
	
	public override void Prerender ()
	{
		Compositor compositor = Compositor.instance;
		
		compositor.compGuiText.gameObject.SetActive(isEnabled);
		compositor.compGuiTexture.gameObject.SetActive(false);
		
		compositor.compGuiText.text = text;
		
		// Example: a pixelInset of (100, 40) becomes a pixelOffset of (50, 20).
		var divisor = 2f;
		Vector2 realPixelInset = pixelInset;
		
		// pixelOffset fudges things by 50%
		realPixelInset.x = pixelInset.x / divisor;
		realPixelInset.y = pixelInset.y / divisor;

		compositor.compGuiText.pixelOffset = realPixelInset;
		
		
		// fontSize appears to be set based on a 2:1 resolution and will produce
		// fonts that are twice as large as intended
		compositor.compGuiText.fontSize = size / 2;
		compositor.compGuiText.alignment = alignment;
		compositor.compGuiText.anchor = anchor;
		compositor.compGuiText.color = color;
		compositor.compGuiText.lineSpacing = lineSpacing;
		
		// A width of zero skips wrapping.
		if(maxAreaWidth != 0) {
			FormatGuiTextArea(compositor.compGuiText, maxAreaWidth, maxLines);
		}
	}
	
	public override void Postrender ()
	{	

	}
	
	public static Rect FormatGuiTextArea(GUIText guiText, float maxAreaWidth, int maxLines)
	{
		// Tries each word on the GUIText itself and reads its screen rect; a word that pushes the
		// width past maxAreaWidth starts a new line instead. A maxLines of zero or less means no
		// limit. With maxLines 2, the first overflow makes a second line and the next overflow
		// appends "..." and stops. The returned rect is the last one measured.
		string[] words = guiText.text.Split(' ');
        string modifiedWords = string.Empty;
		Rect rect = new Rect();
		int numLines = 1;
		
		for (int i = 0; i < words.Length; i++)
        {
            guiText.text = modifiedWords + words[i] + " ";
            rect = guiText.GetScreenRect();
            
            if (rect.width > maxAreaWidth)
            {
				numLines ++;
				
				if (maxLines > 0 && numLines > maxLines) {
					modifiedWords += "...";
					break;
				}
				
                modifiedWords += "\n" + words[i] + " ";
            }
            else
                modifiedWords = guiText.text;
        }

        guiText.text = modifiedWords;
		
		return rect;
	}
}
