/*
 * List item showing a name, an overlay text and an image, all filled in when dataProvider is
 * assigned.
 */
using UnityEngine;

public class ScrollingListPanelItem2 : ScrollingListPanelItem
{
    public ScrollableTexture image;
    public UILabel label;
    public UILabel overlayLabel;

    private Data _dataProvider;
    public override object dataProvider
    {
        get { return _dataProvider; }
        set
        {
            // The cast throws unless the value is a ScrollingListPanelItem2.Data, so the panel
            // must be given data that matches this prefab.
            _dataProvider = (Data)value;
            label.text = _dataProvider.name;
            overlayLabel.text = _dataProvider.overlayValue;
            // Same cache rule as the other item: Lanrenia entities are never requested with caching,
            // whatever useCache says.
            image.RequestImageWhenInView(_dataProvider.imagePath, CylaNexAssets.instance.GetDefaultPosterForType(_dataProvider.entityType), (_dataProvider.useCache && _dataProvider.entityType != HardCodedEvleniaData.DetailsScreenType.Lanrenia));
        }
    }

    public class Data
    {
        public string id;
        public string name;
        public string imagePath;
        public string overlayValue;

        public HardCodedEvleniaData.DetailsScreenType entityType;
        public bool useCache;
    }
}
