/*
 * Keeps trying, in edit mode as well, to give the sibling UIInput a label by finding a GameObject
 * named labelName. Once the input has a label, later frames skip the search.
 */
using UnityEngine;

[RequireComponent(typeof(UIInput))]
[ExecuteInEditMode]
public class EntityTitleLabelFinder : MonoBehaviour 
{
	public string labelName;
	
	UIInput input;
	
	// Use this for initialization
	void Awake () 
	{
		input = GetComponent<UIInput>();
		FindLabel();
	}
	
	// Update is called once per frame
	void Update () 
	{
		FindLabel();
	}
	
	void FindLabel()
	{
		if(input == null) 
		{
			input = GetComponent<UIInput>();
			if(input == null) return;
		}
		
		if(input.label == null)
		{
			GameObject foundLabel = GameObject.Find(labelName);
			if(foundLabel != null)
			{
				input.label = foundLabel.GetComponent<UILabel>();
			}
		}
	}
}
