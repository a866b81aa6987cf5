/*
 * Draws a genre as a textured quad on a rotary slide, tinting its material with the dimmed or
 * highlighted colour. OnSetSize rebuilds the quad mesh from the slide size. Slide data resets the
 * texture to the default and then swaps in the downloaded image, if one arrives.
 */
using UnityEngine;

public class GenreRotarySlide : RotarySlide {
	public GameObject graphicGameObject;
	public float meshScale;
	public Color dimmedMaterialColor;
	public Color highlightedMaterialColor;
	
	public Texture2D defaultGenreTexture;
	private Texture2D genreTexture;
	private GenreSlideData slideData;
	
	public override bool highlighted{
		get { return base.highlighted; }
		set {
			// Skips the material write when the state does not change.
			if(base.highlighted == value) {return;}
			graphicGameObject.GetComponent<MeshRenderer>().material.color = 
				value ? highlightedMaterialColor : dimmedMaterialColor;
			base.highlighted = value;
		}
	}
	
	/// <summary>
	/// The quad starts in the dimmed colour before any highlight change.
	/// </summary>
	private void Awake(){
		graphicGameObject.GetComponent<MeshRenderer>().material.color = dimmedMaterialColor;
	}
	
	protected override void Start(){
		base.Start();
		// The default goes in only when the material has no texture yet, so a texture already set
		// by slide data is kept.
		if(graphicGameObject.renderer.material.mainTexture == null) {
			graphicGameObject.renderer.material.mainTexture = this.defaultGenreTexture;
		}
	}
	
	protected override void OnSetSize(){
		graphicGameObject.GetComponent<MeshFilter>().mesh = CreateQuad(SlideWidth * meshScale, SlideHeight * meshScale);
	}

	protected override void OnSlideData(object slideData){
		this.slideData = (GenreSlideData)slideData;
		// The default shows while the download runs, and it stays when the URL is null or empty.
		graphicGameObject.renderer.material.mainTexture = this.defaultGenreTexture;
		if(string.IsNullOrEmpty(this.slideData.imageURL)) {return;}
		
		// The request is not cancelled on new data, so a download for data the slide no longer
		// holds is ignored.
		GenreSlideData requested = this.slideData;
		ImageManager.instance.RequestImage(this, this.slideData.imageURL, (Texture2D texture) => {
			// A null texture keeps the default in place.
			if(texture != null && this.slideData == requested) {
				graphicGameObject.renderer.material.mainTexture = texture;
			}
		}, true);
	}
	
	protected override void OnNullSlideData(){
		this.slideData = null;
		graphicGameObject.renderer.material.mainTexture = this.defaultGenreTexture;
	}
}

public class GenreSlideData
{
	public string name;
	public string imageURL;
}
