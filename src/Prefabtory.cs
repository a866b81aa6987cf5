/*
 * Holds inspector-assigned prefab references, grouped by screen area, behind a static instance. It
 * also provides an extension that creates a prefab under a component. The first Prefabtory to wake
 * becomes the instance, and each later one destroys its own component. Detail screens read fields
 * such as contentPanels.ratingsPanel through Prefabtory.instance.
 */
using System;
using UnityEngine;

public static class PrefabtoryExtensions
{
    /// <summary>
    /// Adds the prefab as a child of the parent's object through NGUITools and copies the prefab's
    /// local position, scale and name. Returns the T component on the new object, or null if it has
    /// none.
    /// </summary>
    public static T Create<T>(this Component parent, GameObject prefab) where T : Component {
        GameObject go = NGUITools.AddChild(parent.gameObject, prefab);
        go.transform.localPosition = prefab.transform.localPosition;
        go.transform.localScale = prefab.transform.localScale;
        go.name = prefab.name;
        return go.GetComponent<T>();
    }
}

public class Prefabtory : MonoBehaviour
{
    [Serializable]
    public class Settings
    {
        public GameObject aboutSettingsScreen;
        public GameObject generalSettingsScreen;
        public GameObject linkServicesSettingsScreen;
        public GameObject myServicesSettingsScreen;
        public GameObject profileSettingsScreen;
        public GameObject settingsSectionsScreen;
        public GameObject sharingSettingsScreen;
        public GameObject debugSettingsScreen; 
    }

    [Serializable]
    public class EntityDetail
    {
        public GameObject detailsScreenTablet;
        public GameObject detailsScreenPhone;
        public GameObject movieActionScreen;
        public GameObject tvActionScreen;
        public GameObject channelScreen;
        public GameObject entityTitleEditor;
 
    }
    [Serializable]
    public class EntityDetailActions
    {
        public GameObject actionButton;
        
    }

    [Serializable]
    public class CylaNex
    {
        public GameObject filterSettingScreen;
        public GameObject notConnectedOverlay;
    }

    [Serializable]
    public class ContentPanels
    {
        public GameObject aboutPanel;
        public GameObject addToChannelPanelFrame;
        public GameObject scrollingListPanel;
        public GameObject scrollingListPanelWithButton;
        public GameObject scrollingListPanelItem1;
        public GameObject scrollingListPanelItem2;
        public GameObject availabilityPanel;
        public GameObject scrollingListPanelTrailerItem;
        public GameObject popularityPanel;
        public GameObject ratingsPanel;
        public GameObject castPanel;
    }

    [Serializable]
    public class SidebarElements
    {
        public GameObject shareButton;
        public GameObject addToWishlistButton;
        public GameObject addToChannelButton;
        public GameObject deleteButton;
        public GameObject publicPrivateButton;
        public GameObject sidebarTextButton;
    }

    [Serializable]
    public class DetailsHeaderElements
    {
        public GameObject headerShareButton;
    }

    [Serializable]
    public class Alerts
    {
        public GameObject alertList;
    }

    public Settings settings;
    public EntityDetail entityDetail;
    public EntityDetailActions entityDetailActions;
    public CylaNex cylaNex;
    public ContentPanels contentPanels;
    public SidebarElements sidebarElements;
    public DetailsHeaderElements detailsHeaderElements;
    public Alerts alerts;

    private static Prefabtory _instance;
    /// <summary>
    /// Null until a Prefabtory's Awake has run, so code in other Awake methods may read null
    /// depending on script execution order.
    /// </summary>
    public static Prefabtory instance
    {
        get
        {
            return _instance;
        }
    }

    public void Awake()
    {
        if (_instance != null)
        {
            // Destroys only this duplicate component, not its GameObject, and leaves the first
            // instance in place.
            Destroy(this);
            return;
        }
        _instance = this;
    }
}
