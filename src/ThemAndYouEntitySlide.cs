/*
 * Extends the entity slide with up to three small sub-entity images along the bottom of the
 * poster, set on a shared backing sprite. Each path setter cancels that slot's pending request and
 * starts a new one, and its callback stores the texture and marks the slot dirty. Update lets the
 * base draw first, so isLabelDrawn is current, then redraws the dirty slots and refits the
 * backing. Slots lift above the title when it shows. They hide when the slide is off screen,
 * turned away or the end slide, and they take the poster's angle tint.
 */
using UnityEngine;

public class ThemAndYouEntitySlide : SimpleEntitySlide {
	public UISprite subEntityBackground;
	public UITexture subEntity1;
	public UITexture subEntity2;
	public UITexture subEntity3;
	public Vector2 subEntityScale;
	public float subEntityBorderSize;
	
	/// <summary>
	/// Per-slot dirty flags, raised by path changes, downloads, visibility, facing and title
	/// changes.
	/// </summary>
	private bool isSubEntity1Dirty;
	private bool isSubEntity2Dirty;
	private bool isSubEntity3Dirty;
	private Texture2D subEntity1Texture;
	private Texture2D subEntity2Texture;
	private Texture2D subEntity3Texture;
	private ImageManager.ImageRequest subEntity1Request;
	private ImageManager.ImageRequest subEntity2Request;
	private ImageManager.ImageRequest subEntity3Request;
	/// <summary>
	/// Whether each slot showed in its last draw; the backing size is chosen from these.
	/// </summary>
	private bool isSubEntity1Drawn;
	private bool isSubEntity2Drawn;
	private bool isSubEntity3Drawn;
	
	private string _subEntity1Path;
	public string subEntity1Path {
		get { return _subEntity1Path; }
		// Any assignment, even the same or an empty path, drops the texture and starts a new
		// request.
		set {
			_subEntity1Path = value;
			isSubEntity1Dirty = true;
			subEntity1Texture = null;
			ImageManager.instance.CancelRequest(subEntity1Request);
			subEntity1Request = ImageManager.instance.RequestImage(
				this, _subEntity1Path, OnSubEntity1Downloaded, true);
		}
	}
	
	private string _subEntity2Path;
	public string subEntity2Path {
		get { return _subEntity2Path; }
		set {
			_subEntity2Path = value;
			isSubEntity2Dirty = true;
			subEntity2Texture = null;
			ImageManager.instance.CancelRequest(subEntity2Request);
			subEntity2Request = ImageManager.instance.RequestImage(
				this, _subEntity2Path, OnSubEntity2Downloaded, true);
		}
	}
	
	private string _subEntity3Path;
	public string subEntity3Path {
		get { return _subEntity3Path; }
		set {
			_subEntity3Path = value;
			isSubEntity3Dirty = true;
			subEntity3Texture = null;
			ImageManager.instance.CancelRequest(subEntity3Request);
			subEntity3Request = ImageManager.instance.RequestImage(
				this, _subEntity3Path, OnSubEntity3Downloaded, true);
		}
	}
	
	/// <summary>
	/// Going through the base setter also marks the poster, background and label dirty; this
	/// override adds the three slots.
	/// </summary>
	public override bool isSlideOnScreen {
		get { return base.isSlideOnScreen; }
		set {
			if(base.isSlideOnScreen == value) { return; }
			base.isSlideOnScreen = value;
			isSubEntity1Dirty = true;
			isSubEntity2Dirty = true;
			isSubEntity3Dirty = true;
		}
	}
	
