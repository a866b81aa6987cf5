/*
 * A placeholder slide that never reports data and ignores any slide data. Sizing scales its sprite
 * to the slide and removes the collider.
 */
using UnityEngine;

public class NoContentRotorSlide : RotarySlide {
	public UISprite background;
	
	/// <summary>
	/// Empty, and does not call base.Start.
	/// </summary>
	protected override void Start(){
	}
	
	public override bool HasData() { return false; }
	
	protected override void OnSetSize(){
		Vector3 backgroundScale = background.transform.localScale;
		backgroundScale.x = SlideWidth;
		backgroundScale.y = SlideHeight;
		background.transform.localScale = backgroundScale;
		Destroy(collider);
	}
	
	protected override void OnSlideData(object slideData){
	}
	
	protected override void OnNullSlideData(){
	}
}
