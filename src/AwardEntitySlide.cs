/*
 * Extends the entity slide with a triangular flag label over the poster's top-right corner.
 * Changes to the flag text, on-screen state or facing only set a dirty flag, and Update redraws
 * the flag at most once per frame. Angle changes tint the flag with the poster color, using the
 * background color captured in Awake as the base.
 */
using UnityEngine;

/// <summary>
/// A slide that displays an entities' image and awards its belongs to with flags.
/// </summary>
public class AwardEntitySlide : SimpleEntitySlide
{
	public UISprite flagBackground;
	public UILabel flagLabel;
	public Vector2 flagLabelScale;
	
	private bool isFlagDirty;
	private Color flagColor;
	private string _flagName;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Captured before any tinting, so OnSlideChangedAngle multiplies the original color each
		// time instead of compounding earlier tints.
		flagColor = flagBackground.color;
	}
	
	/// <summary>
	/// The text in the triangular flag, representing the slides' belonging the the awards.
	/// If is blank, no flag will be displayed.
	/// </summary>
	public string flagName
	{
		get { return _flagName; }
		set
		{
			_flagName = value;
			isFlagDirty = true;
		}
	}
	
	public override bool isSlideOnScreen
	{
		get { return base.isSlideOnScreen; }
		set
		{
			if(base.isSlideOnScreen == value)
				return;
			
			base.isSlideOnScreen = value;
			
			isFlagDirty = true;
		}
	}
	
	public override void UpdateSlideLabelVisibility()
	{
		base.UpdateSlideLabelVisibility();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Update()
	{
		base.Update();
		
		// Any number of changes within one frame lead to a single DrawFlag call.
		if(isFlagDirty)
		{
			DrawFlag();
			isFlagDirty = false;
		}
	}
	
	protected override void OnSlideData(object slideData)
	{
		base.OnSlideData(slideData);

		var entityData = slideData as EntitySlideViewData;
		// Setting the property, not the field, marks the flag for redraw.
		flagName = entityData.flag;
	}
	
	protected override void OnNullSlideData()
	{
		base.OnNullSlideData();
		
		flagName = string.Empty;
	}
	
	protected override void OnSlideChangedFacing()
	{
		base.OnSlideChangedFacing();
		
		isFlagDirty = true;
	}
	
	protected override void OnSlideChangedAngle()
	{
		base.OnSlideChangedAngle();
		
		var posterColor = poster.color;
		
		flagLabel.color = posterColor;
		// The base is the color kept from Awake, so repeated angle changes never darken the
		// background further.
		flagBackground.color = flagColor * posterColor;
	}
	
	void DrawFlag()
	{
		var canShowFlag = isSlideFacingCamera && isSlideOnScreen && !isTheEnd && !string.IsNullOrEmpty(flagName);
		
		flagBackground.gameObject.SetActive(canShowFlag);
		flagLabel.gameObject.SetActive(canShowFlag);
		
		if(canShowFlag)
		{
			// Sizes are divided by the slide's own x scale so the flag keeps one size however the
			// slide is scaled; e.g. SlideWidth 200, flagLabelScale.x 0.2 and s 2 give a background
			// x scale of 20.
			float s = transform.localScale.x;
			
            float posterWidth = SlideWidth * posterScale.x;
            float posterHeight = SlideHeight * posterScale.y;

			var scale = new Vector3(SlideWidth * flagLabelScale.x, SlideHeight * flagLabelScale.y, 1f);
			flagBackground.transform.localScale = scale / s;
			
			scale = flagBackground.transform.localPosition;
			// Top-right corner of the poster in local units plus a small offset; e.g. SlideWidth
			// 200, posterScale.x 0.8 and s 2 give 200*0.8/2/2 + 4 = 44.
			scale.x = posterWidth / 2 / s + 4;
			scale.y = posterHeight / 2 / s + 1;
			flagBackground.transform.localPosition = scale;
			
			scale = flagLabel.transform.localPosition;
			scale.x = posterWidth / 2 / s - flagBackground.transform.localScale.x / 2 + 4;
			scale.y = posterHeight / 2 / s - flagBackground.transform.localScale.y / 2;
			flagLabel.transform.localPosition = scale;
			
			flagLabel.text = flagName;
		}
	}
}

public class EntitySlideViewData
{
	public string name;
	public string id;
	public HardCodedEvleniaData.DetailsScreenType type;
	public string poster;
	public string flag;
	public bool isTheEnd;
	public string[] subEntities;
	public string[] relatedLanrenia;
	public string userId;
	public bool useImageCache;
	public string href;
}
