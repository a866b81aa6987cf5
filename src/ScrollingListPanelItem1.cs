using UnityEngine;

public class ScrollingListPanelItem1 : ScrollingListPanelItem
{
    public ScrollableTexture image;
    public UILabel label;

    private Data _dataProvider;
    public override object dataProvider
    {
        get { return _dataProvider; }
        set
        {
            // Any value other than this Data type throws on the cast. Null throws on the next
            // line.
            _dataProvider = (Data)value;
            label.text = _dataProvider.name;
            // Caching is requested only when useCache is set and the entity is not a Lanrenia.
            // Lanrenia images are never requested with caching.
            image.RequestImageWhenInView(_dataProvider.imagePath, CylaNexAssets.instance.GetDefaultPosterForType(_dataProvider.entityType), (_dataProvider.useCache && _dataProvider.entityType != HardCodedEvleniaData.DetailsScreenType.Lanrenia));
        }
    }

    public class Data
    {
        public string id;
        public string name;
        public string imagePath;

        public HardCodedEvleniaData.DetailsScreenType entityType;
        public bool useCache;
    }
}