	public override void UpdateSlideLabelVisibility() {
		base.UpdateSlideLabelVisibility();
		isSubEntity1Dirty = true;
		isSubEntity2Dirty = true;
		isSubEntity3Dirty = true;
	}
	
	
	
	
	
	
	protected override void Update(){
		// Checked before base.Update clears isLabelDirty. A title change moves the slots, so they
		// redraw in the same frame, after DrawLabel has updated isLabelDrawn.
		if(isLabelDirty) {
			isSubEntity1Dirty = true;
			isSubEntity2Dirty = true;
			isSubEntity3Dirty = true;
		}
	
		base.Update();
		
		// Any redrawn slot refits the backing.
		bool isBgDirty = false;
		if(isSubEntity1Dirty){
			isBgDirty = true;
			DrawSubEntity1();
			isSubEntity1Dirty = false;
		}
		if(isSubEntity2Dirty){
			isBgDirty = true;
			DrawSubEntity2();
			isSubEntity2Dirty = false;
		}
		if(isSubEntity3Dirty){
			isBgDirty = true;
			DrawSubEntity3();
			isSubEntity3Dirty = false;
		}
		if(isBgDirty){
			int count = 0;
			// The count follows the highest slot drawn, not how many are drawn: slots 1 and 3
			// shown give 3, so the backing reaches the right-hand slot.
			if(isSubEntity3Drawn){
				count = 3;
			}else if(isSubEntity2Drawn){
				count = 2;
			}else if(isSubEntity1Drawn){
				count = 1;
			}
			DrawSubEntityBackground(count);
		}
	}
	
	protected override void OnSlideData(object slideData){
		base.OnSlideData(slideData);
		EntitySlideViewData entityData = slideData as EntitySlideViewData;
		// A missing or short subEntities array clears the unused slots with an empty path, and
		// entries past the third are ignored.
		if(entityData.subEntities != null && entityData.subEntities.Length > 0){
			subEntity1Path = entityData.subEntities[0];
		}else{
			subEntity1Path = string.Empty;
		}
		if(entityData.subEntities != null && entityData.subEntities.Length > 1){
			subEntity2Path = entityData.subEntities[1];
		}else{
			subEntity2Path = string.Empty;
		}
		if(entityData.subEntities != null && entityData.subEntities.Length > 2){
			subEntity3Path = entityData.subEntities[2];
		}else{
			subEntity3Path = string.Empty;
		}
	}
	
	protected override void OnNullSlideData(){
		base.OnNullSlideData();
		subEntity1Path = string.Empty;
		subEntity2Path = string.Empty;
		subEntity3Path = string.Empty;
	}
	
	protected override void OnSlideChangedFacing(){
		base.OnSlideChangedFacing();
		isSubEntity1Dirty = true;
		isSubEntity2Dirty = true;
		isSubEntity3Dirty = true;
	}
	
	private void DrawSubEntity1(){
		isSubEntity1Drawn = 
			isSlideFacingCamera &&
			isSlideOnScreen &&
			!isTheEnd &&
			subEntity1Texture != null;
		subEntity1.gameObject.SetActive(isSubEntity1Drawn);
		if(isSubEntity1Drawn){
			float localPxPerUnit = transform.localScale.x;
			float width = SlideWidth * posterScale.x;
			float height = SlideHeight * posterScale.y;
			Vector3 size = new Vector3(SlideWidth * subEntityScale.x, SlideHeight * subEntityScale.y, 1);
			subEntity1.transform.localScale = size / localPxPerUnit;
			size = subEntity1.transform.localPosition;
			// Slot 1 sits at the poster's left edge, moved in by the border. A poster 160 wide at
			// scale 1 with border 2 gives x = -80 - 1 + 2 = -79.
			size.x = -width / 2 / localPxPerUnit - 1 + subEntityBorderSize;
			size.y = -height / 2 / localPxPerUnit - 1 + subEntityBorderSize;
			// When the title shows, the slot moves up by the title background's height to clear
			// it.
			if(isLabelDrawn){
				size.y += titleBackground.transform.localScale.y;
			}
			subEntity1.transform.localPosition = size;
			subEntity1.mainTexture = subEntity1Texture;
		}
	}
	
