/*
 * Fills a list with one clickable poster entry per recommendation and reports the clicked
 * recommendation's id through an event. SetRecommendations clones the prefab for each entry and
 * records the entry-to-id pair in buttonIdMap. It also requests each poster image asynchronously
 * and marks the background scaler for refitting. HandleRecEntityClick looks the id back up from
 * the clicked object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NoContentMyRatings : NoContentMessage
{
	#region Inspector Hooks
    public GameObject recommendationEntityPrefab;
	
	[System.NonSerialized]
	public Dictionary<GameObject, string> buttonIdMap = new Dictionary<GameObject, string>();
	
    public LayoutList recommendationsList;
    public ScaleToFitContent backgroundScaler;
	#endregion
	
	public void SetRecommendations(Data data)
	{
		for (int i = 0; i < data.recommendations.Count; i++)
        {
            Recommendation recData = data.recommendations[i];
            
            GameObject recEntityGameObject = NGUITools.AddChild(recommendationsList.gameObject, recommendationEntityPrefab.gameObject);
            recEntityGameObject.transform.localScale = recommendationEntityPrefab.transform.localScale;
            recEntityGameObject.transform.localPosition = recommendationEntityPrefab.transform.localPosition;
            recommendationsList.AddToList(recEntityGameObject.transform);
			
			buttonIdMap.Add(recEntityGameObject, recData.id);
			
            ImageManager.instance.RequestImage(this, recData.poster, delegate(Texture2D texture) {
                if (texture == null)
                {
                    // A null texture means no poster was obtained, so the default poster for the
                    // recommendation's type is shown.
                    texture = CylaNexAssets.instance.GetDefaultPosterForType(recData.type);
                }
                
                recEntityGameObject.GetComponent<UITexture>().mainTexture = texture;
            }, true);
			
			UIEventListener.Get(recEntityGameObject).onClick += HandleRecEntityClick;
        }
		
		// Flags the background to be refit to the newly added entries.
		backgroundScaler.isMessy = true;
	}
	
	public class Data
	{
		public List<Recommendation> recommendations;
	}
	
	public class Recommendation
	{
		public HardCodedEvleniaData.DetailsScreenType type;
		public string poster;
		public string id;
	}
	
	public event Action<string> OnRecommendedEntityClick;
	public void HandleRecEntityClick(GameObject go)
	{
		// The lookup throws KeyNotFoundException for an object that SetRecommendations never
		// registered.
		if (OnRecommendedEntityClick != null) OnRecommendedEntityClick(buttonIdMap[go]);
	}
}
