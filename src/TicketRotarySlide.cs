/*
 * Shows a ticket name as wrapped 3D text on a tinted quad, swapping the background texture with
 * the highlight state. Slide data sets the text and the tint, and null data resets them to empty
 * and white. The tint is kept in ticketTint and reapplied through the material's "_MainColor"
 * after every texture or data change. Disabling the component replaces the text with "Disabled",
 * and enabling it restores the text from the held data.
 */
using UnityEngine;

public class TicketRotarySlide : RotarySlide {
	public GameObject backgroundGameObject;
	public GameObject textGameObject;
	public int maxTextLineLength;
	
	public Texture2D dimmedBackgroundTexture;
	public Texture2D highlightedBackgroundTexture;
	private TicketSlideData slideData;
	
	public override bool highlighted{
		get { return base.highlighted; }
		set {
			if(base.highlighted == value) {return;}
			backgroundGameObject.GetComponent<MeshRenderer>().material.mainTexture = 
				(value) ? highlightedBackgroundTexture : dimmedBackgroundTexture;
			TintTicket();
			base.highlighted = value;
		}
	}
	
	/// <summary>
	/// True only when data with a non-empty name was set.
	/// </summary>
	private bool hasData;
	public override bool HasData() { return hasData; }
	
	/// <summary>
	/// White until slide data supplies a tint.
	/// </summary>
	private Color ticketTint = Color.white;
	
	
	
	
	
	protected override void Start(){
		base.Start();
		backgroundGameObject.GetComponent<MeshRenderer>().material.mainTexture = 
			(highlighted) ? highlightedBackgroundTexture : dimmedBackgroundTexture;
		TintTicket();
	}
	
	/// <summary>
	/// Leaves the TextMesh showing "Disabled" while the component is off; OnEnable rebuilds it.
	/// </summary>
	private void OnDisable(){
		textGameObject.GetComponent<TextMesh>().text = "Disabled";
	}
	
	/// <summary>
	/// Restores the wrapped name, or clears the text when no data is held.
	/// </summary>
	private void OnEnable(){
		TextMesh labelMesh = textGameObject.GetComponent<TextMesh>();
		if(slideData != null) {
			SetText(slideData.name);
		}
		else {
			labelMesh.text = string.Empty;
		}
	}
	
	protected override void OnSetSize(){
		backgroundGameObject.GetComponent<MeshFilter>().mesh = CreateQuad(SlideWidth, SlideHeight);
	}
	
	
	
	
	
	
	

	protected override void OnSlideData(object slideData){
		this.slideData = (TicketSlideData)slideData;
		SetText(this.slideData.name);
		ticketTint = this.slideData.ticketTint;
		TintTicket();
		
		hasData = this.slideData != null && !string.IsNullOrEmpty(this.slideData.name);
	}
	
	protected override void OnNullSlideData(){
		hasData = false;
		slideData = null;
		SetText(string.Empty);
		ticketTint = Color.white;
		TintTicket();
	}
	
	public void SetText(string ticketText){
		// Null or empty text goes to the TextMesh unchanged.
		if(!string.IsNullOrEmpty(ticketText)){
			string[] splitWords = ticketText.Split(' ');
			int characterCount = 0;
			// Counts letters, not spaces, across words. Once the running count passes
			// maxTextLineLength, the count resets and the newline goes after the previous word;
			// the loop steps back so the current word starts the new count. A word at least the
			// limit long takes the newline itself. With a limit of 10, "hello big world" counts 5,
			// 8, 13, so "big" gets the newline and the result is "hello big\n world".
			for(int i = 0; i < splitWords.Length; i++){
				characterCount += splitWords[i].Length;
				if(characterCount > maxTextLineLength) {
					characterCount = 0;
					if(splitWords[i].Length < maxTextLineLength) {
						i--;
					}
					splitWords[i] += "\n";
				}
			}
			ticketText = string.Empty;
			for(int i = 0; i < splitWords.Length; i++){
				ticketText += splitWords[i] + " ";
			}
			ticketText = ticketText.Trim();
		}
		textGameObject.GetComponent<TextMesh>().text = ticketText;
	}
	
	private void TintTicket(){
		backgroundGameObject.renderer.material.SetColor("_MainColor", ticketTint);
	}
}

public class TicketSlideData
{
	public string name;
	public Color ticketTint;
}
