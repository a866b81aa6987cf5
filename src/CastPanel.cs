/*
 * Builds nested layout lists of cast sections and members from a Data object and reports member
 * clicks by position. SetData adds one section per entry, fills its inner itemList, and inserts
 * dividers between sections. Each item stores its section and member indices so the click handler
 * can report them without searching.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastPanel : MonoBehaviour
{
    public class Data
    {
        public List<Section> sections;
    }

    public class Section
    {
        public string name;
        public List<CastMember> castMembers;
    }

    public class CastMember
    {
        public string photo;
        public string realName;
        public string characterName;
        public string href;
    }

    public GameObject castMemberListItemPrefab;
    public GameObject castSectionPrefab;
    public GameObject castSectionDividerPrefab;
    public Texture2D defaultPhoto;
    
    public UILabel titleLabel;
    
    public event System.Action<GameObject, int, int> onCastMemberClick; 

    public string title {
        get { return titleLabel.text; }
        set { titleLabel.text = value; }
    }
    
    public LayoutList sectionList;

    Data data;
    
    /// <summary>
    /// panelData must be a CastPanel.Data; otherwise the cast gives null and reading sections
    /// throws.
    /// </summary>
    public void SetData(object panelData)
    {
        data = panelData as Data;

        for (int i = 0; i < data.sections.Count; i++)
        {
            CastSection section = sectionList.Create<CastSection>(castSectionPrefab);
            section.label.text =  data.sections[i].name.ToUpper();
            sectionList.AddToList(section.transform);

            for (int j = 0; j < data.sections[i].castMembers.Count; j++)
            {
                CastMemberListItem listItem = section.itemList.Create<CastMemberListItem>(castMemberListItemPrefab);
                section.itemList.AddToList(listItem.transform);
                // These indices match positions in data.sections and castMembers, which is what
                // onCastMemberClick receives.
                listItem.sectionIndex = i;
                listItem.participantIndex = j;
                UIEventListener.Get(listItem.gameObject).onClick += HandleCastMemberClick;
                
                listItem.label.text = data.sections[i].castMembers[j].realName;

                // The localized "As" joins real and character names only when a character name
                // exists, so the label reads just the real name otherwise.
                if (string.IsNullOrEmpty(data.sections[i].castMembers[j].characterName) == false) {
                    listItem.label.text += " " + Localization.instance.Get("As") + " " + data.sections[i].castMembers[j].characterName;
                }

                // The photo is fetched only once the item scrolls into view, with defaultPhoto
                // shown when no image arrives.
                listItem.texture.RequestImageWhenInView(data.sections[i].castMembers[j].photo, defaultPhoto, true);
            }

            // A divider follows every section except the last, so two sections get one divider.
            if (i < data.sections.Count - 1)
            {
                sectionList.AddToList(sectionList.Create<Transform>(castSectionDividerPrefab));
            }
        }
    }

    void HandleCastMemberClick(GameObject castMemberListItem)
    {
        if (onCastMemberClick == null) {
            return;
        }

        CastMemberListItem listItem = castMemberListItem.GetComponent<CastMemberListItem>();

        onCastMemberClick(castMemberListItem, listItem.sectionIndex, listItem.participantIndex);
    }
}
