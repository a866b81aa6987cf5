/*
 * Builds a horizontal strip of service sections from a Data object and turns clicks on service
 * items back into service ids. SetData walks the sections in order, placing each section container
 * at a running x offset and filling its UIGrid with one item per service. Each item's id is
 * recorded in serviceListItems, and every item's click is routed to HandleServiceClick. That
 * handler looks the clicked object up in the map and raises onServiceClick with its id. When there
 * are no sections, the background is collapsed instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvailabilityPanel : MonoBehaviour
{
    public class Data
    {
        public List<Section> sections;
    }

    public class Section
    {
        public string name;
        public List<Service> services;
    }

    public class Service
    {
        public string id;
        public string imagePath;
        public string reason;
        public bool available;
    }

    public GameObject serviceListItemPrefab;
    public GameObject serviceSectionPrefab;
    public GameObject serviceSectionDividerPrefab;
    
    public UISprite contentPanelBackground;
    public Transform contentsTransform;
    
    public float gapAfterSection; // horizontal spacing between end of section and first item in next section
    public float gapBeforeSection; // horizontal spacing between start of next section and beginning of previous section

    public UILabel titleLabel;

    public event System.Action<string, GameObject> onServiceClick; 

    public string title {
        get { return titleLabel.text; }
        set { titleLabel.text = value; }
    }
    
    Data data;

    /// <summary>
    /// Keyed by service id and filled only by SetData; HandleServiceClick searches its values to
    /// recover the id of a clicked item.
    /// </summary>
    Dictionary<string, GameObject> serviceListItems = new Dictionary<string, GameObject>();

    /// <summary>
    /// panelData must be an AvailabilityPanel.Data, because the `as` cast yields null for anything
    /// else and the sections check then throws. Calling this again adds more sections on top of the
    /// earlier ones.
    /// </summary>
    public void SetData(object panelData)
    {
        data = panelData as Data;

        if (data.sections != null && data.sections.Count > 0)
        {
            // The first section starts 10 local units in from the left, and every later x position
            // is accumulated from here.
            float horizontalOffset = 10f;

            for (int i = 0; i < data.sections.Count; i++)
            {
                GameObject serviceSectionContainer = (GameObject)Instantiate(serviceSectionPrefab);
                serviceSectionContainer.transform.parent = contentsTransform;
                serviceSectionContainer.transform.localScale = serviceSectionPrefab.transform.localScale;
                serviceSectionContainer.transform.localPosition = new Vector3(horizontalOffset, 0, 0);

                UILabel serviceSectionLabel = serviceSectionContainer.transform.FindChild("Service Section Label").GetComponent<UILabel>();
                serviceSectionLabel.text = data.sections[i].name.ToUpper();

                Transform serviceListTransform = serviceSectionContainer.transform.FindChild("Service List");
                UIGrid serviceList = serviceSectionContainer.transform.FindChild("Service List").GetComponent<UIGrid>();

                // When the first section has a single service, an empty spacer object takes the
                // first grid cell. The offset grows by one cellWidth so the later advance also
                // covers the extra cell the spacer occupies.
                if (i == 0 && data.sections[i].services.Count == 1)
                {
                    GameObject nullItem = new GameObject("Blank Spacer");
                    nullItem.transform.parent = serviceListTransform;
                    horizontalOffset += serviceList.cellWidth;
                }

                for (int j = 0; j < data.sections[i].services.Count; j++)
                {
                    // An empty or null reason marks a service as available, and that one value
                    // drives both the play button and the icon's opacity.
                    bool isAvailable = string.IsNullOrEmpty(data.sections[i].services[j].reason);

                    GameObject itemView = (GameObject)Instantiate(serviceListItemPrefab);
                    itemView.transform.parent = serviceListTransform;
                    itemView.transform.localPosition = Vector3.zero;
                    itemView.transform.localScale = serviceListItemPrefab.transform.localScale;

                    // active if no reason
                    itemView.transform.FindChild("Play Button").gameObject.SetActive(isAvailable);

                    UITexture serviceIcon = itemView.transform.FindChild("Service Icon").GetComponent<UITexture>();
                    // The icon loads asynchronously; a null texture leaves the icon unchanged.
                    ImageManager.instance.RequestImage(this, data.sections[i].services[j].imagePath, (Texture2D texture) => {
                        if (texture != null)
                        {
                            serviceIcon.mainTexture = texture;
                        }
                    }, true);

                    serviceIcon.alpha = isAvailable ? 1 : 0.5f;

                    // Dictionary.Add throws on a repeated key, so service ids must be unique
                    // across all sections.
                    serviceListItems.Add(data.sections[i].services[j].id, itemView);

                    UIEventListener.Get(itemView).onClick += HandleServiceClick;
                }

                serviceList.Reposition();

                // For example, with the offset at 10, cellWidth 100, three services and
                // gapAfterSection 20, the divider lands at x 290. With gapBeforeSection 30, the
                // next section then starts at x 320.
                horizontalOffset += (serviceList.cellWidth * data.sections[i].services.Count) - gapAfterSection;

                if (i < data.sections.Count - 1) {
                    GameObject divider = (GameObject)Instantiate(serviceSectionDividerPrefab);
                    divider.transform.parent = contentsTransform;
                    divider.transform.localScale = serviceSectionDividerPrefab.transform.localScale;

                    // The divider keeps the prefab's own y and z and takes only the computed x.
                    Vector3 dividerPos = serviceSectionDividerPrefab.transform.localPosition;
                    dividerPos.x = horizontalOffset;
                    divider.transform.localPosition = dividerPos;
                }

                horizontalOffset += gapBeforeSection;
           }
        }
        else
        {
            // With nothing to show, the background's height scale is set to zero so it takes no
            // vertical space.
            Vector3 scale = contentPanelBackground.transform.localScale;
            scale.y = 0;
            contentPanelBackground.transform.localScale = scale;
        }
    }

    void HandleServiceClick(GameObject serviceListItem)
    {
        if (onServiceClick == null) {
            return;
        }

        // The loop scans every entry; a match raises the event with the id registered for the
        // clicked object.
        foreach (string serviceId in serviceListItems.Keys) {
            GameObject item = serviceListItems[serviceId];

            if (item == serviceListItem) {
                onServiceClick(serviceId, serviceListItem);
            }
        }
    }
}
