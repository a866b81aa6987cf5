/*
 * Displays an entity as a background, a downloaded poster and a title label, each redrawn lazily.
 * Setters and callbacks only raise the isBackgroundDirty, isPosterDirty and isLabelDirty flags.
 * Update then redraws each dirty part once and clears its flag. Update also measures how far the
 * poster is turned from world forward: it dims the poster and title with that angle and hides them
 * at 90°. Slide data starts a poster download through ImageManager, and the download callback
 * picks a fallback texture when none arrives.
 */
using UnityEngine;

public class SimpleEntitySlide : RotarySlide {
	public UITexture background;
	public UITexture poster;
	public Vector2 posterScale;
	public Vector2 titleLabelScale;
	public Texture2D theEndTexture;
	public UISprite titleBackground;
	public UILabel titleLabel;
	
	protected EvleniaPrefs evleniaPrefs;
	
	public string href {get;private set;}
	
	/// <summary>
	/// Non-null while a poster download is outstanding; DrawPoster keeps the poster hidden until it
	/// is cleared.
	/// </summary>
	protected ImageManager.ImageRequest imageRequestOut;
	protected Texture2D posterTexture;
	/// <summary>
	/// The last angle passed to OnSlideChangedAngle, in degrees from 0 to 90.
	/// </summary>
	protected float facingAngle;
	protected bool isBackgroundDirty;
	protected bool isPosterDirty;
	protected bool isLabelDirty;
	/// <summary>
	/// True when posterTexture is the type's default poster, which forces the title to show.
	/// </summary>
	protected bool posterIsDefault;
	/// <summary>
	/// Set by DrawLabel; subclasses read it to lift their content above the title.
	/// </summary>
	protected bool isLabelDrawn;
	
	private string _posterPath;
	public string posterPath { get {return _posterPath;}}
	/// <summary>
	/// Drops the current poster and cancels the pending request before requesting the new path.
	/// Until OnPosterDownloaded runs, imageRequestOut stays set and the poster stays hidden.
	/// </summary>
	public void SetPosterPath(string path, bool useCache){
		_posterPath = path;
		isPosterDirty = true;
		posterTexture = null;
		posterIsDefault = false;
		ImageManager.instance.CancelRequest(imageRequestOut);
		imageRequestOut = ImageManager.instance.RequestImage(
			this, posterPath, OnPosterDownloaded, useCache);
	}
	
	private string _entityName;
	public string entityName {
		get { return _entityName; }
		set { _entityName = value; isLabelDirty = true; }
	}
	
	private string _entityId;
	public string entityId {
		get { return _entityId; }
		set { _entityId = value;}
	}
	
	private string _channelUserId;
	public string channelUserId {
		get { return _channelUserId; }
		set { _channelUserId = value; }
	}
	
	private bool _isTheEnd;
	public bool isTheEnd {
		get { return _isTheEnd; }
		set {
			_isTheEnd = value;
			isPosterDirty = true;
		}
	}
	
	private HardCodedEvleniaData.DetailsScreenType _entityType;
	public HardCodedEvleniaData.DetailsScreenType entityType {
		get { return _entityType; }
		set { _entityType = value;}
	}
	
	public bool isSlideFacingCamera {get;private set;}
	public override bool isSlideOnScreen {
		get { return base.isSlideOnScreen; }
		set {
			if(base.isSlideOnScreen == value) { return; }
			base.isSlideOnScreen = value;
			isPosterDirty = true;
			isBackgroundDirty = true;
			isLabelDirty = true;
		}
	}
	
	public override bool HasData (){
		// A slide counts as filled when it has an entity id or is the end slide.
		return (!string.IsNullOrEmpty(entityId) || isTheEnd);
	}
	
	public virtual void UpdateSlideLabelVisibility() {
		isLabelDirty = true;
	}
	
	
	
	
	
	
	protected virtual void Awake(){
		evleniaPrefs = EvleniaPrefs.instance;
	}
	
	protected virtual void OnDestroy(){
		if(imageRequestOut != null){
			ImageManager.instance.CancelRequest(imageRequestOut);
		}
	}
	
	protected virtual void Update(){
		// The angle between the poster's facing and world forward is clamped to 0–90, so any turn
		// of 90° or more reads as 90.
		float angle = Mathf.Clamp(Vector3.Angle(poster.transform.forward, Vector3.forward), 0, 90);
		// Comparing whole degrees means dimming reruns only when the angle crosses a degree; 44.2
		// to 44.9 changes nothing.
		if((int)angle != (int)facingAngle){
			facingAngle = angle;
			OnSlideChangedAngle();
		}
		// The slide counts as facing below 90°. A change marks the poster and label dirty through
		// OnSlideChangedFacing.
		if(isSlideFacingCamera != angle < 90){
			isSlideFacingCamera = angle < 90;
			OnSlideChangedFacing();
		}
		// Drawing happens after the facing flag is updated, so each draw sees this frame's
		// visibility.
		if(isBackgroundDirty){
			DrawBackground();
			isBackgroundDirty = false;
		}
		if(isPosterDirty){
			DrawPoster();
			isPosterDirty = false;
		}
		if(isLabelDirty){
			DrawLabel();
			isLabelDirty = false;
		}
	}
	
