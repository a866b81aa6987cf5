/*
 * Builds a ratings panel from a RatingsPanel.Data object in up to three optional sections: a
 * critic percentage, a consensus rating and a list of public raters. Each section is instantiated
 * from its prefab into contentList. A divider is added after a section only when a later section
 * will follow, so no trailing divider appears. Icons are picked by indexing the sprite name arrays
 * set in the inspector with the rating values. Clicks on rater rows are reported together with the
 * row's index.
 */
using UnityEngine;
using System;

public class RatingsPanel : MonoBehaviour
{
    public GameObject rottenTomatoRatingPrefab;
    public GameObject consensusRatingPrefab;
    public GameObject publicRatingListItemPrefab;
    public GameObject publicRatingSectionPrefab;
    public GameObject dividerPrefab;

    public Texture2D publicRatingDefaultPhoto;

    public string[] userRatingIcons;
    public string[] consensusRatingIcons;
    public string[] rottenTomatoesIcons;
    public string facebookThumbsUpIcon;

    public UILabel titleLabel;
    public LayoutList contentList;

    private RatingsPanel.Data data;

    public event Action<GameObject, int> OnRatingItemClick;

    public string title
    {
        get { return titleLabel.text; }
        set { titleLabel.text = value; }
    }

    /// <summary>
    /// panelData must be a RatingsPanel.Data: any other type makes the as cast yield null and the
    /// first field access throw. Entries are only added to contentList, never cleared first.
    /// </summary>
    public void SetData(object panelData)
    {
        data = (panelData as RatingsPanel.Data);

        // The critic section appears only for a value above zero. For example, a value of 87 with
        // rank Fresh shows "87%" with rottenTomatoesIcons[1], since Fresh is the enum's second
        // member.
        if (data.rottenTomatoRating != null && data.rottenTomatoRating.ratingValue > 0)
        {
            CriticRatingSection criticRating = contentList.Create<CriticRatingSection>(rottenTomatoRatingPrefab);
            contentList.AddToList(criticRating.transform);
            criticRating.icon.spriteName = rottenTomatoesIcons[(int)data.rottenTomatoRating.ratingRank];
            criticRating.ratingLabel.text = data.rottenTomatoRating.ratingValue.ToString() + "%";

            // A divider follows only if a consensus or a non-empty rater list comes next.
            if (data.evleniaConsensus != null || (data.raters != null && data.raters.Length > 0))
                contentList.AddToList(contentList.Create<Transform>(dividerPrefab));
        }

        if (data.evleniaConsensus != null)
        {
            EvleniaConsensusSection consensusSection = contentList.Create<EvleniaConsensusSection>(consensusRatingPrefab);
            contentList.AddToList(consensusSection.transform);
            // rating is used directly as an index, so it must lie within consensusRatingIcons.
            consensusSection.icon.spriteName = consensusRatingIcons[data.evleniaConsensus.rating];
            consensusSection.ratingLabel.text = data.evleniaConsensus.ratingName;

            if (data.raters != null && data.raters.Length > 0)
                contentList.AddToList(contentList.Create<Transform>(dividerPrefab));
        }

        if (data.raters != null && data.raters.Length > 0)
        {
            PublicRatingSection publicRating = contentList.Create<PublicRatingSection>(publicRatingSectionPrefab);
            contentList.AddToList(publicRating.transform);

            for (int i = 0; i < data.raters.Length; i++)
            {
                PublicRatingListItem item = publicRating.layoutList.Create<PublicRatingListItem>(publicRatingListItemPrefab);
                publicRating.layoutList.AddToList(item.transform);
                UIEventListener.Get(item.gameObject).onClick += HandleRatingListItemClick;

                item.label.text = data.raters[i].name;

                string iconToUse = facebookThumbsUpIcon;
                // A negative rating keeps facebookThumbsUpIcon. For example, -1 gives that sprite,
                // while 2 gives userRatingIcons[2].
                if (data.raters[i].rating >= 0)
                    iconToUse = userRatingIcons[data.raters[i].rating];

                item.ratingIcon.spriteName = iconToUse;
                item.photo.RequestImageWhenInView(data.raters[i].photo, publicRatingDefaultPhoto, false);
            }
        }
    }

    private void HandleRatingListItemClick(GameObject go)
    {
        if (OnRatingItemClick != null)
        {
            // The index is the row's position in the first LayoutList found going up from the row,
            // which is the public section's list, not contentList.
            int indexOfGo = NGUITools.FindInParents<LayoutList>(go).IndexOf(go.transform);
            OnRatingItemClick(go, indexOfGo);
        }
    }

    #region classes and enumerations

    /// <summary>
    /// Sections whose field is null are skipped, and raters may also be null or empty.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Null if not used
        /// </summary>
        public RottenTomatoRating rottenTomatoRating;
        /// <summary>
        /// Null if not used
        /// </summary>
        public EvleniaConsensus evleniaConsensus;
        public PublicRater[] raters;
    }

    public class RottenTomatoRating
    {
        public int ratingValue;
        public RottenTomatoRank ratingRank;
    }

    public class EvleniaConsensus
    {
        public int rating;
        public string ratingName;
    }

    public class PublicRater
    {
        public string photo;
        public string name;
        public int rating;
    }

    public enum RottenTomatoRank
    {
        Rotten,
        Fresh,
        CertifiedFresh
    }

    #endregion
}
