/*
 * Shows a name in an NGUI label over a sprite background that has three looks. It is "on" when
 * highlighted and "off" when the slide has a name or has received no data yet. Otherwise it is
 * "disabled" and tinted with noContentColor. Every highlight or data change goes through
 * SetBackground.
 */
using UnityEngine;

public class MarqueeSlideNGUI : RotarySlide {
	public UISprite background;
	public UILabel label;
	public string backgroundSpriteOn;
	public string backgroundSpriteOff;
	public string backgroundSpriteDisabled;
	public Color noContentColor;
	
	private MarqueeSlideData slideData;
	
	public override bool highlighted{
		get { return base.highlighted; }
		set {
			// Only a real change redraws, and base is updated first because SetBackground reads
			// highlighted.
			if(base.highlighted == value) {return;}
			base.highlighted = value;
			SetBackground();
		}
	}
	
	private bool hasData;
	public override bool HasData() { return hasData; }
	
	protected override void Start(){
		SetBackground();
	}
	
	protected override void OnSetSize(){
		Vector3 backgroundScale = background.transform.localScale;
		backgroundScale.x = SlideWidth;
		backgroundScale.y = SlideHeight;
		background.transform.localScale = backgroundScale;
	}
	
	/// <summary>
	/// Stays false until the first data or null data arrives, so an unfilled slide shows the off
	/// sprite rather than the disabled one.
	/// </summary>
	private bool isInitialized;
	protected override void OnSlideData(object slideData){
		isInitialized = true;
		label.gameObject.SetActive(true);
		this.slideData = (MarqueeSlideData)slideData;
		label.text = this.slideData.name;
		
		// A name made only of spaces counts as no data.
		hasData = this.slideData != null && !string.IsNullOrEmpty(this.slideData.name.Trim());
		SetBackground();
	}
	
	protected override void OnNullSlideData(){
		isInitialized = true;
		hasData = false;
		slideData = null;
		label.gameObject.SetActive(false);
		SetBackground();
	}
	
	private void SetBackground() {
		// Highlight takes priority over the data state.
		if(highlighted){
			background.spriteName = backgroundSpriteOn;
			background.color = Color.white;
		}
		else if(hasData || !isInitialized) {
			background.spriteName = backgroundSpriteOff;
			background.color = Color.white;
		}
		else {
			background.spriteName = backgroundSpriteDisabled;
			background.color = noContentColor;
		}
	}
}