	protected override void OnSlideData(object slideData){
		EntitySlideViewData entityData = slideData as EntitySlideViewData;
		SetPosterPath(entityData.poster, entityData.useImageCache);
		entityName = entityData.name;
		entityId = entityData.id;
		isTheEnd = entityData.isTheEnd;
		entityType = entityData.type;
		channelUserId = entityData.userId;
		href =  entityData.href;
	}
	
	protected override void OnNullSlideData(){
		SetPosterPath(string.Empty, true);
		entityName = string.Empty;
		entityId = string.Empty;
		isTheEnd = false;
		entityType = HardCodedEvleniaData.DetailsScreenType.Unknown;
		href = null;
	}
	
	protected override void OnSetSize(){
		BoxCollider collider = base.collider as BoxCollider;
		// Slide sizes are divided by the local x scale to get local units; a 200 × 300 slide on a
		// transform scaled 2 gets a 100 × 150 collider.
		collider.size = new Vector3(SlideWidth, SlideHeight, 0) / transform.localScale.x;
		isBackgroundDirty = true;
		isPosterDirty = true;
	}
	
	protected virtual void OnSlideChangedFacing(){
		isPosterDirty = true;
		isLabelDirty = true;
	}
	
	protected virtual void OnSlideChangedAngle(){
		// Brightness falls linearly with the angle: 0° gives white, 45° gives grey 0.5, and 90°
		// gives black.
		float v = 1 - facingAngle / 90;
		poster.color = new Color(v, v, v, 1);
		titleLabel.color = poster.color;
	}
	
	private void OnPosterDownloaded(Texture2D texture){
		imageRequestOut = null;
		posterTexture = texture;
		posterIsDefault = false;
		// With no texture, end slides use theEndTexture and all others use the default poster for
		// their type.
		if(posterTexture == null){
			if(isTheEnd){
				posterTexture = theEndTexture;
			}else{
				posterTexture = CylaNexAssets.instance.GetDefaultPosterForType(entityType);
				posterIsDefault = true;
			}
		}
		isPosterDirty = true;
		isLabelDirty = true;
	}
	
	private void DrawBackground(){
		bool visible = isSlideOnScreen;
		background.gameObject.SetActive(visible);
		if(visible){
			float localPxPerUnit = transform.localScale.x;
			Vector3 size = new Vector3(SlideWidth, SlideHeight, 1);
			background.transform.localScale = size / localPxPerUnit;
		}
	}
	
	private void DrawPoster(){
		// The poster is hidden while a download is outstanding, while off screen, or while turned
		// away.
		bool visible = posterTexture != null && isSlideOnScreen && isSlideFacingCamera && imageRequestOut == null;
		poster.gameObject.SetActive(visible);
		if(visible){
			float localPxPerUnit = transform.localScale.x;
			float width = SlideWidth * posterScale.x;
			float height = SlideHeight * posterScale.y;
			Vector3 size = new Vector3(width, height, 1);
			poster.transform.localScale = size / localPxPerUnit;
			poster.mainTexture = posterTexture;
		}
	}
	
	private void DrawLabel(){
		// Channels, lanrenia, participants, slides with no or a default poster, and the global
		// title setting always show the title.
		bool showLabelAlways = entityType == HardCodedEvleniaData.DetailsScreenType.Channel ||
			entityType == HardCodedEvleniaData.DetailsScreenType.Lanrenia ||
			entityType == HardCodedEvleniaData.DetailsScreenType.Participant ||
			posterTexture == null ||
			posterIsDefault ||
			evleniaPrefs.showTitlesInRotors;
		isLabelDrawn = 
			isSlideOnScreen &&
			isSlideFacingCamera &&
			showLabelAlways &&
			!string.IsNullOrEmpty(entityName);
		titleBackground.gameObject.SetActive(isLabelDrawn);
		titleLabel.gameObject.SetActive(isLabelDrawn);
		if(isLabelDrawn){
			float localPxPerUnit = transform.localScale.x;
			float height = SlideHeight * posterScale.y;
			Vector3 size = new Vector3(SlideWidth * titleLabelScale.x, SlideHeight * titleLabelScale.y, 1);
			titleBackground.transform.localScale = size / localPxPerUnit;
			size = titleBackground.transform.localPosition;
			// The title background sits 10 units below the poster's bottom edge. A slide 300 high
			// with posterScale.y 0.8 at scale 1 puts it at y = -130.
			size.y = -height / 2 / localPxPerUnit - 10;
			titleBackground.transform.localPosition = size;
			// The line width is the title width in local units, truncated to an int.
			titleLabel.lineWidth = (int)(SlideWidth * titleLabelScale.x / localPxPerUnit);
			size = titleLabel.transform.localPosition;
			// The label rises by half the title background's height from that point; with a
			// background 40 high it sits at -110.
			size.y = -height / 2 / localPxPerUnit + titleBackground.transform.localScale.y/2 - 10;
			titleLabel.transform.localPosition = size;
			titleLabel.text = entityName;
		}
	}
}