	private void DrawSubEntity2(){
		isSubEntity2Drawn = 
			isSlideFacingCamera &&
			isSlideOnScreen &&
			!isTheEnd &&
			subEntity2Texture != null;
		subEntity2.gameObject.SetActive(isSubEntity2Drawn);
		if(isSubEntity2Drawn){
			float localPxPerUnit = transform.localScale.x;
			float height = SlideHeight * posterScale.y;
			Vector3 size = new Vector3(SlideWidth * subEntityScale.x, SlideHeight * subEntityScale.y, 1);
			subEntity2.transform.localScale = size / localPxPerUnit;
			size = subEntity2.transform.localPosition;
			// The middle slot is centred horizontally.
			size.x = 0;
			size.y = -height / 2 / localPxPerUnit - 1 + subEntityBorderSize;
			if(isLabelDrawn){
				size.y += titleBackground.transform.localScale.y;
			}
			subEntity2.transform.localPosition = size;
			subEntity2.mainTexture = subEntity2Texture;
		}
	}
	
	private void DrawSubEntity3(){
		isSubEntity3Drawn = 
			isSlideFacingCamera &&
			isSlideOnScreen &&
			!isTheEnd &&
			subEntity3Texture != null;
		subEntity3.gameObject.SetActive(isSubEntity3Drawn);
		if(isSubEntity3Drawn){
			float localPxPerUnit = transform.localScale.x;
			float width = SlideWidth * posterScale.x;
			float height = SlideHeight * posterScale.y;
			Vector3 size = new Vector3(SlideWidth * subEntityScale.x, SlideHeight * subEntityScale.y, 1);
			subEntity3.transform.localScale = size / localPxPerUnit;
			size = subEntity3.transform.localPosition;
			// Mirrors slot 1; the same example gives x = 79.
			size.x = width / 2 / localPxPerUnit + 1 - subEntityBorderSize;
			size.y = -height / 2 / localPxPerUnit - 1 + subEntityBorderSize;
			if(isLabelDrawn){
				size.y += titleBackground.transform.localScale.y;
			}
			subEntity3.transform.localPosition = size;
			subEntity3.mainTexture = subEntity3Texture;
		}
	}
	
	private void DrawSubEntityBackground(int numSubEntities){
		bool visible = numSubEntities > 0;
		subEntityBackground.gameObject.SetActive(visible);
		if(visible){
			float localPxPerUnit = transform.localScale.x;
			float width = SlideWidth * posterScale.x;
			float height = SlideHeight * posterScale.y;
			// Width holds numSubEntities images plus a border on each side and between them, with
			// the borders converted back to slide units before the final division. SlideWidth 200,
			// subEntityScale.x 0.2, 2 slots, border 2 and scale 1 give 80 + 6 = 86. Height is one
			// image plus a border above and below.
			Vector3 size = new Vector3(
				SlideWidth * (subEntityScale.x * numSubEntities) + subEntityBorderSize * (numSubEntities + 1) * localPxPerUnit,
				SlideHeight * subEntityScale.y + subEntityBorderSize * 2 * localPxPerUnit,
				1);
			subEntityBackground.transform.localScale = size / localPxPerUnit;
			size = subEntityBackground.transform.localPosition;
			// The backing starts one unit outside the poster's left edge and shares the slots'
			// bottom line and title lift.
			size.x = -width / 2 / localPxPerUnit - 1;
			size.y = -height / 2 / localPxPerUnit - 1;
			if(isLabelDrawn){
				size.y += titleBackground.transform.localScale.y;
			}
			subEntityBackground.transform.localPosition = size;
		}
	}
	
	private void OnSubEntity1Downloaded(Texture2D texture){
		subEntity1Request = null;
		subEntity1Texture = texture;
		isSubEntity1Dirty = true;
	}
	
	private void OnSubEntity2Downloaded(Texture2D texture){
		subEntity2Request = null;
		subEntity2Texture = texture;
		isSubEntity2Dirty = true;
	}
	
	private void OnSubEntity3Downloaded(Texture2D texture){
		subEntity3Request = null;
		subEntity3Texture = texture;
		isSubEntity3Dirty = true;
	}
	
	protected override void OnSlideChangedAngle(){
		base.OnSlideChangedAngle();
		// The slots and backing copy the poster's brightness so they dim together.
		Color color = poster.color;
		subEntityBackground.color = color;
		subEntity1.color = color;
		subEntity2.color = color;
		subEntity3.color = color;
	}
}
