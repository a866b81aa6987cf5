/*
 * Shows a name as wrapped 3D text on a textured quad. Start chooses the dimmed or highlighted
 * background once. Slide data and null data both go through SetText.
 */
using UnityEngine;

public class MarqueeRotarySlide : RotarySlide {
	public GameObject backgroundGameObject;
	public GameObject textGameObject;
	public int maxTextLineLength;
	
	public Texture2D dimmedBackgroundTexture;
	public Texture2D highlightedBackgroundTexture;
	private MarqueeSlideData slideData;

	protected override void Start(){
		base.Start();
		if(highlighted){
			backgroundGameObject.GetComponent<MeshRenderer>().material.mainTexture = highlightedBackgroundTexture;
		}
		else{
			backgroundGameObject.GetComponent<MeshRenderer>().material.mainTexture = dimmedBackgroundTexture;
		}
	}

	
	protected override void OnSetSize(){
		backgroundGameObject.GetComponent<MeshFilter>().mesh = CreateQuad(SlideWidth, SlideHeight);
	}

	protected override void OnSlideData(object slideData){
		this.slideData = (MarqueeSlideData)slideData;
		SetText(this.slideData.name);
	}
	
	protected override void OnNullSlideData(){
		this.slideData = null;
		SetText(string.Empty);
	}
	
	public void SetText(string marqueeText){
		string[] splitWords = marqueeText.Split(' ');
		marqueeText = string.Empty;
		// A word at least maxTextLineLength long ends its line, and shorter words are followed by
		// a space. With a limit of 6, "Coming Soon" becomes "Coming\nSoon" once Trim drops the
		// trailing space. Empty text splits into one empty word and stays empty.
		for(int i = 0; i < splitWords.Length; ++i){
			if(splitWords[i].Length >= maxTextLineLength) {
				splitWords[i] += "\n";
			}
			else {
				splitWords[i] += " ";
			}
			marqueeText += splitWords[i];
		}
		marqueeText = marqueeText.Trim();
		textGameObject.GetComponent<TextMesh>().text = marqueeText;
	}
}

public class MarqueeSlideData
{
	public string name;
}
